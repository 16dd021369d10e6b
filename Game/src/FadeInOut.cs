/*
 * Fades the alpha of every SpriteRenderer on this object and its children. After Time_Delay it
 * moves alpha from Origin_Alpha to Target_Alpha over Time_FadeIn, holds for Time_StandBy, then
 * moves back over Time_FadeOut. Init_and_Play turns a non-positive fade-in time into fade-out-only
 * mode and a non-positive fade-out time into fade-in-only mode, and it rejects both at once.
 * Init_Set_and_Play sets every timing from code and can attach a callback that runs once when the
 * animation ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FadeInOut : MonoBehaviour 
{
	[SerializeField] public bool IsActivated;
	[SerializeField] public bool IsAwakeandPlay;
	/// <summary>
	/// Init_and_Play sets these from non-positive times, and only Init_Set_and_Play clears them, so
	/// a mode chosen once persists across later Init_and_Play calls.
	/// </summary>
	private bool ItJustFadeIn;
	private bool ItJustFadeOut;


	[SerializeField] public float Time_Delay;
	[SerializeField] public float Time_FadeIn;
	[SerializeField] public float Time_StandBy;
	[SerializeField] public float Time_FadeOut;
	[SerializeField] public float Origin_Alpha;
	[SerializeField] public float Target_Alpha;

	[SerializeField] public GameObject ReturnObject;

	private System.Collections.Generic.List<SpriteRenderer> Images = new System.Collections.Generic.List<SpriteRenderer>();

	private Action callBack;

    void Start()
    {
		if(!IsActivated) return;

		if(IsAwakeandPlay)
		{
			Init_and_Play();
		}
	}
	
	public void Init_and_Play()
	{    
		// Renderers are collected by recursion over the whole child hierarchy. If none are found,
		// nothing plays and any stored callback is never run.
		return_images(this.GetComponent<Transform>());

		if(Images.Count <= 0)
		{
			return;
		}
		
		// Alpha is set to the start value before the delay, so the sprites show Origin_Alpha while
		// waiting.
		Set_Color(Origin_Alpha);
		
		if(Time_Delay <= 0)
		{
			Time_Delay = 0f;
		}
		
		if(Time_FadeIn <= 0) 
		{
			ItJustFadeOut = true;
		}
		if(Time_FadeOut <= 0) 
		{
			ItJustFadeIn = true;
		}
		
		if(ItJustFadeOut && ItJustFadeIn)
		{
			Debug.LogError("FadeInOut script("+ this.name +") is Wrong setting.");
			return;
		}
		
		StartCoroutine(Anim());  
	}

	public void Init_Set_and_Play(float delay, float fadeIn, float standBy, float fadeOut, float origin, float target, Action callback)
	{
		IsActivated = true;
		ItJustFadeIn = ItJustFadeOut = false;
		
		Time_Delay = delay;
		Time_FadeIn = fadeIn;
		Time_StandBy = standBy;
		Time_FadeOut = fadeOut;
		Origin_Alpha = origin;
		Target_Alpha = target;
		
		if(callback == null)
		{
			Init_and_Play();
		}
		else
		{
			Play_and_SendMessage(callback);
		}
	}

	public void Play_and_SendMessage(Action callback)
	{
		callBack = callback;
		Init_and_Play();
	}


	IEnumerator Anim()    
	{        
		yield return new WaitForSeconds(Time_Delay);

		if(!ItJustFadeOut)
		{
			float a = 0f;                     
			float r = 0f;                       

			// a is the rate at which r rises per second. Example: Time_FadeIn 0.5 gives a = 2, so
			// r reaches 1 after about half a second. Mathf.Lerp clamps r above 1, so the last
			// frame lands exactly on Target_Alpha.
			a = 1.0f / Time_FadeIn;                        
			while (r < 1)                        
			{                            
				r += Time.deltaTime * a;                            
				float change_alpha = Mathf.Lerp(Origin_Alpha, Target_Alpha, r);
				Set_Color(change_alpha);

				yield return null;                       
			}                       

			yield return new WaitForSeconds(Time_StandBy);
		}

		{
			float a = 0f;                        
			float r = 0f;

			// In fade-in-only mode Time_FadeOut is not positive, but neither loop below runs, so
			// this value is not used.
			a = 1.0f / Time_FadeOut;                        
			// With both phases on, fade-out lerps target back to origin; in fade-out-only mode it
			// lerps origin to target.
			if(!ItJustFadeIn && !ItJustFadeOut)
			{
				while (r < 1)                        
				{                            
					r += Time.deltaTime * a;                            
					float change_alpha = Mathf.Lerp(Target_Alpha, Origin_Alpha, r);
					Set_Color(change_alpha);

					yield return null;                        
				}                        
			}
			else if(ItJustFadeOut)
			{
				while (r < 1)                        
				{                            
					r += Time.deltaTime * a;                            
					float change_alpha = Mathf.Lerp(Origin_Alpha, Target_Alpha, r);
					Set_Color(change_alpha);

					yield return null;                        
				}    
			}
		}
		
		// The callback is cleared after it runs, so a later play without a callback does not
		// repeat it.
		if(callBack != null)
		{
			callBack();
			callBack = null;
		}
	}

	void return_images(Transform target)
	{
		SpriteRenderer sprite_renderer = target.GetComponent<SpriteRenderer>();
		if(sprite_renderer != null)
		{
			Images.Add(sprite_renderer);
		}
		if(target.childCount>0)
		{
			for (int i = 0; i < target.childCount; i++)
			{
				return_images(target.GetChild(i));
			}
		}
	}
	
	private void Set_Color(float alpha)
	{
        int i = 0;
        Color _color;
        // Only alpha changes, and each renderer keeps its own RGB values.
        for(;i<Images.Count;i++)
        {
            _color = Images[i].color;
            _color.a = alpha;
            Images[i].color = _color;
        }
    }


}
