using System;
using System.Collections.Generic;

/// <summary>
/// Reply of ajax_GetFlowerList.aspx (JSON).
/// </summary>
[Serializable]
public class FlowerDataList2
{
	public List<FlowerData> flowerDatas;	// one per pot
}
