using System;

/// <summary>
/// Reply of ajax_AcquireMaterialForItem.aspx (JSON).
/// </summary>
[Serializable]
public class AcquireMaterialForItemResult
{
	public int result;
	public int material_id;
	public int material_count;
	public int item_id;	// item spent
	public int item_count;
}
