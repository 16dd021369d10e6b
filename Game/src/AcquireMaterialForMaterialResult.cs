using System;

/// <summary>
/// Reply of ajax_AcquireMaterialForMaterial.aspx (JSON).
/// </summary>
[Serializable]
public class AcquireMaterialForMaterialResult
{
	public int result;
	public int material_id;	// material made
	public int material_count;
	public int use_material_id;	// material used up
	public int use_material_count;
	public int money;	// money spent
	public int star;	// stars spent
}
