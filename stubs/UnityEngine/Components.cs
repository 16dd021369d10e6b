// Stand-in for Unity's rendering, audio, animation and physics components: they keep their values and draw, play or collide nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	//============================================================ Camera

	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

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

		public static Camera[] allCameras
		{
			get
			{
				List<Camera> list = new List<Camera>();
				foreach (Object o in Engine.FindLiveObjects(typeof(Camera), false))
					if (((Camera)o).enabled) list.Add((Camera)o);
				return list.ToArray();
			}
		}

		public bool orthographic = true;
		public float orthographicSize = 1f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth;
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.SolidColor;
		public Color backgroundColor = Color.black;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture;

		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		public Rect pixelRect { get { return new Rect(0f, 0f, Screen.width, Screen.height); } }

		// Orthographic mapping around the camera position.
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float unit = orthographicSize * 2f / Screen.height;
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			float unit = orthographicSize * 2f / Screen.height;
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / unit + Screen.width / 2f, (p.y - c.y) / unit + Screen.height / 2f, p.z - c.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
		public Vector3 ViewportToScreenPoint(Vector3 p) { return new Vector3(p.x * Screen.width, p.y * Screen.height, p.z); }
		public Vector3 ViewportToWorldPoint(Vector3 p) { return ScreenToWorldPoint(ViewportToScreenPoint(p)); }
		public Vector3 WorldToViewportPoint(Vector3 p) { return ScreenToViewportPoint(WorldToScreenPoint(p)); }
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(p), transform.forward); }
		public Ray ViewportPointToRay(Vector3 p) { return ScreenPointToRay(ViewportToScreenPoint(p)); }
		public void Render() { }
	}

	//============================================================ Physics (nothing collides)

	public struct Ray
	{
		public Vector3 origin { get; set; }
		public Vector3 direction { get; set; }
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = new RaycastHit(); return false; }
		public static RaycastHit[] RaycastAll(Ray ray) { return new RaycastHit[0]; }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) { return new RaycastHit[0]; }
	}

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
		public float radius = 0.5f;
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
		public bool isKinematic;
		public bool useGravity = true;
		public Vector3 velocity;
	}

	//============================================================ Rendering

	public class Renderer : Component
	{
		Material m_Material;
		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingLayerID;
		public int sortingOrder;
		public bool receiveShadows;

		public Material sharedMaterial
		{
			get { return m_Material; }
			set { m_Material = value; }
		}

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

		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX;
		public bool flipY;
		public Vector2 size = Vector2.one;
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public Color32[] colors32 = new Color32[0];
		public int[] triangles = new int[0];
		public Bounds bounds;
		public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; }
		public void RecalculateBounds() { }
		public void RecalculateNormals() { }
		public void MarkDynamic() { }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
		public Mesh sharedMesh;
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public Font font;
		public int fontSize;
		public float characterSize = 1f;
	}

	//============================================================ Animation

	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

	public class AnimationClip : Object
	{
		public float length = 1f;
		public WrapMode wrapMode;
		public bool legacy = true;
		public float frameRate = 60f;
	}

	// Playing only keeps track of time: a clip counts as playing for its length (always, when looping).
	public class Animation : Behaviour, System.Collections.IEnumerable
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		Dictionary<string, AnimationClip> m_Clips = new Dictionary<string, AnimationClip>();
		AnimationClip m_Playing;
		float m_StartTime;

		public bool isPlaying
		{
			get { return m_Playing != null && (m_Playing.wrapMode == WrapMode.Loop || wrapMode == WrapMode.Loop || Time.time < m_StartTime + m_Playing.length); }
		}

		public bool IsPlaying(string name) { return isPlaying && m_Playing.name == name; }
		public int GetClipCount() { return m_Clips.Count; }
		public AnimationClip GetClip(string name) { AnimationClip c; return m_Clips.TryGetValue(name, out c) ? c : null; }
		public void AddClip(AnimationClip clip, string newName) { m_Clips[newName] = clip; }
		public void RemoveClip(string clipName) { m_Clips.Remove(clipName); }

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
		public void Rewind() { m_StartTime = Time.time; }
		public void Sample() { }
		public System.Collections.IEnumerator GetEnumerator() { return new List<AnimationClip>(m_Clips.Values).GetEnumerator(); }
	}

	public class Animator : Behaviour
	{
		Dictionary<string, object> m_Params = new Dictionary<string, object>();
		public float speed = 1f;
		public bool applyRootMotion;
		public string CurrentState { get; private set; }

		public void SetTrigger(string name) { m_Params[name] = true; }
		public void ResetTrigger(string name) { m_Params.Remove(name); }
		public void SetBool(string name, bool value) { m_Params[name] = value; }
		public bool GetBool(string name) { object v; return m_Params.TryGetValue(name, out v) && (bool)v; }
		public void SetInteger(string name, int value) { m_Params[name] = value; }
		public int GetInteger(string name) { object v; return m_Params.TryGetValue(name, out v) ? (int)v : 0; }
		public void SetFloat(string name, float value) { m_Params[name] = value; }
		public float GetFloat(string name) { object v; return m_Params.TryGetValue(name, out v) ? (float)v : 0f; }
		public void Play(string stateName) { CurrentState = stateName; }
		public void Play(string stateName, int layer) { CurrentState = stateName; }
		public void Play(string stateName, int layer, float normalizedTime) { CurrentState = stateName; }
		public void Rebind() { }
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
		public float startSize = 1f;
		public float startSpeed = 5f;
		public float startLifetime = 5f;
		public float duration = 5f;
		public float playbackSpeed = 1f;

		public struct EmissionModule
		{
			internal ParticleSystem m_System;
			public bool enabled
			{
				get { return m_System.m_Emission; }
				set { m_System.m_Emission = value; }
			}
		}

		public bool enableEmission
		{
			get { return m_Emission; }
			set { m_Emission = value; }
		}

		public EmissionModule emission { get { return new EmissionModule { m_System = this }; } }
		public bool isPlaying { get { return m_Playing; } }
		public bool isStopped { get { return !m_Playing; } }
		public bool isPaused { get { return false; } }
		public bool isEmitting { get { return m_Playing && m_Emission; } }
		public int particleCount { get { return 0; } }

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
		public void Emit(int count) { }
		public bool IsAlive() { return m_Playing; }
		public bool IsAlive(bool withChildren) { return m_Playing; }
	}

	//============================================================ Audio

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}

	// Playing only keeps track of time: a clip counts as playing for its length (always, when looping).
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public int priority = 128;
		public float spatialBlend;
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
		public void PlayDelayed(float delay) { Play(); m_StartTime += delay; }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public void Stop() { m_Playing = false; m_Paused = false; }
		public void Pause() { m_Paused = true; }
		public void UnPause() { m_Paused = false; }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}
}

