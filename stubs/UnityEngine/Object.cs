// Stand-in for UnityEngine.Object: names, Unity-style null (a destroyed object compares equal to null), Destroy, Instantiate (tree clone), Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_Destroyed;
		string m_Name = "";
		static int s_NextId = 1;
		int m_InstanceId = s_NextId++;

		public virtual string name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (!ReferenceEquals(other, null) && ReferenceEquals(o, null)) return false;
			return this == o;
		}

		public override int GetHashCode() { return m_InstanceId; }

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.m_Destroyed;
		}

		// As in Unity: a destroyed object equals null; two references are equal only when they are the same object.
		public static bool operator ==(Object x, Object y)
		{
			bool xr = ReferenceEquals(x, null), yr = ReferenceEquals(y, null);
			if (xr && yr) return true;
			if (yr) return x.m_Destroyed;
			if (xr) return y.m_Destroyed;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static implicit operator bool(Object exists) { return !IsNull(exists); }

		//============================================================ Destroy

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Engine.QueueDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }

		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (IsNull(obj)) return;
			// allowDestroyingAssets is ignored in this stub, so assets are destroyed as well,
			// whereas Unity refuses to destroy an asset unless it is true.
			Engine.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).gameObject;
			if (go == null) return;
			// This stub flags the root of any given object, while Unity warns and ignores the call
			// for an object that is not itself a root.
			go.transform.root.gameObject.m_DontDestroyOnLoad = true;
		}

		//============================================================ Find

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Engine.FindLiveObjects(type, true))
				return o;
			return null;
		}

		//============================================================ Instantiate

		public static Object Instantiate(Object original)
		{
			return Clone(original, null, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Transform parent)
		{
			return Clone(original, parent, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
		{
			if (!instantiateInWorldSpace) return Clone(original, parent, false, Vector3.zero, Quaternion.identity);
			Transform src = TransformOf(original);
			return Clone(original, parent, true, src != null ? src.position : Vector3.zero, src != null ? src.rotation : Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, null, true, position, rotation);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
		{
			return Clone(original, parent, true, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Instantiate((Object)original, parent);
		}

		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			return (T)Instantiate((Object)original, parent, worldPositionStays);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation, parent);
		}

		static Transform TransformOf(Object o)
		{
			if (o is GameObject) return ((GameObject)o).transform;
			if (o is Component) return ((Component)o).transform;
			return null;
		}

		static Object Clone(Object original, Transform parent, bool setWorld, Vector3 position, Quaternion rotation)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcRoot = original as GameObject;
			if (srcRoot == null && original is Component) srcRoot = ((Component)original).gameObject;
			if (srcRoot == null)
			{
				// An asset (texture, sprite, clip ...): a shallow copy.
				Object copy = (Object)CloneMethod.Invoke(original, null);
				copy.m_Destroyed = false;
				copy.m_InstanceId = s_NextId++;
				copy.name = original.name + "(Clone)";
				return copy;
			}

			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneTree(srcRoot, map);
			root.name = srcRoot.name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
			{
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields((Component)pair.Key, (Component)pair.Value, map);
			}

			// While m_Building is set the clone gets no lifecycle calls; it is placed, then woken up.
			if (parent != null) root.transform.SetParent(parent, false);
			if (setWorld)
			{
				root.transform.position = position;
				root.transform.rotation = rotation;
			}
			root.m_Building = false;
			Engine.OnBecameLive(root);

			if (original is GameObject) return root;
			object comp;
			return map.TryGetValue(original, out comp) ? (Object)comp : null;
		}

		static readonly MethodInfo CloneMethod = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(src.name);
			go.m_Building = true;
			map[src] = go;
			go.tag = src.tag;
			go.layer = src.layer;
			go.m_ActiveSelf = src.m_ActiveSelf;
			Transform st = src.transform, dt = go.transform;
			map[st] = dt;
			dt.m_LocalPosition = st.m_LocalPosition;
			dt.m_LocalRotation = st.m_LocalRotation;
			dt.m_LocalScale = st.m_LocalScale;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component nc = go.CreateComponent(c.GetType());
				if (c is Behaviour) ((Behaviour)nc).m_Enabled = ((Behaviour)c).m_Enabled;
				map[c] = nc;
			}
			foreach (Transform child in st.m_Children)
			{
				if (child.gameObject.m_Destroyed) continue;
				GameObject cc = CloneTree(child.gameObject, map);
				cc.transform.m_Parent = dt;
				dt.m_Children.Add(cc.transform);
				Engine.RemoveRoot(cc);
				// Only the root stays marked while the clone is put together; its children follow it.
				cc.m_Building = false;
			}
			return go;
		}

		// Copies every instance field declared below the engine base classes; references into the cloned tree are re-pointed.
		static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				// Unlike Unity, which copies only serialized fields, this copies private fields
				// without SerializeField and NonSerialized fields too; delegate fields keep the
				// values the new component was created with.
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map));
				}
			}
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate) return v;
			object mapped;
			if (v is Object)
				return map.TryGetValue(v, out mapped) ? mapped : v;
			if (t.IsValueType) return v;
			if (map.TryGetValue(v, out mapped)) return mapped;
			if (v is Array)
			{
				Array a = (Array)v;
				if (a.Rank != 1) return v;
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = na;
				for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)v;
				IList nl = (IList)Activator.CreateInstance(t);
				map[v] = nl;
				foreach (object e in l) nl.Add(CopyValue(e, map));
				return nl;
			}
			// Dictionaries are copied entry by entry with keys kept as they are, while Unity does
			// not serialize them and the clone keeps its field initializer value.
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
			{
				IDictionary d = (IDictionary)v;
				IDictionary nd = (IDictionary)Activator.CreateInstance(t);
				map[v] = nd;
				foreach (DictionaryEntry e in d) nd[e.Key] = CopyValue(e.Value, map);
				return nd;
			}
			// The game's own [Serializable] classes are copied deeply, as Unity's serialisation does.
#pragma warning disable SYSLIB0050
			if ((t.Attributes & TypeAttributes.Serializable) != 0 && t.Assembly != typeof(object).Assembly
				&& (t.Namespace == null || !t.Namespace.StartsWith("System")))
#pragma warning restore SYSLIB0050
			{
				object n = RuntimeHelpers.GetUninitializedObject(t);
				map[v] = n;
				for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
					foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(n, CopyValue(f.GetValue(v), map));
				return n;
			}
			// Any other reference type is shared between original and clone in this stub, whereas
			// Unity does not serialize it and the clone keeps its own constructed value.
			return v;
		}
	}
}
