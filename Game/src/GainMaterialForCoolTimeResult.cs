using System;

/// <summary>
/// Reply of ajax_GainMaterialForCooltime.aspx (JSON).
/// </summary>
[Serializable]
public class GainMaterialForCoolTimeResult
{
	public int result;
	public int material_id;
	public int material_count;
	public int endtime;	// seconds
}