namespace UnityEngine.Video
{
	public enum VideoSource { VideoClip = 0, Url = 1 }
	public enum VideoRenderMode { CameraFarPlane = 0, CameraNearPlane = 1, RenderTexture = 2, MaterialOverride = 3, APIOnly = 4 }
	public enum VideoAudioOutputMode { None = 0, AudioSource = 1, Direct = 2 }

	public sealed class VideoClip : Object
	{
		public double length { get { return 0.0; } }
		public string originalPath { get { return name; } }
	}

#pragma warning disable 67
	// No video is ever played: isPlaying stays false (Play() only records the request) so the callers' fallbacks run.
	public sealed class VideoPlayer : Behaviour
	{
		public delegate void EventHandler(VideoPlayer source);
		public delegate void ErrorEventHandler(VideoPlayer source, string message);
		public delegate void FrameReadyEventHandler(VideoPlayer source, long frameIdx);
		public delegate void TimeEventHandler(VideoPlayer source, double seconds);

		public event ErrorEventHandler errorReceived;
		public event EventHandler prepareCompleted;
		public event EventHandler started;
		public event EventHandler loopPointReached;
		public event FrameReadyEventHandler frameReady;
		public event EventHandler seekCompleted;

		public VideoClip clip;
		public string url;
		public VideoSource source;
		public VideoRenderMode renderMode;
		public VideoAudioOutputMode audioOutputMode;
		public Camera targetCamera;
		public RenderTexture targetTexture;
		public bool playOnAwake = true;
		public bool isLooping;
		public bool waitForFirstFrame = true;
		public bool skipOnDrop = true;
		public float playbackSpeed = 1f;
		public double time;
		public long frame;

		public bool PlayRequested { get; private set; }
		public bool isPlaying { get { return false; } }
		public bool isPaused { get { return !PlayRequested; } }
		public bool isPrepared { get { return false; } }
		public ulong frameCount { get { return 0; } }
		public double length { get { return 0.0; } }

		public void Play() { PlayRequested = true; }
		public void Pause() { PlayRequested = false; }
		public void Stop() { PlayRequested = false; }
		public void Prepare() { }
		public void StepForward() { }
		public void SetDirectAudioMute(ushort trackIndex, bool mute) { }
		public void SetDirectAudioVolume(ushort trackIndex, float volume) { }
	}
#pragma warning restore 67
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public Material material;
		public bool raycastTarget = true;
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
		public float fillAmount = 1f;
		public bool preserveAspect;
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture;
		public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
	}
}
