// Stand-in for Unity's small static services and attributes: Debug, Time, Input, Application, Screen, ScreenCapture, enums and inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	//============================================================ Debug

	public static class Debug
	{
		static void Write(string kind, object message)
		{
			Console.Out.WriteLine("[" + kind + "] " + (message == null ? "Null" : message.ToString()));
		}

		public static void Log(object message) { Write("Log", message); }
		/// <summary>
		/// The context argument is ignored in this stub and only the message is printed, while
		/// Unity uses the context to link the log entry to that object in the Editor.
		/// </summary>
		public static void Log(object message, Object context) { Write("Log", message); }
		public static void LogWarning(object message) { Write("Warning", message); }
		public static void LogWarning(object message, Object context) { Write("Warning", message); }
		public static void LogError(object message) { Write("Error", message); }
		public static void LogError(object message, Object context) { Write("Error", message); }
		public static void LogException(Exception exception) { Engine.LogException(exception); }
		public static void LogException(Exception exception, Object context) { Engine.LogException(exception); }
		public static void Assert(bool condition) { if (!condition) Write("Assert", "Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) Write("Assert", message); }
	}

	//============================================================ Time

	public static class Time
	{
		static float s_Time, s_DeltaTime, s_UnscaledDeltaTime, s_UnscaledTime, s_LevelLoadTime;
		static int s_FrameCount;

		public static float time { get { return s_Time; } }
		public static float deltaTime { get { return s_DeltaTime; } }
		/// <summary>
		/// In this stub this is the sum of the frame steps given to Advance, unaffected by
		/// timeScale, and not wall-clock time since startup as in Unity.
		/// </summary>
		public static float realtimeSinceStartup { get { return s_UnscaledTime; } }
		public static int frameCount { get { return s_FrameCount; } }
		public static float timeScale { get; set; } = 1f;
		public static float maximumDeltaTime { get; set; } = 0.3333333f;

		internal static void Advance(float dt)
		{
			s_FrameCount++;
			s_UnscaledDeltaTime = dt;
			s_UnscaledTime += dt;
			// Unlike Unity, this stub does not cap the step at maximumDeltaTime.
			s_DeltaTime = dt * timeScale;
			s_Time += s_DeltaTime;
		}

		internal static void OnLevelLoaded() { s_LevelLoadTime = s_Time; }

		internal static void ResetClock()
		{
			s_Time = s_DeltaTime = s_UnscaledDeltaTime = s_UnscaledTime = s_LevelLoadTime = 0f;
			s_FrameCount = 0;
			timeScale = 1f;
		}
	}

	//============================================================ Input

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static HashSet<KeyCode> s_Pending = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_Down = new HashSet<KeyCode>();

		internal static void Press(KeyCode key) { s_Pending.Add(key); }

		internal static void BeginFrame()
		{
			s_Down = new HashSet<KeyCode>(s_Pending);
			s_Pending.Clear();
		}

		internal static void EndFrame() { s_Down.Clear(); }

		internal static void ResetKeys()
		{
			s_Pending.Clear();
			s_Down.Clear();
		}

		public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
		/// <summary>
		/// GetKey and GetKeyUp return the same as GetKeyDown in this stub (true only in the frame
		/// after Press), whereas Unity reports held keys and release frames separately.
		/// </summary>
		public static bool GetKey(KeyCode key) { return s_Down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_Down.Contains(key); }
		/// <summary>
		/// Names are parsed as KeyCode member names ignoring case, and an unknown name gives false,
		/// while Unity uses its own key names and throws on an unknown one.
		/// </summary>
		public static bool GetKeyDown(string name) { KeyCode k; return Enum.TryParse(name, true, out k) && GetKeyDown(k); }
		public static bool GetKey(string name) { KeyCode k; return Enum.TryParse(name, true, out k) && GetKey(k); }
		public static bool GetKeyUp(string name) { KeyCode k; return Enum.TryParse(name, true, out k) && GetKeyUp(k); }

	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
		N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
		Delete = 127, KeypadEnter = 271, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277,
		Home = 278, End = 279, PageUp = 280, PageDown = 281,
		F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308, Menu = 319,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Mouse3 = 326, Mouse4 = 327, Mouse5 = 328, Mouse6 = 329
	}

	//============================================================ Application

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
		LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
	}

	public static class Application
	{
		public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

		public static RuntimePlatform platform { get { return Engine.Platform; } }
		/// <summary>
		/// These values are fixed in this stub rather than read from player settings, and isPlaying
		/// is true even outside play.
		/// </summary>
		public static bool isPlaying { get { return true; } }
		public static string version { get { return "1.0"; } }
		public static string identifier { get { return "com.stand-in.game"; } }
		public static string productName { get { return "Game"; } }

		public static string persistentDataPath
		{
			get
			{
				string p = Engine.PersistentRoot;
				Directory.CreateDirectory(p);
				return p;
			}
		}

		public static string dataPath { get { return Engine.DataPath; } }
		public static string streamingAssetsPath { get { return Path.Combine(Engine.DataPath, "StreamingAssets"); } }

		public static void OpenURL(string url)
		{
			Engine.OpenedUrls.Add(url);
			Debug.Log("Application.OpenURL: " + url);
		}

		public static void Quit()
		{
			Engine.QuitRequested = true;
			Debug.Log("Application.Quit");
		}

		public static void Unload()
		{
			Engine.QuitRequested = true;
			Debug.Log("Application.Unload");
		}

		public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
		{
			string file = Path.Combine(persistentDataPath, "advertising_id.txt");
			if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString());
			// The callback runs synchronously with a GUID kept in a file and tracking reported as
			// enabled, while Unity answers asynchronously and may return false on unsupported
			// platforms.
			delegateMethod(File.ReadAllText(file).Trim(), true, "");
			return true;
		}

		public static AsyncOperation LoadLevelAsync(string levelName) { return SceneManagement.SceneManager.LoadSceneAsync(levelName); }
		public static void CaptureScreenshot(string filename) { ScreenCapture.CaptureScreenshot(filename); }
	}

	//============================================================ Screen

	public static class Screen
	{
		/// <summary>
		/// Unlike Unity, where these are read-only, the size can be set here.
		/// </summary>
		public static int width { get; set; } = 720;
		public static int height { get; set; } = 1280;
	}

	//============================================================ ScreenCapture

	public static class ScreenCapture
	{
		// A blank 1x1 PNG.
		internal static readonly byte[] BlankPng = Convert.FromBase64String(
			"iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");

		// As on a phone: the file (a blank image here) appears under persistentDataPath at the end of the frame.
		public static void CaptureScreenshot(string filename)
		{
			Engine.s_PendingScreenshots.Add(filename);
		}

		/// <summary>
		/// superSize is ignored in this stub, while Unity scales the capture resolution by it.
		/// </summary>
		public static void CaptureScreenshot(string filename, int superSize) { CaptureScreenshot(filename); }

		internal static void WritePending()
		{
			foreach (string f in Engine.s_PendingScreenshots)
			{
				string path = Path.IsPathRooted(f) ? f : Path.Combine(Application.persistentDataPath, f);
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				File.WriteAllBytes(path, BlankPng);
			}
			Engine.s_PendingScreenshots.Clear();
		}
	}

	//============================================================ Attributes

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
		public AddComponentMenu(string menuName, int order) { }
	}
}
