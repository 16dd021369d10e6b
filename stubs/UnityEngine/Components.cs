// Stand-in for Unity's camera, rendering, animation, particle and physics components: they keep their values and draw, animate or collide nothing.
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

		/// <summary>
		/// Always the main camera here; in Unity current is the camera now rendering and null
		/// outside rendering.
		/// </summary>
		public static Camera current { get { return main; } }

		public float depth;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
	}

	//============================================================ Physics (nothing collides)

	public class Collider : Component
	{
		public bool enabled = true;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); } }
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
				// material and sharedMaterials share one Material here; in Unity reading material
				// gives this renderer its own copy of the shared material.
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

		/// <summary>
		/// Nothing here fills m_Clips, so GetClip gives null and Play(string) matches only the
		/// default clip's name; in Unity AddClip fills it.
		/// </summary>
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

		public void Stop() { m_Playing = null; }
		public void Stop(string name) { if (m_Playing != null && m_Playing.name == name) m_Playing = null; }
		public System.Collections.IEnumerator GetEnumerator() { return new List<AnimationClip>(m_Clips.Values).GetEnumerator(); }
	}

	//============================================================ Particles

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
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
		public double time;
		public long frame;

		public bool PlayRequested { get; private set; }
		public bool isPlaying { get { return false; } }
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

}
