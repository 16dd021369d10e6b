using System;

/// <summary>
/// One entry of ShopList_v3.shopInfos.
/// </summary>
[Serializable]
public class ShopInfo
{
	public int id;
	public string icon;
	public int get_type;	// shop tab filter: 2, 1 or 140
	public int get_value;
	public string description;	// "/n" = new line
	public int price_type;	// 0 = store purchase
	public int price_value;
	public float price_android;
	public float price_ios;
	public int dc;	// 0 = no sale
	public int show_new;	// 0 none, 1 new, 2 hot, 3 best
	public string iap_id;
	public string product_id;
}
