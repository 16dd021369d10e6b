using System;
using System.Collections.Generic;

/// <summary>
/// Reply of ajax_GetShopInfo_v3.aspx (JSON).
/// </summary>
[Serializable]
public class ShopList_v3
{
	public string m_Version;
	public int market_type;
	public List<ShopInfo> shopInfos;
}
