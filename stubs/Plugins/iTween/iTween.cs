// Stand-in for iTween: a tween sets its end values at once; onstart/onupdate/oncomplete are sent after the delay and the time, as iTween does.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	string kind;
	Hashtable args;
	float delay;
	float time;
	float elapsed;
	bool started;
	object endValue;

	//============================================================================
	// Static calls
	//============================================================================
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		if (args.Length % 2 != 0)
		{
			Debug.LogError("Tween Error: Hash requires an even number of arguments!");
			return null;
		}
		for (int i = 0; i < args.Length - 1; i += 2) table.Add(args[i], args[i + 1]);
		return table;
	}

	// Moves to x/y/z (world position, or local with "islocal"); axes not given stay.
	public static void MoveTo(GameObject target, Hashtable args)
	{
		bool local = args.ContainsKey("islocal") && (bool)args["islocal"];
		Vector3 p = local ? target.transform.localPosition : target.transform.position;
		p = Axes(p, args);
		if (local) target.transform.localPosition = p;
		else target.transform.position = p;
		Launch("move", target, args, null);
	}

	// Scales to x/y/z; axes not given stay.
	public static void ScaleTo(GameObject target, Hashtable args)
	{
		target.transform.localScale = Axes(target.transform.localScale, args);
		Launch("scale", target, args, null);
	}

	// Counts from "from" to "to"; onupdate gets the value.
	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch("value", target, args, args["to"]);
	}

	// Stops every tween on the object: their callbacks are not sent.
	public static void Stop(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>()) Destroy(t);
	}

	//============================================================================
	// The running tween
	//============================================================================
	static Vector3 Axes(Vector3 v, Hashtable args)
	{
		if (args.ContainsKey("x")) v.x = Convert.ToSingle(args["x"]);
		if (args.ContainsKey("y")) v.y = Convert.ToSingle(args["y"]);
		if (args.ContainsKey("z")) v.z = Convert.ToSingle(args["z"]);
		return v;
	}

	// A new tween replaces one of the same kind still running on the object.
	static void Launch(string kind, GameObject target, Hashtable args, object endValue)
	{
		foreach (iTween old in target.GetComponents<iTween>())
			if (old.kind == kind) Destroy(old);

		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.args = args;
		t.endValue = endValue;
		t.delay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0f;
		t.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		if (!started && elapsed >= delay)
		{
			started = true;
			Callback("onstart", null);
		}
		if (started && elapsed >= delay + time)
		{
			if (endValue != null) Callback("onupdate", Convert.ToSingle(endValue));
			Destroy(this);
			Callback("oncomplete", null);
		}
	}

	// Sent to the "…target" object given with the callback, else to the tweened object.
	void Callback(string name, object value)
	{
		if (!args.ContainsKey(name)) return;
		GameObject target = args.ContainsKey(name + "target") ? args[name + "target"] as GameObject : gameObject;
		if (target == null) return;
		if (value != null) target.SendMessage((string)args[name], value, SendMessageOptions.DontRequireReceiver);
		else target.SendMessage((string)args[name], SendMessageOptions.DontRequireReceiver);
	}
}
