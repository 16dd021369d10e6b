using System;

/// <summary>
/// Reply of ajax_CompleteCollectQuest.aspx (JSON).
/// </summary>
[Serializable]
public class RequestCompleteCollectQuestResponse
{
	public int result;
	public int collectQuestID;
	public int rewardItemType;
	public int rewardItemID;
	public int rewardItemCount;
}
