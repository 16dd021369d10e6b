using System;

/// <summary>
/// Reply of ajax_Harvest_v3.aspx (JSON).
/// </summary>
[Serializable]
public class HarvestResult_v2
{
	public bool is_success;
	public int pod_key;
	public int pod_id;
	public int harvest_id;	// 0 = nothing harvested
	public int harvest_rare;
	public int inc_money;
	public int next_id;	// the next flower in the pot
	public int next_rare;
	public int next_seed_type;
	public int next_endTime_scalar;	// seconds
}
