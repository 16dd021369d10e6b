using System;
using System.Collections.Generic;

/// <summary>
/// Reply of ajax_ReduceTime_v2.aspx (JSON).
/// </summary>
[Serializable]
public class ReduceTimeResult
{
	public bool is_success;
	public List<FlowerData> flowerDatas;
}
