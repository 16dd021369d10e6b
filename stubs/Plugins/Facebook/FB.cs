// Stand-in for the Facebook SDK for Unity (Facebook.Unity): sign-in answers for one local identity from the GAME_FB_USER setting; app events only log.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
	/// <summary>
	/// Imitates the Facebook SDK's calls locally: FB keeps the app id, an init flag and
	/// AccessToken.CurrentAccessToken, and each callback runs before the call returns, unlike the
	/// SDK, which answers later.
	/// </summary>
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	//============================================================================
	// Results
	//============================================================================
	public interface IResult
	{
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}

	public interface ILoginResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	public interface IAccessTokenRefreshResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	public interface IAppLinkResult : IResult
	{
		string Url { get; }
		string TargetUrl { get; }
		string Ref { get; }
		IDictionary<string, object> Extras { get; }
	}

	internal class ResultBase : IResult
	{
		public string Error { get; protected set; }
		public IDictionary<string, object> ResultDictionary { get; protected set; }
		public string RawResult { get; protected set; }
		public bool Cancelled { get; protected set; }

		protected ResultBase(IDictionary<string, object> result, string error)
		{
			Error = error;
			ResultDictionary = result;
			RawResult = result != null ? JsonSerializer.Serialize(result) : null;
		}

		public override string ToString()
		{
			return GetType().Name + " { Error: " + (Error ?? "null") + ", Cancelled: " + Cancelled + ", RawResult: " + (RawResult ?? "null") + " }";
		}
	}

	internal class LoginResult : ResultBase, ILoginResult, IAccessTokenRefreshResult
	{
		public AccessToken AccessToken { get; private set; }

		public LoginResult(AccessToken token, string error)
			: base(token != null ? token.ToDictionary() : null, error)
		{
			AccessToken = token;
		}
	}

	internal class AppLinkResult : ResultBase, IAppLinkResult
	{
		public string Url { get; private set; }
		public string TargetUrl { get; private set; }
		public string Ref { get; private set; }
		public IDictionary<string, object> Extras { get; private set; }

		// The app was not opened from a link: no URL.
		public AppLinkResult()
			: base(new Dictionary<string, object> { { "did_complete", true } }, null)
		{
			Extras = new Dictionary<string, object>();
		}
	}

	//============================================================================
	// Access token
	//============================================================================
	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }

		public string TokenString { get; private set; }
		public DateTime ExpirationTime { get; private set; }
		public IEnumerable<string> Permissions { get; private set; }
		public string UserId { get; private set; }
		public DateTime? LastRefresh { get; private set; }

		public AccessToken(string tokenString, string userId, DateTime expirationTime, IEnumerable<string> permissions, DateTime? lastRefresh)
		{
			TokenString = tokenString;
			UserId = userId;
			ExpirationTime = expirationTime;
			Permissions = permissions;
			LastRefresh = lastRefresh;
		}

		internal Dictionary<string, object> ToDictionary()
		{
			return new Dictionary<string, object>
			{
				{ "access_token", TokenString },
				{ "user_id", UserId },
				{ "expiration_timestamp", new DateTimeOffset(ExpirationTime).ToUnixTimeSeconds().ToString() },
				{ "permissions", string.Join(",", Permissions) },
			};
		}
	}

	//============================================================================
	// FB
	//============================================================================
	public static class FB
	{
		// The one local identity sign-in answers for.
		const string UserSetting = "GAME_FB_USER";
		const string DefaultUser = "local.user@example.test";

		static bool initialized;
		static string appId = "";

		public static string AppId { get { return appId; } }
		public static bool IsInitialized { get { return initialized; } }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			// Reuses the id from an earlier call, which is empty at first; the SDK reads the id
			// from its Facebook settings instead.
			Init(appId, onInitComplete, onHideUnity, authResponse);
		}

		public static void Init(string appId, InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			FB.appId = appId ?? "";
			initialized = true;
			Log("initialized");
			if (onInitComplete != null) onInitComplete();
		}

		// The user accepts: the token belongs to the local identity.
		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			if (!initialized)
			{
				Debug.LogError("[Facebook] FB.Init() has not been called.");
				if (callback != null) callback(new LoginResult(null, "FB.Init() has not been called."));
				return;
			}

			// No dialog and no cancel: the user comes from the environment, the token is a hash of
			// that name, and all requested permissions are granted.
			string user = Environment.GetEnvironmentVariable(UserSetting);
			if (string.IsNullOrEmpty(user)) user = DefaultUser;

			List<string> granted = new List<string>(permissions ?? new[] { "public_profile" });
			AccessToken.CurrentAccessToken = new AccessToken(TokenFor(user), user, DateTime.Now.AddDays(60), granted, DateTime.Now);
			Log("logged in as " + user);
			if (callback != null) callback(new LoginResult(AccessToken.CurrentAccessToken, null));
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
			Log("logged out");
		}

		public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
			// Only logs; nothing reaches Facebook.
			Log("app event " + logEvent + (valueToSum.HasValue ? " " + valueToSum.Value : "")
				+ (parameters != null ? " " + JsonSerializer.Serialize(parameters) : ""));
		}

		public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback)
		{
			// Always reports no link, even where the SDK would have one.
			if (callback != null) callback(new AppLinkResult());
		}

		public static class Mobile
		{
			public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback = null)
			{
				if (callback != null) callback(new AppLinkResult());
			}

			public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback = null)
			{
				AccessToken old = AccessToken.CurrentAccessToken;
				LoginResult result;
				if (old == null)
				{
					result = new LoginResult(null, "No current access token");
				}
				else
				{
					// Keeps the same token string and only moves expiry 60 days on, with no server
					// call.
					AccessToken.CurrentAccessToken = new AccessToken(old.TokenString, old.UserId, DateTime.Now.AddDays(60), old.Permissions, DateTime.Now);
					result = new LoginResult(AccessToken.CurrentAccessToken, null);
				}
				if (callback != null) callback(result);
			}
		}

		static string TokenFor(string user)
		{
			byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(user));
			return "EAAL" + Convert.ToHexString(hash).ToLowerInvariant();
		}

		static void Log(string message)
		{
			Debug.Log("[Facebook] " + message);
		}
	}

	//============================================================================
	// Constants and names
	//============================================================================
	public static class Constants
	{
		public static bool IsMobile
		{
			get { return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer; }
		}
	}

	public static class AppEventName
	{
		public const string AchievementUnlocked = "fb_mobile_achievement_unlocked";
	}

	public static class AppEventParameterName
	{
		public const string Description = "fb_description";
	}
}
