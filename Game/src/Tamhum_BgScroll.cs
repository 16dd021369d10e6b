/*
 * Translates by speed each frame, snapping back to the starting position once local x reaches
 * -375.
 */
using UnityEngine;

public class Tamhum_BgScroll : MonoBehaviour {
	public Vector3 speed;
	private Vector3 postion;

	void Start()
	{
		postion = transform.localPosition;
	}

	void Update () 
	{
		transform.Translate(speed);
		if(transform.localPosition.x <= -375)
		{
			transform.localPosition = postion;
		}
	}
}
