using System;

/// <summary>
/// One entry of FlowerDataList2.flowerDatas, ReduceTimeResult.flowerDatas and GetFlowersResult.flower.
/// </summary>
[Serializable]
public class FlowerData
{
	public int pod_key;
	public int podid;
	public int mandrakeid;
	public int rare;
	public int seedtype;
	public int endtime_scalar;	// growing time, seconds
	public int endtime_scalar_origin;	// seconds
	public int resttime;	// seconds since planted (the game keeps now - resttime)
}
