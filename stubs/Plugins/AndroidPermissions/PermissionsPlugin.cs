// Stand-in for the game's Java permission plug-in, the class AndroidNative_Manager calls (Check_Permission,
// ShouldShowRequestPermissionRationale, Request_Permission): no Java here. It answers from the phone's permission
// state (AN_PermissionsManager) by a Unity message to AndroidNative_Manager, as the Java side does.
using SA.Android.SupportV4.App;
using UnityEngine;

public static class PermissionsPlugin
{
	const string TARGET = "AndroidNative_Manager";

	public static void Install()
	{
		AndroidJavaObject.JavaMethods["Check_Permission"] = args => Answer("Result_Check_Permission", AN_PermissionsManager.GetState(Name(args)) == AN_PackageManager.PermissionState.Granted ? "PERMISSION_GRANTED" : "PERMISSION_DENIED");
		AndroidJavaObject.JavaMethods["ShouldShowRequestPermissionRationale"] = args => Answer("Result_Check_CanWeAskAgain", AN_PermissionsManager.WasRefused(Name(args)) ? "true" : "false");
		AndroidJavaObject.JavaMethods["Request_Permission"] = args => Answer("Result_Request_Permission", AN_PermissionsManager.Ask(Name(args)) == AN_PackageManager.PermissionState.Granted ? "Success" : "Denied");
	}

	// "android.permission.WRITE_EXTERNAL_STORAGE" is WRITE_EXTERNAL_STORAGE.
	static string Name(object[] args)
	{
		string permission = (string)args[0];
		return permission.Substring(permission.LastIndexOf('.') + 1);
	}

	static object Answer(string method, string result)
	{
		GameObject.Find(TARGET).SendMessage(method, result);
		return null;
	}
}
