// Stand-in for Stan's Assets Android Native: runtime permissions (AMM_ManifestPermission, AN_ActivityCompat, AN_PackageManager), kept with the player's data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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

	// The device's side of the permissions, kept as the phone keeps them for the app: in permissions.tsv under
	// Application.persistentDataPath ("<permission><TAB>Granted" or "Denied" once the user refused). As on a fresh
	// install nothing the game asks for is granted; the system dialog's answer comes from a setting (environment):
	// GAME_CONTACTS for WRITE_CONTACTS, else GAME_<permission>, "granted" (default) or "denied". Storage, which the
	// game only checks and never asks for, is as the phone's app settings have it: the same setting.
	// The game's own Java permission plug-in (PermissionsPlugin) reaches the same state by the permission's name.
	public static class AN_PermissionsManager
	{
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "permissions.tsv"); } }

		static Dictionary<string, string> Load()
		{
			Dictionary<string, string> d = new Dictionary<string, string>();
			if (File.Exists(FilePath))
				foreach (string line in File.ReadAllLines(FilePath))
				{
					string[] cells = line.Split('\t');
					if (cells.Length == 2) d[cells[0]] = cells[1];
				}
			return d;
		}

		static string Kept(string permission)
		{
			string s;
			return Load().TryGetValue(permission, out s) ? s : null;
		}

		static AN_PackageManager.PermissionState Answer(string permission)
		{
			string setting = Environment.GetEnvironmentVariable(permission == "WRITE_CONTACTS" ? "GAME_CONTACTS" : "GAME_" + permission);
			return string.Equals(setting, "denied", StringComparison.OrdinalIgnoreCase) ? AN_PackageManager.PermissionState.Denied : AN_PackageManager.PermissionState.Granted;
		}

		public static AN_PackageManager.PermissionState GetState(AMM_ManifestPermission permission)
		{
			return GetState(permission.ToString());
		}

		internal static AN_PackageManager.PermissionState GetState(string permission)
		{
			string kept = Kept(permission);
			if (kept == null && permission == "WRITE_EXTERNAL_STORAGE") return Answer(permission);
			return kept == "Granted" ? AN_PackageManager.PermissionState.Granted : AN_PackageManager.PermissionState.Denied;
		}

		// As Android: after the user has refused once (and it is still not granted) the app should explain.
		internal static bool WasRefused(string permission)
		{
			return Kept(permission) == "Denied";
		}

		internal static AN_PackageManager.PermissionState Ask(string permission)
		{
			AN_PackageManager.PermissionState answer = Answer(permission);
			Dictionary<string, string> d = Load();
			d[permission] = answer.ToString();
			File.WriteAllLines(FilePath, d.Select(kv => kv.Key + "\t" + kv.Value));
			return answer;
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
			return AN_PermissionsManager.WasRefused(permission.ToString());
		}

		// The system dialog asks for each permission; the answers come back together.
		public static void RequestPermissions(AMM_ManifestPermission[] permissions, Action<AN_PermissionsRequestResult> callback)
		{
			AN_PermissionsRequestResult result = new AN_PermissionsRequestResult();
			foreach (AMM_ManifestPermission p in permissions)
			{
				AN_PackageManager.PermissionState answer = AN_PermissionsManager.Ask(p.ToString());
				Debug.Log("[AndroidNative] permission " + p + ": " + answer);
				result.GrantResults.Add(new AN_PermissionsRequestResponce(p, answer));
			}
			if (callback != null) callback(result);
		}
	}
}
