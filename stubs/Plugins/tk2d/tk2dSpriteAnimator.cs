// Stand-in for 2D Toolkit sprite animation: tk2dSpriteAnimation (clip library), clips, frames and tk2dSpriteAnimator.
using UnityEngine;

//============================================================================
// Library, clips, frames
//============================================================================
[System.Serializable]
public class tk2dSpriteAnimationFrame
{
	public tk2dSpriteCollectionData spriteCollection;
	public int spriteId;
}

[System.Serializable]
public class tk2dSpriteAnimationClip
{
	public enum WrapMode { Loop, LoopSection, Once, PingPong, RandomFrame, RandomLoop, Single }

	public string name = "";
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
	public float fps = 30f;
	public WrapMode wrapMode = WrapMode.Loop;
}

public class tk2dSpriteAnimation : MonoBehaviour
{
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

	public tk2dSpriteAnimationClip GetClipByName(string name)
	{
		for (int i = 0; i < clips.Length; i++)
			if (clips[i] != null && clips[i].name == name) return clips[i];
		return null;
	}
}

//============================================================================
// Animator
//============================================================================
// Plays a clip of its Library on the sprite beside it: each frame sets that frame's sprite.
public class tk2dSpriteAnimator : MonoBehaviour
{
	[SerializeField] tk2dSpriteAnimation library;

	tk2dSpriteAnimationClip currentClip;
	float clipTime;
	int currentFrame = -1;
	bool playing;
	tk2dBaseSprite _sprite;

	public tk2dSpriteAnimation Library
	{
		get { return library; }
		set { library = value; }
	}

	public tk2dBaseSprite Sprite
	{
		get
		{
			if (_sprite == null) _sprite = GetComponent<tk2dBaseSprite>();
			return _sprite;
		}
	}

	// A clip the (placeholder) library lacks still plays by name, with no frames.
	public void Play(string name)
	{
		tk2dSpriteAnimationClip clip = library != null ? library.GetClipByName(name) : null;
		if (clip == null) clip = new tk2dSpriteAnimationClip { name = name };
		currentClip = clip;
		clipTime = 0f;
		currentFrame = -1;
		playing = true;
		SetFrame(0);
	}

	public void Stop()
	{
		playing = false;
	}

	public virtual void LateUpdate()
	{
		UpdateAnimation(Time.deltaTime);
	}

	public void UpdateAnimation(float deltaTime)
	{
		if (!playing || currentClip == null) return;

		int count = currentClip.frames.Length;
		if (count == 0) return;

		clipTime += deltaTime * currentClip.fps;
		int frame = (int)clipTime;
		switch (currentClip.wrapMode)
		{
			// Single plays through every frame here like Once, unlike 2D Toolkit, which shows just
			// the first frame.
			case tk2dSpriteAnimationClip.WrapMode.Once:
			case tk2dSpriteAnimationClip.WrapMode.Single:
				if (frame >= count)
				{
					SetFrame(count - 1);
					playing = false;
					return;
				}
				break;
			case tk2dSpriteAnimationClip.WrapMode.PingPong:
				int period = Mathf.Max(1, count * 2 - 2);
				frame %= period;
				if (frame >= count) frame = period - frame;
				break;
			// LoopSection, RandomFrame and RandomLoop fall here and loop all frames in order,
			// unlike 2D Toolkit, which loops from a set start frame or picks frames at random.
			default:
				frame %= count;
				break;
		}
		SetFrame(frame);
	}

	void SetFrame(int frame)
	{
		if (frame == currentFrame || frame >= currentClip.frames.Length) return;
		currentFrame = frame;
		tk2dSpriteAnimationFrame f = currentClip.frames[frame];
		if (f != null && Sprite != null) Sprite.SetSprite(f.spriteCollection ?? Sprite.Collection, f.spriteId);
	}
}
