using System;

/// <summary>
/// Reply of ajax_CompositeMandrake.aspx (JSON).
/// </summary>
[Serializable]
public class CompositeMandrakeResult
{
	public int result;
	public int mandrake_composite_id;
	public int money;	// money spent
	public int star;	// stars spent
	public int use1_material_id;	// 0 = none
	public int use1_material_count;
	public int use2_material_id;	// 0 = none
	public int use2_material_count;
	public int use3_material_id;	// 0 = none
	public int use3_material_count;
}
