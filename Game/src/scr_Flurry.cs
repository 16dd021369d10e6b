/*
 * Passes an event string to a "Flurry_WriteLogEvent" method on the current Android Unity activity
 * through JNI.
 */
using UnityEngine;

public class scr_Flurry : MonoBehaviour
{
	public static void WriteLogEvent(string arg_Log)
	{
		using (AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			AndroidJavaObject androidJavaObject = androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
			androidJavaObject.Call("Flurry_WriteLogEvent", new object[1] { arg_Log });
		}
	}
}
