// Stand-in for Stan's Assets Foundation: SA_Result/SA_Error and SA_ScreenUtil (a screenshot is a blank texture).
using System;
using UnityEngine;

namespace SA.Foundation.Templates
{
	public class SA_Error
	{
		public int Code { get; private set; }
		public string Message { get; private set; }
		public string FullMessage { get { return Code + "::" + Message; } }

		public SA_Error(int code, string message)
		{
			Code = code;
			Message = message;
		}
	}

	public class SA_Result
	{
		public SA_Error Error { get; protected set; }
		public bool IsSucceeded { get { return Error == null; } }
		public bool IsFailed { get { return Error != null; } }

		public SA_Result() { }
		public SA_Result(SA_Error error) { Error = error; }
	}
}

namespace SA.Foundation.Utility
{
	public static class SA_ScreenUtil
	{
		public static void TakeScreenshot(Action<Texture2D> callback)
		{
			TakeScreenshot(0, callback);
		}

		// The screen's size, the longer side limited to maxSize (0: no limit); the pixels are blank.
		public static void TakeScreenshot(int maxSize, Action<Texture2D> callback)
		{
			int w = Screen.width, h = Screen.height;
			int longest = Mathf.Max(w, h);
			if (maxSize > 0 && longest > maxSize)
			{
				w = Mathf.Max(1, w * maxSize / longest);
				h = Mathf.Max(1, h * maxSize / longest);
			}
			if (callback != null) callback(new Texture2D(w, h));
		}
	}
}

namespace SA.Foundation.Serialization
{
	internal static class SA_SerializationNamespace
	{
	}
}
