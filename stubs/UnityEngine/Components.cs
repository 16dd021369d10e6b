// Stand-in for Unity's rendering, audio, animation and physics components: they keep their values and draw, play or collide nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	//============================================================ Camera

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				foreach (Object o in Engine.FindLiveObjects(typeof(Camera), false))
				{
					Camera c = (Camera)o;
					if (c.enabled && c.gameObject.tag == "MainCamera") return c;
				}
				return null;
			}
		}

		public static Camera current { get { return main; } }

		public float depth;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture;
	}

	//============================================================ Physics (nothing collides)

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
	}

	public class MeshCollider : Collider { }

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
	}

	public class Rigidbody : Component
	{
	}

	//============================================================ Rendering

	public class Renderer : Component
	{
		Material m_Material;
		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingOrder;

		public Material material
		{
			get
			{
				if (m_Material == null) m_Material = new Material(Shader.Find("Standard"));
				return m_Material;
			}
			set { m_Material = value; }
		}

		public Material[] sharedMaterials
		{
			get { return m_Material != null ? new Material[] { m_Material } : new Material[0]; }
			set { m_Material = value != null && value.Length > 0 ? value[0] : null; }
		}

		public Material[] materials
		{
			get { return new Material[] { material }; }
			set { sharedMaterials = value; }
		}

		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public Vector2 size = Vector2.one;
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];
		public Bounds bounds;
		public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public Font font;
		public int fontSize;
	}

	//============================================================ Animation

	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

	public class AnimationClip : Object
	{
		public float length = 1f;
		public WrapMode wrapMode;
	}

	// Playing only keeps track of time: a clip counts as playing for its length (always, when looping).
	public class Animation : Behaviour, System.Collections.IEnumerable
	{
		public AnimationClip clip;
		public WrapMode wrapMode;
		Dictionary<string, AnimationClip> m_Clips = new Dictionary<string, AnimationClip>();
		AnimationClip m_Playing;
		float m_StartTime;

		public bool isPlaying
		{
			get { return m_Playing != null && (m_Playing.wrapMode == WrapMode.Loop || wrapMode == WrapMode.Loop || Time.time < m_StartTime + m_Playing.length); }
		}

		public bool IsPlaying(string name) { return isPlaying && m_Playing.name == name; }
		public AnimationClip GetClip(string name) { AnimationClip c; return m_Clips.TryGetValue(name, out c) ? c : null; }

		public bool Play()
		{
			if (clip == null) return false;
			m_Playing = clip;
			m_StartTime = Time.time;
			return true;
		}

		public bool Play(string animation)
		{
			AnimationClip c = GetClip(animation);
			if (c == null && clip != null && clip.name == animation) c = clip;
			if (c == null) return false;
			m_Playing = c;
			m_StartTime = Time.time;
			return true;
		}

		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void Stop() { m_Playing = null; }
		public void Stop(string name) { if (m_Playing != null && m_Playing.name == name) m_Playing = null; }
		public System.Collections.IEnumerator GetEnumerator() { return new List<AnimationClip>(m_Clips.Values).GetEnumerator(); }
	}

	public class Animator : Behaviour
	{
		Dictionary<string, object> m_Params = new Dictionary<string, object>();
		public float speed = 1f;
		public string CurrentState { get; private set; }

		public void SetFloat(string name, float value) { m_Params[name] = value; }
		public float GetFloat(string name) { object v; return m_Params.TryGetValue(name, out v) ? (float)v : 0f; }
		public void Play(string stateName) { CurrentState = stateName; }
		public void Play(string stateName, int layer) { CurrentState = stateName; }
		public void Play(string stateName, int layer, float normalizedTime) { CurrentState = stateName; }
	}

	//============================================================ Particles

	public class ParticleSystem : Component
	{
		bool m_Playing;
		bool m_Emission = true;
		public bool playOnAwake = true;
		public bool loop = true;
		public float time;
		public Color startColor = Color.white;
		public float duration = 5f;
		public float playbackSpeed = 1f;

		public bool enableEmission
		{
			get { return m_Emission; }
			set { m_Emission = value; }
		}

		public bool isPlaying { get { return m_Playing; } }
		public bool isPaused { get { return false; } }

		public void Play() { m_Playing = true; }
		public void Play(bool withChildren) { m_Playing = true; }
		public void Stop() { m_Playing = false; }
		public void Stop(bool withChildren) { m_Playing = false; }
		public void Pause() { m_Playing = false; }
		public void Pause(bool withChildren) { m_Playing = false; }
		public void Clear() { }
		public void Clear(bool withChildren) { }
		public void Simulate(float t) { }
		public void Simulate(float t, bool withChildren) { }
		public bool IsAlive() { return m_Playing; }
		public bool IsAlive(bool withChildren) { return m_Playing; }
	}

	//============================================================ Audio

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}

	// Playing only keeps track of time: a clip counts as playing for its length (always, when looping).
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool playOnAwake = true;
		public int priority = 128;
		bool m_Playing;
		bool m_Paused;
		float m_StartTime;

		public bool isPlaying
		{
			get { return m_Playing && !m_Paused && clip != null && (loop || Time.time < m_StartTime + clip.length); }
		}

		public float time
		{
			get { return m_Playing ? Time.time - m_StartTime : 0f; }
			set { m_StartTime = Time.time - value; }
		}

		public void Play() { m_Playing = true; m_Paused = false; m_StartTime = Time.time; }
		public void Play(ulong delay) { Play(); }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public void Stop() { m_Playing = false; m_Paused = false; }
		public void Pause() { m_Paused = true; }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}
}

namespace UnityEngine.Video
{
	public enum VideoSource { VideoClip = 0, Url = 1 }

	public sealed class VideoClip : Object
	{
		public double length { get { return 0.0; } }
	}

#pragma warning disable 67
	// No video is ever played: isPlaying stays false (Play() only records the request) so the callers' fallbacks run.
	public sealed class VideoPlayer : Behaviour
	{
		public delegate void EventHandler(VideoPlayer source);
		public delegate void ErrorEventHandler(VideoPlayer source, string message);

		public event ErrorEventHandler errorReceived;
		public event EventHandler started;

		public VideoClip clip;
		public string url;
		public VideoSource source;
		public RenderTexture targetTexture;
		public bool playOnAwake = true;
		public float playbackSpeed = 1f;
		public double time;
		public long frame;

		public bool PlayRequested { get; private set; }
		public bool isPlaying { get { return false; } }
		public bool isPaused { get { return !PlayRequested; } }
		public ulong frameCount { get { return 0; } }
		public double length { get { return 0.0; } }

		public void Play() { PlayRequested = true; }
		public void Pause() { PlayRequested = false; }
		public void Stop() { PlayRequested = false; }
		public void Prepare() { }
	}
#pragma warning restore 67
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public Material material;
	}

	public class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		public string text = "";
		public Font font;
		public int fontSize = 14;
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public Sprite sprite;
		public Type type;
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture;
	}
}
