// Stand-in for NGUI's UIScrollView and SpringPanel: the dragged panel's position and its scroll bars (no dragging).
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

	public Movement movement = Movement.Horizontal;
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;

	bool mStarted = false;
	Vector3 mStartPosition;

	void Awake()
	{
		Remember();
	}

	void Remember()
	{
		if (mStarted) return;
		mStarted = true;
		mStartPosition = transform.localPosition;
	}

	// Back to the start of the content: the panel where it began and both scroll bars at 0.
	public void ResetPosition()
	{
		Remember();
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
		transform.localPosition = mStartPosition;
		if (horizontalScrollBar != null) horizontalScrollBar.value = 0f;
		if (verticalScrollBar != null) verticalScrollBar.value = 0f;
	}
}

// Moves the panel it sits on to target when enabled, then turns itself off.
public class SpringPanel : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;

	void Update()
	{
		transform.localPosition = target;
		enabled = false;
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}
}
