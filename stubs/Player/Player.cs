// Stand-in for the Unity player: starts the server stand-in, builds the scenes, runs the frame loop and plays the player's input.
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Player : IDisposable
{
	public const float FrameTime = 0.05f;

	public GameServer Server { get; private set; }
	public string ServerUrl { get; private set; }
	public string PersistentDataPath { get; private set; }

	public Player(string serverUrl = null, RuntimePlatform platform = RuntimePlatform.Android, string persistentDataPath = null)
	{
		if (string.IsNullOrEmpty(serverUrl))
		{
			Server = GameServer.Start();
			serverUrl = Server.BaseUrl;
		}
		ServerUrl = serverUrl;
		PersistentDataPath = persistentDataPath ?? Path.Combine(Path.GetTempPath(), "garden-player-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(PersistentDataPath);

		Engine.Reset();
		Engine.Platform = platform;
		Engine.PersistentDataPath = PersistentDataPath;
		Engine.SceneBuilder = Scenes.Build;
		Billing.Install();
		PermissionsPlugin.Install();
		FreshMemory();
	}

	// A new player is a new process: the game's session singleton starts blank (e.g. no uuid from an earlier player).
	static void FreshMemory()
	{
		Memory fresh = (Memory)Activator.CreateInstance(typeof(Memory), true);
		foreach (FieldInfo f in typeof(Memory).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			f.SetValue(Memory.Instance, f.GetValue(fresh));
	}

	// A player that takes over a server started before it (e.g. by an earlier player on the same data) and disposes it.
	public Player(GameServer server, string persistentDataPath, RuntimePlatform platform = RuntimePlatform.Android) : this(server.BaseUrl, platform, persistentDataPath)
	{
		Server = server;
	}

	public static RuntimePlatform ParsePlatform(string name)
	{
		switch (name.ToLowerInvariant())
		{
			case "iphone": case "ios": return RuntimePlatform.IPhonePlayer;
			case "editor": return RuntimePlatform.WindowsEditor;
			default: return RuntimePlatform.Android;
		}
	}

	// The build's server address, Tapjoy not yet connected, then the first scene as the player loads it, and a frame of it.
	public void Start(string scene = "0_logo")
	{
		Engine.BuildSettings["ServerUrl"] = ServerUrl;
		TapjoyUnity.Tapjoy.Reset();
		SceneManager.LoadScene(scene);
		Engine.Step(FrameTime);
	}

	//============================================================================
	// Commands
	//============================================================================
	// One typed command; returns what it prints, or null for quit.
	public string Do(string line)
	{
		string[] words = (line ?? string.Empty).Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return string.Empty;
		try
		{
			switch (words[0])
			{
				case "send":
					if (words.Length < 3) return "usage: send <object path> <method> [arg]";
					string[] rest = words[2].Split(new[] { ' ' }, 2);
					return Send(words[1], rest[0], rest.Length > 1 ? rest[1] : null);
				case "type":
					if (words.Length < 2) return "usage: type <object path> <text>";
					return Type(words[1], words.Length > 2 ? words[2] : string.Empty);
				case "back":
					Back();
					return string.Empty;
				case "wait":
					Wait(words.Length > 1 ? float.Parse(words[1], CultureInfo.InvariantCulture) : 1f);
					return string.Empty;
				case "show":
					return Show(words.Length > 1 ? words[1] : null);
				case "quit":
					return null;
				default:
					return "unknown command: " + words[0];
			}
		}
		catch (Exception e)
		{
			return "error: " + e.Message;
		}
	}

	// What a button press does: the message goes to the object, then a frame runs.
	public string Send(string path, string method, string arg = null)
	{
		GameObject target = Find(path);
		if (target == null) return "no active object: " + path;
		if (arg == null) target.SendMessage(method);
		else target.SendMessage(method, Argument(target, method, arg));
		Engine.Step(FrameTime);
		return string.Empty;
	}

	// The typed arg in the type of the handler's parameter: a number or bool as such, and for a handler that gets
	// the pressed button itself (e.g. TouchMenuBtn(GameObject)) the object at that path.
	static object Argument(GameObject target, string method, string arg)
	{
		foreach (MonoBehaviour c in target.GetComponents<MonoBehaviour>())
			foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (m.Name != method || m.GetParameters().Length != 1) continue;
				Type type = m.GetParameters()[0].ParameterType;
				if (type == typeof(GameObject) && Find(arg) != null) return Find(arg);
				if (type.IsPrimitive) return Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
			}
		return arg;
	}

	// An input field or a slider (0..1): the text or value goes into its UIInput or UISlider, whose change handlers hear of it.
	public string Type(string path, string text)
	{
		GameObject target = Find(path);
		if (target == null) return "no active object: " + path;
		UIInput input = target.GetComponent<UIInput>();
		UISlider slider = target.GetComponent<UISlider>();
		if (input != null) input.value = text;
		else if (slider != null) slider.value = float.Parse(text, CultureInfo.InvariantCulture);
		else return "no input field or slider: " + path;
		Engine.Step(FrameTime);
		return string.Empty;
	}

	// The Android back key.
	public void Back()
	{
		Engine.PressKey(KeyCode.Escape);
		Engine.Step(FrameTime);
	}

	public void Wait(float seconds)
	{
		Engine.Run(seconds, FrameTime);
	}

	public bool WaitUntil(Func<bool> condition, float maxSeconds = 30f)
	{
		return Engine.RunUntil(condition, maxSeconds, FrameTime);
	}

	// A typed path: names from any active object down, e.g. "Friend_Find(Clone)/ListGrid/user_0". A name may end in
	// [n] for the n-th of its active same-named siblings ("house[3]"); else the newest match is taken, the last in
	// the tree (closed windows stay in the tree under their name, new objects come after them).
	public static GameObject Find(string path)
	{
		string[] parts = path.Trim('/').Split('/');
		GameObject found = null;
		foreach (GameObject go in Tree(Engine.RootObjects))
			if (Fits(go.transform, parts, path.StartsWith("/"))) found = go;
		return found;
	}

	// The active objects in the tree's order.
	static IEnumerable<GameObject> Tree(IEnumerable<GameObject> level)
	{
		foreach (GameObject go in level)
		{
			if (!go.activeSelf) continue;
			yield return go;
			foreach (GameObject below in Tree(Children(go))) yield return below;
		}
	}

	static IEnumerable<GameObject> Children(GameObject go)
	{
		foreach (Transform c in go.transform)
			if (c.gameObject != null) yield return c.gameObject;
	}

	// The object and its parents carry the path's names, from its end; a path from "/" starts at a root.
	static bool Fits(Transform t, string[] parts, bool fromRoot)
	{
		for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
		{
			if (t == null) return false;
			Match m = Regex.Match(parts[i], @"^(.*)\[(\d+)\]$");
			if (m.Success ? t.gameObject.name != m.Groups[1].Value || Place(t.gameObject) != int.Parse(m.Groups[2].Value) : t.gameObject.name != parts[i]) return false;
		}
		return !fromRoot || t == null;
	}

	// The active siblings of that name (the object among them).
	static List<GameObject> SameNamed(GameObject go)
	{
		IEnumerable<GameObject> level = go.transform.parent == null ? Engine.RootObjects : Children(go.transform.parent.gameObject);
		List<GameObject> same = new List<GameObject>();
		foreach (GameObject g in level)
			if (g.activeSelf && g.name == go.name) same.Add(g);
		return same;
	}

	// 1 for the first of the same-named siblings, 2 for the second ...
	static int Place(GameObject go)
	{
		return SameNamed(go).IndexOf(go) + 1;
	}

	//============================================================================
	// The screen as text
	//============================================================================
	public string Show(string path = null)
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendLine("[scene " + Engine.ActiveSceneName + "]");
		if (path != null)
		{
			GameObject target = Find(path);
			if (target == null) return "no active object: " + path;
			Print(sb, target.transform, 0);
		}
		else
		{
			foreach (GameObject root in Engine.RootObjects)
				if (root.activeSelf) Print(sb, root.transform, 0);
		}
		return sb.ToString().TrimEnd();
	}

	static void Print(StringBuilder sb, Transform t, int depth)
	{
		sb.Append(new string(' ', depth * 2)).Append(t.gameObject.name);
		if (SameNamed(t.gameObject).Count > 1) sb.Append("[").Append(Place(t.gameObject)).Append("]");
		string text = Describe(t.gameObject);
		if (text.Length > 0) sb.Append("  ").Append(text);
		sb.AppendLine();
		foreach (Transform child in t)
			if (child.gameObject.activeSelf) Print(sb, child, depth + 1);
	}

	// The values a person would see on an object: label texts, inputs, toggles, gauges, sprites, FSM state.
	static string Describe(GameObject go)
	{
		List<string> parts = new List<string>();
		UILabel label = go.GetComponent<UILabel>();
		if (label != null && !string.IsNullOrEmpty(label.text)) parts.Add("\"" + label.text + "\"");
		tk2dTextMesh mesh = go.GetComponent<tk2dTextMesh>();
		if (mesh != null && !string.IsNullOrEmpty(mesh.text)) parts.Add("\"" + mesh.text + "\"");
		UIInput input = go.GetComponent<UIInput>();
		if (input != null) parts.Add("input=\"" + input.value + "\"");
		UIToggle toggle = go.GetComponent<UIToggle>();
		if (toggle != null) parts.Add("toggle=" + toggle.value);
		UIProgressBar bar = go.GetComponent<UIProgressBar>();
		if (bar != null) parts.Add("gauge=" + bar.value.ToString("0.##", CultureInfo.InvariantCulture));
		PlayMakerFSM fsm = go.GetComponent<PlayMakerFSM>();
		if (fsm != null && !string.IsNullOrEmpty(fsm.ActiveStateName)) parts.Add("[" + fsm.ActiveStateName + "]");
		Facebook.Unity.Example.ConsoleBase menu = go.GetComponent<Facebook.Unity.Example.ConsoleBase>();
		if (menu != null) parts.Add(menu.Screen);
		return string.Join("  ", parts);
	}

	public void Dispose()
	{
		Engine.Reset();
		if (Server != null) Server.Dispose();
	}
}
