// Stand-in for PlayMaker: PlayMakerFSM, Fsm and its named variables (an event is recorded as the active state; the FSM's actions are scene data, not here).
using System;
using System.Collections.Generic;
using UnityEngine;
using HutongGames.PlayMaker;

public class PlayMakerFSM : MonoBehaviour
{
	[SerializeField] Fsm fsm = new Fsm();

	public Fsm Fsm
	{
		get
		{
			fsm.Owner = this;
			return fsm;
		}
	}

	public FsmVariables FsmVariables { get { return Fsm.Variables; } }

	public string ActiveStateName { get { return fsm.ActiveStateName; } }
}

namespace HutongGames.PlayMaker
{
	[Serializable]
	public class Fsm
	{
		public string Name = "FSM";
		public FsmVariables Variables = new FsmVariables();
		public PlayMakerFSM Owner;

		// What the FSM's states do with an event; the scene that holds the FSM sets it.
		public Action<Fsm, string> OnEvent;

		string activeStateName;
		bool stopped;

		public string ActiveStateName { get { return activeStateName; } }

		// An event moves the FSM to the state of that name. A stopped FSM takes no events.
		public void Event(string fsmEventName)
		{
			string owner = Owner != null ? Owner.name : "?";
			if (stopped)
			{
				Debug.Log("[PlayMaker] " + owner + "/" + Name + ": '" + fsmEventName + "' ignored (not running)");
				return;
			}
			activeStateName = fsmEventName;
			Debug.Log("[PlayMaker] " + owner + "/" + Name + ": " + fsmEventName);
			if (OnEvent != null) OnEvent(this, fsmEventName);
		}

		public void Stop()
		{
			stopped = true;
			activeStateName = null;
		}

		public void Start()
		{
			stopped = false;
		}
	}

	[Serializable]
	public abstract class NamedVariable
	{
		public string Name;
	}

	[Serializable] public class FsmFloat : NamedVariable { public float Value; }
	[Serializable] public class FsmString : NamedVariable { public string Value = ""; }
	[Serializable] public class FsmGameObject : NamedVariable { public GameObject Value; }
	[Serializable] public class FsmTexture : NamedVariable { public Texture Value; }
	[Serializable] public class FsmVector3 : NamedVariable { public Vector3 Value; }

	// Named variables, each made the first time it is asked for and kept after.
	[Serializable]
	public class FsmVariables
	{
		Dictionary<string, NamedVariable> variables = new Dictionary<string, NamedVariable>();

		T Get<T>(string name) where T : NamedVariable, new()
		{
			NamedVariable v;
			if (!variables.TryGetValue(name, out v) || !(v is T))
			{
				v = new T { Name = name };
				variables[name] = v;
			}
			return (T)v;
		}

		public FsmFloat GetFsmFloat(string name) { return Get<FsmFloat>(name); }
		public FsmString GetFsmString(string name) { return Get<FsmString>(name); }
		public FsmGameObject GetFsmGameObject(string name) { return Get<FsmGameObject>(name); }
		public FsmTexture GetFsmTexture(string name) { return Get<FsmTexture>(name); }
		public FsmVector3 GetFsmVector3(string name) { return Get<FsmVector3>(name); }
	}
}
