using System;

/// <summary>
/// Reply of ajax_GetLoginRewardState.aspx (JSON): result 0 with today's login day while its
/// reward is still to be claimed.
/// </summary>
[Serializable]
public class LoginRewardStateResponse
{
	public int result;
	public int rewardLoginDay;
}
