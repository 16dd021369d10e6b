// Stand-in for Stan's Assets Android Native: sharing (AN_ShareComposer) and the gallery (AN_Gallery); both only log.
using System;
using UnityEngine;
using SA.Foundation.Templates;

namespace SA.Android.App
{
	internal static class AN_AppNamespace
	{
	}
}

namespace SA.Android.Social
{
	public class AN_ShareComposer
	{
		string title = "";
		string text = "";
		int images = 0;

		public void SetTitle(string title) { this.title = title; }
		public void SetText(string text) { this.text = text; }
		public void AddImage(Texture2D image) { if (image != null) images++; }

		// The share sheet opens and the user comes back to the app.
		public void Share(Action callback = null)
		{
			Debug.Log("[AndroidNative] share: title '" + title + "', text '" + text + "', " + images + " image(s)");
			if (callback != null) callback();
		}
	}
}

namespace SA.Android.Gallery
{
	public class AN_GallerySaveResult : SA_Result
	{
		public string Path { get; private set; }

		public AN_GallerySaveResult(string path) { Path = path; }
		public AN_GallerySaveResult(SA_Error error) : base(error) { }
	}

	public static class AN_Gallery
	{
		// Reports the picture saved under the gallery's Pictures folder; nothing is written.
		public static void SaveImageToGallery(Texture2D image, string fileName, Action<AN_GallerySaveResult> callback)
		{
			AN_GallerySaveResult result = image == null
				? new AN_GallerySaveResult(new SA_Error(1, "No image to save"))
				: new AN_GallerySaveResult("Pictures/" + fileName + ".png");
			Debug.Log("[AndroidNative] save to gallery: " + (result.IsSucceeded ? result.Path : result.Error.FullMessage));
			if (callback != null) callback(result);
		}
	}
}
