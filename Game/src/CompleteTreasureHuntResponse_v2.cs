/*
 * Holds the reply to finishing a treasure hunt: the stars spent, plus money, stars, and up to two
 * inventory and two material rewards.
 */
using System;

/// <summary>
/// Reply of ajax_CompleteTreasureHunt_v2.aspx (JSON).
/// </summary>
[Serializable]
public class CompleteTreasureHuntResponse_v2
{
	/// <summary>
	/// HttpRequester_ForStructure does not check this code; the caller must.
	/// </summary>
	public int result;
	public int use_star;
	public int reward_money;
	public int reward_star;
	public int reward_inventory_item_id;	// 0 = none
	public int reward_inventory_item_count;
	public int reward_inventory_item_id_2;	// 0 = none
	public int reward_inventory_item_count_2;
	public int reward_material_item_id;	// 0 = none
	public int reward_material_item_count;
	public int reward_material_item_id_2;	// 0 = none
	public int reward_material_item_count_2;
}
