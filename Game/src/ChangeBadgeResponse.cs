using System;

/// <summary>
/// Reply of ajax_ChangeBadge.aspx (JSON).
/// </summary>
[Serializable]
public class ChangeBadgeResponse
{
	public int result;
	public GlobalConsts.BadgeSlotNumber badgeSlotNumber;	// the enum's number on the wire
	public int badgeId;	// 0 = slot emptied
}
