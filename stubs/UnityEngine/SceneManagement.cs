// Stand-in for UnityEngine.SceneManagement: a scene load asks the Engine, which builds the scene (Engine.SceneBuilder) at the end of the frame.
using System;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public static class SceneManager
	{
		public static void LoadScene(string sceneName)
		{
			Engine.RequestScene(sceneName, null);
		}

		public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadScene(sceneName); }

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			AsyncOperation op = new AsyncOperation();
			Engine.RequestScene(sceneName, op);
			return op;
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return LoadSceneAsync(sceneName); }
	}
}
