using System;

/// <summary>
/// Reply of ajax_GetInventoryValue.aspx (JSON).
/// </summary>
[Serializable]
public class GetInventoryResult
{
	public int item_id;
	public int item_count;
}
