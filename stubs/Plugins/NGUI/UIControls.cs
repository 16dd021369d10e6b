// Stand-in for NGUI: buttons, button messages, progress bars/sliders/scroll bars, toggles and input fields (values kept).
using System.Collections.Generic;
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour
{
}

//============================================================================
// Buttons
//============================================================================
public class UIButtonColor : UIWidgetContainer
{
	public GameObject tweenTarget;
}

public class UIButton : UIButtonColor
{
}

// Sends functionName to target (this object when none is set) when the button is clicked.
public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;
	public bool includeChildren = false;

	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick) Send();
	}

	void OnDoubleClick()
	{
		if (enabled && trigger == Trigger.OnDoubleClick) Send();
	}

	void OnPress(bool isPressed)
	{
		if (!enabled) return;
		if ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease)) Send();
	}

	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		if (target == null) target = gameObject;

		if (includeChildren)
		{
			foreach (Transform t in target.GetComponentsInChildren<Transform>())
				t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}
}

//============================================================================
// Progress bar / slider / scroll bar
//============================================================================
public class UIProgressBar : UIWidgetContainer
{
	[SerializeField] protected float mValue = 1f;

	// Called when the value changes (the inspector wires it).
	public List<EventDelegate> onChange = new List<EventDelegate>();

	// 0..1, as NGUI keeps it; a change notifies onChange.
	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (mValue == v) return;
			mValue = v;
			EventDelegate.Execute(onChange);
		}
	}
}

public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UISlider
{
}

//============================================================================
// UIToggle
//============================================================================
public class UIToggle : UIWidgetContainer
{
	static List<UIToggle> list = new List<UIToggle>();

	// Toggles sharing a non-zero group act as radio buttons.
	public int group = 0;
	public bool startsActive = false;
	public bool optionCanBeNone = false;

	bool mIsActive = true;
	bool mStarted = false;

	// Before Start the value only sets startsActive; Start then applies it (as NGUI).
	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) startsActive = value;
			else if (group == 0 || value || optionCanBeNone) Set(value);
		}
	}

	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }

	// A tap flips it (a radio button in a group stays on unless optionCanBeNone).
	void OnClick()
	{
		if (enabled) value = !value;
	}

	void Start()
	{
		mIsActive = !startsActive;
		mStarted = true;
		Set(startsActive);
	}

	void Set(bool state)
	{
		if (mIsActive == state) return;

		if (state && group != 0)
		{
			foreach (UIToggle other in list.ToArray())
				if (other != this && other.group == group) other.Set(false);
		}
		mIsActive = state;
	}
}

//============================================================================
// UIInput
//============================================================================
public class UIInput : MonoBehaviour
{
	public enum OnReturnKey { Default, Submit, NewLine }

	public UILabel label;
	public OnReturnKey onReturnKey = OnReturnKey.Default;
	public int characterLimit = 0;

	[SerializeField] protected string mValue = "";

	// Called when the text changes (the inspector wires it).
	public List<EventDelegate> onChange = new List<EventDelegate>();

	// The typed text; the label shows it and a change notifies onChange.
	public string value
	{
		get { return mValue; }
		set
		{
			string v = value ?? "";
			if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
			if (label != null) label.text = v;
			if (mValue == v) return;
			mValue = v;
			EventDelegate.Execute(onChange);
		}
	}
}
