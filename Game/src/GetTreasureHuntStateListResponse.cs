using System;
using System.Collections.Generic;

/// <summary>
/// Reply of ajax_GetTreasureHuntStateList.aspx (JSON).
/// </summary>
[Serializable]
public class GetTreasureHuntStateListResponse
{
	public int result;
	public List<TreasureHuntState> stete_list;
}
