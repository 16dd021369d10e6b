using System;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

/// <summary>
/// Facebook login of the account screens. Each outcome goes to its handler as one string:
/// "LoginFailed", "Logout", or "id?token" on success.
/// </summary>
public static class FaceBook_Manager
{
	//============================================================================
	// Declare
	//============================================================================
	public static Action<string> m_eventhandler_LoginSuccessed;
	public static Action<string> m_eventhandler_LoginFailed;
	public static Action<string> m_eventhandler_Logout;

	//============================================================================
	// Functions
	//============================================================================
	public static void Login()
	{
		if (!FB.IsInitialized)
		{
			FB.Init(LogInWithReadPermissions);
			return;
		}
		LogInWithReadPermissions();
	}

	public static void Logout()
	{
		if (FB.IsInitialized)
			FB.LogOut();
		if (m_eventhandler_Logout != null)
			m_eventhandler_Logout("Logout");
	}

	static void LogInWithReadPermissions()
	{
		List<string> perms = new List<string>() { "public_profile", "email" };
		FB.LogInWithReadPermissions(perms, (ILoginResult result) => {
			if (FB.IsLoggedIn && AccessToken.CurrentAccessToken != null)
			{
				// The account is keyed by the Facebook user id (the first part), then the token.
				string login = string.Format("{0}?{1}", AccessToken.CurrentAccessToken.UserId, AccessToken.CurrentAccessToken.TokenString);
				if (m_eventhandler_LoginSuccessed != null)
					m_eventhandler_LoginSuccessed(login);
			}
			else
			{
				Debug.Log("FaceBook_Manager : login failed or cancelled");
				if (m_eventhandler_LoginFailed != null)
					m_eventhandler_LoginFailed("LoginFailed");
			}
		});
	}
}
