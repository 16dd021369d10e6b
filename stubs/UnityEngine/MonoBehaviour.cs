// Stand-in for UnityEngine.MonoBehaviour: coroutines and Invoke, run by the Engine frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_OnEnabled;   // OnEnable called and not yet OnDisable
		internal bool m_Started;
		internal int m_Order;

		public static void print(object message) { Debug.Log(message); }

		//============================================================ Coroutines

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
			return StartRoutine(routine, null);
		}

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			foreach (MethodInfo m in Engine.FindMethods(GetType(), methodName))
			{
				if (!typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) continue;
				ParameterInfo[] ps = m.GetParameters();
				object[] args;
				if (ps.Length == 0) args = null;
				else if (ps.Length == 1) args = new object[] { value != null || !ps[0].ParameterType.IsValueType ? value : Activator.CreateInstance(ps[0].ParameterType) };
				else continue;
				IEnumerator routine = (IEnumerator)m.Invoke(this, args);
				return StartRoutine(routine, methodName);
			}
			Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
			return null;
		}

		Coroutine StartRoutine(IEnumerator routine, string methodName)
		{
			if (m_Destroyed || gameObject == null || !gameObject.IsLive)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(this, routine, methodName);
			Engine.s_Coroutines.Add(co);
			Engine.Resume(co);
			return co;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine co in Engine.s_Coroutines.ToArray())
				if (co.m_Owner == this && co.m_Routine == routine) co.Stop();
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && routine.m_Owner == this) routine.Stop();
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine co in Engine.s_Coroutines.ToArray())
				if (co.m_Owner == this && co.m_MethodName == methodName) co.Stop();
		}

		//============================================================ Invoke

		public void Invoke(string methodName, float time)
		{
			Engine.s_Invokes.Add(new Engine.InvokeEntry { owner = this, method = methodName, due = Time.time + time, rate = -1f });
		}

		public void CancelInvoke()
		{
			Engine.s_Invokes.RemoveAll(e => e.owner == this);
		}

		public void CancelInvoke(string methodName)
		{
			Engine.s_Invokes.RemoveAll(e => e.owner == this && e.method == methodName);
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_MethodName;
		internal bool m_Done;
		internal object m_Wait;        // what the routine last yielded
		internal int m_ReadyFrame;     // resumes no earlier than this frame
		internal float m_ReadyTime;    // for WaitForSeconds / WaitForSecondsRealtime
		internal bool m_Running;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			m_Owner = owner;
			m_Routine = routine;
			m_MethodName = methodName;
		}

		internal void Stop()
		{
			m_Done = true;
			Engine.s_Coroutines.Remove(this);
		}
	}

	public class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		float m_Until;
		public float waitTime { get; set; }
		public WaitForSecondsRealtime(float time) { waitTime = time; m_Until = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting { get { return Time.realtimeSinceStartup < m_Until; } }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		Func<bool> m_Predicate;
		public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting { get { return !m_Predicate(); } }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_IsDone;

		public bool isDone { get { return m_IsDone; } }
		/// <summary>
		/// Progress jumps from 0 to 1 in this stub, with no intermediate values as Unity reports
		/// during loading.
		/// </summary>
		public float progress { get { return m_IsDone ? 1f : 0f; } }
		public int priority { get; set; }

		internal void Complete()
		{
			m_IsDone = true;
		}
	}
}
