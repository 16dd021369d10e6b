// Stand-in for Stan's Assets Android Native: runtime permissions (AMM_ManifestPermission, AN_ActivityCompat, AN_PackageManager), answered from a local state.
using System;
using System.Collections.Generic;
using UnityEngine;
using SA.Android.Manifest;

namespace SA.Android.Manifest
{
	public enum AMM_ManifestPermission
	{
		WRITE_CONTACTS
	}
}

namespace SA.Android.SupportV4.App
{
	public static class AN_PackageManager
	{
		public enum PermissionState { Granted = 0, Denied = -1 }

		public const PermissionState PERMISSION_GRANTED = PermissionState.Granted;
		public const PermissionState PERMISSION_DENIED = PermissionState.Denied;
	}

	// The device's side of the permissions. Every permission is granted and the system dialog
	// answers "allow", unless a test sets otherwise.
	public static class AN_PermissionsManager
	{
		static Dictionary<AMM_ManifestPermission, AN_PackageManager.PermissionState> states = new Dictionary<AMM_ManifestPermission, AN_PackageManager.PermissionState>();
		static HashSet<AMM_ManifestPermission> refused = new HashSet<AMM_ManifestPermission>();

		// What the user picks when the system dialog asks.
		public static AN_PackageManager.PermissionState RequestAnswer = AN_PackageManager.PermissionState.Granted;

		public static AN_PackageManager.PermissionState GetState(AMM_ManifestPermission permission)
		{
			AN_PackageManager.PermissionState s;
			return states.TryGetValue(permission, out s) ? s : AN_PackageManager.PermissionState.Granted;
		}

		public static void SetState(AMM_ManifestPermission permission, AN_PackageManager.PermissionState state)
		{
			states[permission] = state;
		}

		// As Android: after the user has refused once (and it is still not granted) the app should explain.
		internal static bool WasRefused(AMM_ManifestPermission permission)
		{
			return refused.Contains(permission) && GetState(permission) == AN_PackageManager.PermissionState.Denied;
		}

		internal static AN_PackageManager.PermissionState Ask(AMM_ManifestPermission permission)
		{
			AN_PackageManager.PermissionState answer = RequestAnswer;
			states[permission] = answer;
			if (answer == AN_PackageManager.PermissionState.Denied) refused.Add(permission);
			return answer;
		}

		public static void Reset()
		{
			states.Clear();
			refused.Clear();
			RequestAnswer = AN_PackageManager.PermissionState.Granted;
		}
	}

	public class AN_PermissionsRequestResponce
	{
		public AMM_ManifestPermission Permission { get; private set; }
		public AN_PackageManager.PermissionState GrantResult { get; private set; }

		public AN_PermissionsRequestResponce(AMM_ManifestPermission permission, AN_PackageManager.PermissionState grantResult)
		{
			Permission = permission;
			GrantResult = grantResult;
		}
	}

	public class AN_PermissionsRequestResult
	{
		public List<AN_PermissionsRequestResponce> GrantResults = new List<AN_PermissionsRequestResponce>();
	}

	public static class AN_ActivityCompat
	{
		public static AN_PackageManager.PermissionState CheckSelfPermission(AMM_ManifestPermission permission)
		{
			return AN_PermissionsManager.GetState(permission);
		}

		public static bool ShouldShowRequestPermissionRationale(AMM_ManifestPermission permission)
		{
			return AN_PermissionsManager.WasRefused(permission);
		}

		// The system dialog asks for each permission; the answers come back together.
		public static void RequestPermissions(AMM_ManifestPermission[] permissions, Action<AN_PermissionsRequestResult> callback)
		{
			AN_PermissionsRequestResult result = new AN_PermissionsRequestResult();
			foreach (AMM_ManifestPermission p in permissions)
			{
				AN_PackageManager.PermissionState answer = AN_PermissionsManager.Ask(p);
				Debug.Log("[AndroidNative] permission " + p + ": " + answer);
				result.GrantResults.Add(new AN_PermissionsRequestResponce(p, answer));
			}
			if (callback != null) callback(result);
		}
	}
}
