// Stand-in for the Tapjoy Unity plug-in (TapjoyUnity): no network; a placement's content is always there and is watched to the end.
using System;
using UnityEngine;

namespace TapjoyUnity
{
	public static class Tapjoy
	{
		public static bool IsConnected { get; private set; }

		public static event Action OnConnectSuccess;
		public static event Action OnConnectFailure;

		// There is no network: a connect with a key succeeds.
		public static void Connect(string sdkKey)
		{
			Log("connect");
			IsConnected = !string.IsNullOrEmpty(sdkKey);
			if (IsConnected) { if (OnConnectSuccess != null) OnConnectSuccess(); }
			else if (OnConnectFailure != null) OnConnectFailure();
		}

		public static void SetDebugEnabled(bool enabled)
		{
			Log("debug " + (enabled ? "on" : "off"));
		}

		public static void SetUserID(string id)
		{
			Log("user id " + id);
		}

		// A new run of the player: not connected, and no listeners of the run before.
		public static void Reset()
		{
			IsConnected = false;
			OnConnectSuccess = null;
			OnConnectFailure = null;
			TJPlacement.ResetListeners();
		}

		internal static void Log(string message)
		{
			Debug.Log("[Tapjoy] " + message);
		}
	}

	public class TJActionRequest
	{
		public string requestID;
		public string token;
	}

	public class TJPlacement
	{
		public static event Action<TJPlacement> OnRequestSuccess;
		public static event Action<TJPlacement, string> OnRequestFailure;
		public static event Action<TJPlacement> OnContentReady;
		public static event Action<TJPlacement> OnContentShow;
		public static event Action<TJPlacement> OnContentDismiss;
		public static event Action<TJPlacement> OnVideoStart;
		public static event Action<TJPlacement, string> OnVideoError;
		public static event Action<TJPlacement> OnVideoComplete;
		public static event Action<TJPlacement, TJActionRequest, string, int> OnRewardRequest;

		string name;
		bool requesting;
		bool showAsked;
		bool contentReady;

		TJPlacement(string name) { this.name = name; }

		internal static void ResetListeners()
		{
			OnRequestSuccess = null;
			OnRequestFailure = null;
			OnContentReady = null;
			OnContentShow = null;
			OnContentDismiss = null;
			OnVideoStart = null;
			OnVideoError = null;
			OnVideoComplete = null;
			OnRewardRequest = null;
		}

		public static TJPlacement CreatePlacement(string placementName)
		{
			return new TJPlacement(placementName);
		}

		public string GetName() { return name; }

		public bool IsContentAvailable() { return true; }
		public bool IsContentReady() { return true; }

		// The request succeeds and the content becomes ready. A ShowContent asked for while the
		// request reports waits until the content is ready.
		public void RequestContent()
		{
			Tapjoy.Log("request " + name);
			requesting = true;
			contentReady = false;
			if (OnRequestSuccess != null) OnRequestSuccess(this);
			contentReady = true;
			if (OnContentReady != null) OnContentReady(this);
			requesting = false;
			if (showAsked)
			{
				showAsked = false;
				ShowContent();
			}
		}

		// Shown, played to the end, dismissed.
		public void ShowContent()
		{
			if (requesting && !contentReady)
			{
				showAsked = true;
				return;
			}
			Tapjoy.Log("show " + name);
			if (OnContentShow != null) OnContentShow(this);
			if (OnVideoStart != null) OnVideoStart(this);
			if (OnVideoComplete != null) OnVideoComplete(this);
			if (OnContentDismiss != null) OnContentDismiss(this);
		}
	}
}
