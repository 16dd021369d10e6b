// Stand-in for the Unity player loop (stand-in only API, not in Unity): objects, lifecycle calls, frames, scene loads, used by the Player and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static RuntimePlatform Platform = RuntimePlatform.Android;
		public static string PersistentDataPath;   // null: AppContext.BaseDirectory + "PersistentData"
		public static string DataPath = Path.Combine(AppContext.BaseDirectory, "Data");
		public static string ResourcesPath;        // null: DataPath + "/Resources"
		public static Action<string> SceneBuilder;
		public static bool QuitRequested;
		public static List<string> OpenedUrls = new List<string>();
		public static string ActiveSceneName = "";
		// Build settings the Player gives over Data/setting_dev.tsv (ServerUrl): not PlayerPrefs, so deleting the player's data keeps them.
		public static Dictionary<string, string> BuildSettings = new Dictionary<string, string>();

		internal static GameObject s_Constructing;
		internal static List<GameObject> s_Roots = new List<GameObject>();
		internal static List<GameObject> s_Templates = new List<GameObject>();
		internal static List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> s_Coroutines = new List<Coroutine>();
		internal static List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		static List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
		static string s_PendingScene;
		static List<AsyncOperation> s_PendingSceneOps = new List<AsyncOperation>();
		internal static List<string> s_PendingScreenshots = new List<string>();
		static int s_DeferDepth;
		static int s_Order;

		internal class InvokeEntry
		{
			public MonoBehaviour owner;
			public string method;
			public float due;
			public float rate;
		}

		internal static string PersistentRoot
		{
			get { return PersistentDataPath ?? Path.Combine(AppContext.BaseDirectory, "PersistentData"); }
		}

		internal static string ResourcesRoot
		{
			get { return ResourcesPath ?? Path.Combine(DataPath, "Resources"); }
		}

		//============================================================ Public API

		// Forgets every object, coroutine, invoke, pending destroy/scene load, the PlayerPrefs cache and the given build settings; time back to 0.
		public static void Reset()
		{
			foreach (GameObject go in s_Roots.ToArray()) MarkDestroyed(go);
			foreach (GameObject go in s_Templates.ToArray()) MarkDestroyed(go);
			s_Roots.Clear();
			s_Templates.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_Destroys.Clear();
			s_PendingScene = null;
			s_PendingSceneOps.Clear();
			s_PendingScreenshots.Clear();
			s_DeferDepth = 0;
			Time.ResetClock();
			Input.ResetKeys();
			PlayerPrefs.ForgetCache();
			QuitRequested = false;
			OpenedUrls.Clear();
			ActiveSceneName = "";
			BuildSettings.Clear();
		}

		// One frame: scene load asked for before this frame, Start, Update, coroutines, Invoke, LateUpdate, OnGUI, end of frame, destroys, scene load.
		public static void Step(float deltaTime)
		{
			if (s_PendingScene != null) LoadPendingScene();
			Time.Advance(deltaTime);
			Input.BeginFrame();

			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_Started || mb.m_Destroyed || !mb.m_Awoken || !mb.m_Enabled || !mb.gameObject.IsLive) continue;
				mb.m_Started = true;
				MethodInfo m = Lifecycle(mb.GetType(), "Start");
				if (m == null) continue;
				object r = Call(mb, m, null);
				if (r is IEnumerator && !mb.m_Destroyed && mb.gameObject.IsLive) mb.StartCoroutine((IEnumerator)r);
			}
			// No FixedUpdate is ever called here; Unity calls it on its fixed timestep, possibly
			// several times a frame.
			RunLifecycle("Update");

			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_Done || co.m_Wait is WaitForEndOfFrame) continue;
				if (Ready(co)) Resume(co);
			}

			foreach (InvokeEntry e in s_Invokes.ToArray())
			{
				if (!s_Invokes.Contains(e)) continue;
				if (e.owner.m_Destroyed) { s_Invokes.Remove(e); continue; }
				if (Time.time < e.due) continue;
				if (e.rate < 0f) s_Invokes.Remove(e);
				else e.due += Math.Max(e.rate, 0.0001f);
				MethodInfo m = Lifecycle(e.owner.GetType(), e.method);
				if (m == null) Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
				else Call(e.owner, m, null);
			}

			RunLifecycle("LateUpdate");
			// OnGUI runs once a frame here; Unity calls it once per GUI event, usually more than
			// once a frame.
			RunLifecycle("OnGUI");

			foreach (Coroutine co in s_Coroutines.ToArray())
				if (!co.m_Done && co.m_Wait is WaitForEndOfFrame) Resume(co);
			if (s_PendingScreenshots.Count > 0) ScreenCapture.WritePending();

			foreach (KeyValuePair<Object, float> d in s_Destroys.ToArray())
			{
				if (d.Value > Time.time) continue;
				s_Destroys.Remove(d);
				DestroyNow(d.Key);
			}

			if (s_PendingScene != null) LoadPendingScene();
			Input.EndFrame();
			s_Behaviours.RemoveAll(b => b.m_Destroyed);
		}

		public static void Run(float seconds, float dt = 0.05f)
		{
			int frames = (int)Math.Ceiling(seconds / dt - 0.0001);
			for (int i = 0; i < frames; i++) Step(dt);
		}

		// Steps until the condition holds (checked before each frame); false if maxSeconds of frames pass first.
		public static bool RunUntil(Func<bool> condition, float maxSeconds, float dt = 0.05f)
		{
			float spent = 0f;
			while (!condition())
			{
				if (spent >= maxSeconds) return false;
				Step(dt);
				spent += dt;
			}
			return true;
		}

		// A template object outside the scene: no lifecycle calls, not found by GameObject.Find; Instantiate makes live copies.
		public static GameObject NewPrefab(string name)
		{
			GameObject go = new GameObject(name);
			MakeTemplate(go);
			return go;
		}

		internal static void MakeTemplate(GameObject go)
		{
			go.m_Template = true;
			RemoveRoot(go);
			s_Templates.Add(go);
		}

		public static void PressKey(KeyCode key)
		{
			Input.Press(key);
		}

		// Runs the action with Awake/OnEnable held back, then calls them in creation order for what is active in the scene.
		public static void Build(Action action)
		{
			s_DeferDepth++;
			try { action(); }
			finally { s_DeferDepth--; }
			if (s_DeferDepth == 0) FlushDeferred();
		}

		public static List<GameObject> RootObjects
		{
			get { return s_Roots.FindAll(g => !g.m_Destroyed && !g.m_Building); }
		}

		//============================================================ Scene loading

		internal static void RequestScene(string name, AsyncOperation op)
		{
			s_PendingScene = name;
			if (op != null) s_PendingSceneOps.Add(op);
		}

		static void LoadPendingScene()
		{
			string name = s_PendingScene;
			s_PendingScene = null;
			foreach (GameObject go in s_Roots.ToArray())
				if (!go.m_DontDestroyOnLoad && !go.m_Building) DestroyNow(go);
			ActiveSceneName = name;
			Time.OnLevelLoaded();
			Debug.Log("Loading scene " + name);
			Build(delegate { if (SceneBuilder != null) SceneBuilder(name); });
			List<AsyncOperation> ops = new List<AsyncOperation>(s_PendingSceneOps);
			s_PendingSceneOps.Clear();
			foreach (AsyncOperation op in ops) op.Complete();
		}

		//============================================================ Objects

		internal static Component Construct(Type type, GameObject go)
		{
			GameObject saved = s_Constructing;
			s_Constructing = go;
			try
			{
				Component c = (Component)Activator.CreateInstance(type, true);
				c.m_GameObject = go;
				if (c is MonoBehaviour) ((MonoBehaviour)c).m_Order = s_Order++;
				return c;
			}
			catch (TargetInvocationException e)
			{
				throw e.InnerException;
			}
			finally
			{
				s_Constructing = saved;
			}
		}

		internal static void AddRoot(GameObject go)
		{
			if (!s_Roots.Contains(go)) s_Roots.Add(go);
		}

		internal static void RemoveRoot(GameObject go)
		{
			s_Roots.Remove(go);
		}

		internal static int RootIndex(GameObject go)
		{
			return s_Roots.IndexOf(go);
		}

		internal static void RegisterBehaviour(MonoBehaviour mb)
		{
			s_Behaviours.Add(mb);
		}

		// Active objects in the scene, depth first from the roots.
		internal static IEnumerable<GameObject> LiveObjects()
		{
			foreach (GameObject root in s_Roots.ToArray())
			{
				if (root.m_Destroyed || root.m_Building || !root.m_ActiveSelf) continue;
				foreach (GameObject go in Walk(root)) yield return go;
			}
		}

		static IEnumerable<GameObject> Walk(GameObject go)
		{
			yield return go;
			foreach (Transform c in go.transform.m_Children.ToArray())
			{
				GameObject cg = c.gameObject;
				if (cg.m_Destroyed || !cg.m_ActiveSelf) continue;
				foreach (GameObject g in Walk(cg)) yield return g;
			}
		}

		internal static IEnumerable<Object> FindLiveObjects(Type type, bool firstOnly)
		{
			foreach (GameObject go in LiveObjects())
			{
				if (type.IsInstanceOfType(go)) { yield return go; continue; }
				foreach (Component c in go.m_Components.ToArray())
					if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		//============================================================ Lifecycle

		static void FlushDeferred()
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_Destroyed || !mb.gameObject.IsLive) continue;
				WakeBehaviour(mb);
			}
		}

		// Runs a change of parent or active state and the OnEnable/OnDisable (and first Awake) it causes.
		internal static void ChangeHierarchy(GameObject go, Action change)
		{
			bool before = go.IsLive;
			change();
			bool after = go.IsLive;
			if (before && !after) Sleep(go);
			else if (!before && after) OnBecameLive(go);
		}

		internal static void OnBecameLive(GameObject go)
		{
			if (s_DeferDepth == 0 && go.IsLive) Wake(go);
		}

		static void Wake(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_Destroyed) continue;
				if (!go.IsLive) return;
				WakeBehaviour(mb);
			}
			foreach (Transform child in go.transform.m_Children.ToArray())
				if (child.gameObject.IsLive) Wake(child.gameObject);
		}

		static void WakeBehaviour(MonoBehaviour mb)
		{
			if (!mb.m_Awoken)
			{
				mb.m_Awoken = true;
				CallLifecycle(mb, "Awake");
			}
			if (mb.m_Enabled && !mb.m_OnEnabled && !mb.m_Destroyed && mb.gameObject.IsLive)
			{
				mb.m_OnEnabled = true;
				CallLifecycle(mb, "OnEnable");
			}
		}

		static void Sleep(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null) continue;
				if (mb.m_OnEnabled)
				{
					mb.m_OnEnabled = false;
					CallLifecycle(mb, "OnDisable");
				}
				StopCoroutines(mb);
			}
			foreach (Transform child in go.transform.m_Children.ToArray())
				if (child.gameObject.m_ActiveSelf && !child.gameObject.m_Destroyed) Sleep(child.gameObject);
		}

		internal static void OnComponentAdded(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && s_DeferDepth == 0 && c.gameObject.IsLive) WakeBehaviour(mb);
		}

		internal static void OnEnabledChanged(MonoBehaviour mb)
		{
			if (!mb.m_Enabled)
			{
				if (mb.m_OnEnabled)
				{
					mb.m_OnEnabled = false;
					CallLifecycle(mb, "OnDisable");
				}
			}
			else if (mb.m_Awoken && s_DeferDepth == 0 && !mb.m_OnEnabled && mb.gameObject.IsLive)
			{
				mb.m_OnEnabled = true;
				CallLifecycle(mb, "OnEnable");
			}
		}

		static void RunLifecycle(string method)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (!mb.m_Started || mb.m_Destroyed || !mb.m_Enabled || !mb.gameObject.IsLive) continue;
				MethodInfo m = Lifecycle(mb.GetType(), method);
				if (m != null) Call(mb, m, null);
			}
		}

		static void CallLifecycle(MonoBehaviour mb, string method)
		{
			MethodInfo m = Lifecycle(mb.GetType(), method);
			if (m != null) Call(mb, m, null);
		}

		//============================================================ Destroy

		internal static void QueueDestroy(Object obj, float t)
		{
			s_Destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				if (go.IsLive) Sleep(go);
				DestroyTree(go);
				Transform p = go.transform.m_Parent;
				if (p != null) p.m_Children.Remove(go.transform);
				else RemoveRoot(go);
				s_Templates.Remove(go);
				return;
			}
			Component c = obj as Component;
			if (c != null)
			{
				if (c is Transform)
				{
					Debug.LogError("Destroying the transform component is not allowed.");
					return;
				}
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					if (mb.m_OnEnabled)
					{
						mb.m_OnEnabled = false;
						CallLifecycle(mb, "OnDisable");
					}
					if (mb.m_Awoken) CallLifecycle(mb, "OnDestroy");
					StopCoroutines(mb);
					s_Invokes.RemoveAll(e => e.owner == mb);
				}
				c.m_Destroyed = true;
				if (c.gameObject != null) c.gameObject.m_Components.Remove(c);
				return;
			}
			obj.m_Destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			go.m_Destroyed = true;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.m_Destroyed)
				{
					if (mb.m_Awoken) CallLifecycle(mb, "OnDestroy");
					StopCoroutines(mb);
					s_Invokes.RemoveAll(e => e.owner == mb);
				}
				c.m_Destroyed = true;
			}
			foreach (Transform child in go.transform.m_Children.ToArray())
				if (!child.gameObject.m_Destroyed) DestroyTree(child.gameObject);
		}

		static void MarkDestroyed(GameObject go)
		{
			go.m_Destroyed = true;
			foreach (Component c in go.m_Components) c.m_Destroyed = true;
			foreach (Transform child in go.transform.m_Children) MarkDestroyed(child.gameObject);
		}

		//============================================================ Coroutines

		static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
				if (co.m_Owner == mb) co.Stop();
		}

		static bool Ready(Coroutine co)
		{
			if (Time.frameCount < co.m_ReadyFrame) return false;
			object w = co.m_Wait;
			if (w == null) return true;
			if (w is WaitForSeconds) return Time.time >= co.m_ReadyTime;
			if (w is CustomYieldInstruction) return !((CustomYieldInstruction)w).keepWaiting;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			if (w is Coroutine) return ((Coroutine)w).m_Done;
			return true;
		}

		internal static void Resume(Coroutine co)
		{
			if (co.m_Done || co.m_Running) return;
			if (co.m_Owner.m_Destroyed || !co.m_Owner.gameObject.IsLive) { co.Stop(); return; }
			co.m_Running = true;
			bool more;
			try
			{
				more = co.m_Routine.MoveNext();
			}
			catch (Exception e)
			{
				LogException(e);
				more = false;
			}
			co.m_Running = false;
			if (co.m_Done) return;
			if (!more) { co.Stop(); return; }
			object y = co.m_Routine.Current;
			co.m_Wait = y;
			co.m_ReadyFrame = Time.frameCount + 1;
			if (y is WaitForSeconds) co.m_ReadyTime = Time.time + ((WaitForSeconds)y).m_Seconds;
			else if (y is IEnumerator && !(y is CustomYieldInstruction))
			{
				// A nested routine runs as its own coroutine; this one waits for it to end.
				Coroutine sub = new Coroutine(co.m_Owner, (IEnumerator)y, null);
				co.m_Wait = sub;
				s_Coroutines.Add(sub);
				Resume(sub);
			}
		}

		//============================================================ Reflection

		static Dictionary<(Type, string), MethodInfo[]> s_MethodCache = new Dictionary<(Type, string), MethodInfo[]>();

		// Every method of that name on the type and its bases (private ones included), most derived first.
		internal static MethodInfo[] FindMethods(Type type, string name)
		{
			(Type, string) key = (type, name);
			MethodInfo[] result;
			if (s_MethodCache.TryGetValue(key, out result)) return result;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					if (list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition() && SameParams(x, m))) continue;
					list.Add(m);
				}
			}
			result = list.ToArray();
			s_MethodCache[key] = result;
			return result;
		}

		static bool SameParams(MethodInfo a, MethodInfo b)
		{
			ParameterInfo[] pa = a.GetParameters(), pb = b.GetParameters();
			if (pa.Length != pb.Length) return false;
			for (int i = 0; i < pa.Length; i++) if (pa[i].ParameterType != pb[i].ParameterType) return false;
			return true;
		}

		internal static MethodInfo Lifecycle(Type type, string name)
		{
			foreach (MethodInfo m in FindMethods(type, name))
				if (m.GetParameters().Length == 0) return m;
			return null;
		}

		// Calls a game method the way the player loop does: an exception is logged and does not stop the caller.
		internal static object Call(object target, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(m.IsStatic ? null : target, args);
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException ?? e);
				return null;
			}
		}

		internal static void LogException(Exception e)
		{
			List<string> lines = new List<string>();
			foreach (string line in (e.StackTrace ?? "").Split('\n'))
			{
				if (line.Contains("System.Reflection.") || line.Contains("InvokeStub_")) continue;
				lines.Add(line.TrimEnd());
				if (lines.Count == 5) break;
			}
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + string.Join("\n", lines));
		}
	}
}
