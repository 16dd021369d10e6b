using System;

/// <summary>
/// Reply of ajax_GetFlowerValue.aspx (JSON).
/// </summary>
[Serializable]
public class GetFlowersResult
{
	public FlowerData flower;
}
