using System;

/// <summary>
/// One entry of GetTreasureHuntStateListResponse.stete_list.
/// </summary>
[Serializable]
public class TreasureHuntState
{
	public int slot_idx;
	public int mandrake_type;	// mandrake kind + 3
	public int mandrake_id;
	public bool is_complete;
	public int left_expire_second;	// <= 0 = expired
}
