// Stand-in for UnityEngine.SceneManagement: a scene load asks the Engine, which builds the scene (Engine.SceneBuilder) at the end of the frame.
using System;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		public string name { get; internal set; }
		public bool isLoaded { get { return true; } }
		public int buildIndex { get { return -1; } }
		public bool IsValid() { return !string.IsNullOrEmpty(name); }
		public GameObject[] GetRootGameObjects() { return Engine.RootObjects.ToArray(); }
		public int rootCount { get { return Engine.RootObjects.Count; } }
	}

	public static class SceneManager
	{
		public static int sceneCount { get { return 1; } }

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

		public static Scene GetActiveScene()
		{
			Scene s = new Scene();
			s.name = Engine.ActiveSceneName;
			return s;
		}
	}
}
