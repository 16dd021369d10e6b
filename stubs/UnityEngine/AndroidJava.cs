// Stand-in for UnityEngine.AndroidJavaClass/AndroidJavaObject: there is no Java here; constructing works, Call/CallStatic only log unless a plug-in stand-in answers the method (JavaMethods), Call<T>/GetStatic<T> return default(T) (a new AndroidJavaObject for AndroidJavaObject so call chains go on).
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		protected string m_ClassName;

		// Java methods a plug-in stand-in answers for, by method name (e.g. the store's billing); the others only log.
		public static readonly System.Collections.Generic.Dictionary<string, Func<object[], object>> JavaMethods = new System.Collections.Generic.Dictionary<string, Func<object[], object>>();

		public AndroidJavaObject(string className, params object[] args)
		{
			m_ClassName = className;
		}

		static T Default<T>()
		{
			if (typeof(T) == typeof(AndroidJavaClass)) return (T)(object)new AndroidJavaClass("java.lang.Object");
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject("java.lang.Object");
			return default(T);
		}

		static string Args(object[] args)
		{
			if (args == null) return "";
			string[] s = new string[args.Length];
			for (int i = 0; i < args.Length; i++) s[i] = args[i] == null ? "null" : args[i].ToString();
			return string.Join(", ", s);
		}

		public void Call(string methodName, params object[] args)
		{
			if (JavaMethods.ContainsKey(methodName)) { JavaMethods[methodName](args); return; }
			Debug.Log("AndroidJavaObject(" + m_ClassName + ")." + methodName + "(" + Args(args) + ") (no Java here)");
		}

		public T Call<T>(string methodName, params object[] args)
		{
			if (JavaMethods.ContainsKey(methodName)) return (T)JavaMethods[methodName](args);
			Call(methodName, args);
			return Default<T>();
		}

		public void CallStatic(string methodName, params object[] args)
		{
			if (JavaMethods.ContainsKey(methodName)) { JavaMethods[methodName](args); return; }
			Debug.Log("AndroidJavaClass(" + m_ClassName + ")." + methodName + "(" + Args(args) + ") (no Java here)");
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			CallStatic(methodName, args);
			return Default<T>();
		}

		public T GetStatic<T>(string fieldName) { return Default<T>(); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
