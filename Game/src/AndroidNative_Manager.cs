/*
 * Checks and requests Android runtime permissions by calling static methods on a native Java
 * class, then turns the native string replies into a PERMISSION_RESULT for a stored callback.
 * Check_Permission and Request_Permission store the callback and the permission name, then call
 * the native side. The Result_ methods read the string replies and route them to those stored
 * callbacks. A new call replaces the stored callback and name, so only the latest check and the
 * latest request can be answered. On any platform other than Android, a check succeeds at once
 * without a native call.
 */
using System;
using UnityEngine;

public class AndroidNative_Manager : MonoBehaviour
{
	/// <summary>
	/// Set only by the Instance getter, which creates it on a new GameObject the first time it is
	/// read.
	/// </summary>
	private static AndroidNative_Manager instance;
	public static AndroidNative_Manager Instance
	{
		get 
		{
			if (instance == null)
			{
				var go = new GameObject("AndroidNative_Manager");
				instance = go.AddComponent<AndroidNative_Manager>();
			}
			return instance;
		}
	}
	private AndroidNative_Manager(){}

	public enum PERMISSION_RESULT 
	{
		Success, Denied, DontAskAgain
	}
	private System.Action<bool, PERMISSION_RESULT> Result_action;
	private System.Action<PERMISSION_RESULT> Result_Request;
	/// <summary>
	/// The check flow and the request flow share this field, so a request made after a check
	/// changes the name that a later check reply is read against.
	/// </summary>
	private string current_permission;

	public void Check_Permission(string permission, System.Action<bool, PERMISSION_RESULT> action)
	{
		if(Application.platform != RuntimePlatform.Android)
		{
			action.Invoke(true, PERMISSION_RESULT.Success);
			return;
		}
		
		Result_action = action;
		current_permission = permission;

		AndroidJavaObject PermissionClass = new AndroidJavaClass("com.Solvidex.PermissionsManager");
		PermissionClass.CallStatic("Check_Permission", permission);
	}
	public void Result_Check_Permission(string result)
	{
		// The reply is matched by substring, so any reply that contains this text counts as
		// granted.
		if(result.Contains("PERMISSION_GRANTED"))
		{
			Result_action.Invoke(true, PERMISSION_RESULT.Success);
		}
		else
		{
			Debug.Log("Result_Check_Permission : Loaded String (" + current_permission + "): " + result);
			//result Denied or DontAskAgain
			if(Load.LoadBool(current_permission))//If already requested permission..
			{
				AndroidJavaObject PermissionClass = new AndroidJavaClass("com.Solvidex.PermissionsManager");
				PermissionClass.CallStatic("ShouldShowRequestPermissionRationale", current_permission);
			}
			else
			{
				Result_action.Invoke(false, PERMISSION_RESULT.Denied);
			}
		}
	}
	public void Result_Check_CanWeAskAgain(string result)
	{
		// A reply containing "true" maps to Denied, and any other reply maps to DontAskAgain.
		if(result.Contains("true"))
		{
			Result_action.Invoke(false, PERMISSION_RESULT.Denied);
		}
		else
		{
			Result_action.Invoke(false, PERMISSION_RESULT.DontAskAgain);
		}
	}

	public void Request_Permission(System.Action<PERMISSION_RESULT> action, string permission)
	{
		Debug.Log("AndroidNative_Manager.Request_Permission : " + permission);
		Result_Request = action;
		current_permission = permission;
		AndroidJavaObject PermissionClass = new AndroidJavaClass("com.Solvidex.PermissionsManager");
		PermissionClass.CallStatic("Request_Permission", permission);
	}
	public void Result_Request_Permission(string result)
	{
		// The flag is stored before the reply is examined, so any reply, even one that is not
		// recognised, marks the permission as requested for later checks.
		Save.SaveBool(current_permission, true);

		// Only these three exact strings are matched, and any other reply invokes no callback.
		switch(result)
		{
			case "Success" : 
				Debug.Log("AndroidNative_Manager.Result_Request_Permission.PERMISSION_RESULT.Success");
				Result_Request.Invoke(PERMISSION_RESULT.Success);
				break;
			case "Denied" : 
				Debug.Log("AndroidNative_Manager.Result_Request_Permission.PERMISSION_RESULT.Denied");
				Result_Request.Invoke(PERMISSION_RESULT.Denied);
				break;
			case "DontAskAgain" : 
				Debug.Log("AndroidNative_Manager.Result_Request_Permission.PERMISSION_RESULT.DontAskAgain");
				Result_Request.Invoke(PERMISSION_RESULT.DontAskAgain);
				break;
		}
	}
}
