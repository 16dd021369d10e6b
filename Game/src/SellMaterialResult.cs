using System;

/// <summary>
/// Reply of ajax_SellMaterial.aspx (JSON).
/// </summary>
[Serializable]
public class SellMaterialResult
{
	public int result;
	public int material_id;
	public int material_count;
	public int money;	// money gained
}
