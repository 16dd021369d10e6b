// Stand-in for Unity assets (textures, sprites, materials, clips, text, asset bundles, Resources): blank placeholders that keep their values.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, BGRA32 = 14, ETC_RGB4 = 34, ETC2_RGBA8 = 47 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }

	public class Texture : Object
	{
		internal int m_Width = 8, m_Height = 8;
		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
		public TextureWrapMode wrapMode { get; set; }
	}

	public sealed class Texture2D : Texture
	{
		public TextureFormat format { get; private set; } = TextureFormat.RGBA32;

		Texture2D() { }

		public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
		/// <summary>
		/// mipChain is ignored here and in the next constructor, which also ignores linear; Unity
		/// builds a mipmap chain when mipChain is true.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { format = textureFormat; }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height) { format = textureFormat; }

		// Reads the size from a PNG or JPEG header; the pixels are not kept.
		public bool LoadImage(byte[] data)
		{
			int w, h;
			if (!ImageSize(data, out w, out h)) return false;
			m_Width = w;
			m_Height = h;
			return true;
		}

		/// <summary>
		/// markNonReadable is ignored; in Unity true drops the CPU copy of the pixels after upload,
		/// so the texture can no longer be read from script.
		/// </summary>
		public bool LoadImage(byte[] data, bool markNonReadable) { return LoadImage(data); }

		internal static bool ImageSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d == null || d.Length < 24) return false;
			if (d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
			{
				w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
				h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
				return true;
			}
			if (d[0] == 0xFF && d[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < d.Length)
				{
					if (d[i] != 0xFF) { i++; continue; }
					byte marker = d[i + 1];
					int len = (d[i + 2] << 8) | d[i + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{
						h = (d[i + 5] << 8) | d[i + 6];
						w = (d[i + 7] << 8) | d[i + 8];
						return true;
					}
					i += 2 + len;
				}
			}
			return false;
		}

		/// <summary>
		/// Always a copy of the same blank PNG, whatever this texture's size or content; Unity
		/// encodes the texture's own pixels.
		/// </summary>
		public byte[] EncodeToPNG() { return (byte[])ScreenCapture.BlankPng.Clone(); }
		/// <summary>
		/// Only the stored size changes, and true comes back every time; Unity reallocates the
		/// texture's pixel data.
		/// </summary>
		public bool Resize(int width, int height) { m_Width = width; m_Height = height; return true; }
	}

	public sealed class Sprite : Object
	{
		Sprite() { texture = new Texture2D(64, 64); rect = new Rect(0f, 0f, 64f, 64f); pivot = new Vector2(32f, 32f); pixelsPerUnit = 100f; }

		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; }
		/// <summary>
		/// Centred on the origin whatever the pivot, unlike Unity, where the centre moves with the
		/// pivot; a 64 by 64 rect at 100 pixels per unit gives a size of 0.64 by 0.64.
		/// </summary>
		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f)); } }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			Sprite s = new Sprite();
			s.texture = texture;
			s.rect = rect;
			s.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
			s.pixelsPerUnit = pixelsPerUnit;
			s.name = texture != null ? texture.name : "";
			return s;
		}

		/// <summary>
		/// extrude is ignored; Unity pads the generated sprite mesh by that many pixels.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude) { return Create(texture, rect, pivot, pixelsPerUnit); }
	}

	public class Shader : Object
	{
		Shader() { }

		/// <summary>
		/// Any name, known or not, gives a new shader; Unity returns null when no shader of that
		/// name exists.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader s = new Shader();
			s.name = name;
			return s;
		}

	}

	public class Material : Object
	{
		Dictionary<string, object> m_Values = new Dictionary<string, object>();

		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source)
		{
			shader = source.shader;
			m_Values = new Dictionary<string, object>(source.m_Values);
			name = source.name;
		}

		public Shader shader { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public void SetColor(string name, Color value) { m_Values[name] = value; }
		public Color GetColor(string name) { object v; return m_Values.TryGetValue(name, out v) ? (Color)v : Color.white; }
		public void SetTexture(string name, Texture value) { m_Values[name] = value; }
		public Texture GetTexture(string name) { object v; return m_Values.TryGetValue(name, out v) ? (Texture)v : null; }
		public void SetFloat(string name, float value) { m_Values[name] = value; }
		public float GetFloat(string name) { object v; return m_Values.TryGetValue(name, out v) ? (float)v : 0f; }
		public void SetInt(string name, int value) { m_Values[name] = (float)value; }
		public int GetInt(string name) { return (int)GetFloat(name); }
	}

	public class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
		public Material material { get; set; }
		public int fontSize { get; set; } = 16;
	}

	public sealed class AudioClip : Object
	{
		AudioClip() { }
		public float length { get; set; } = 1f;
		/// <summary>
		/// channels and frequency stay 1 and 44100 whatever was passed to Create; in Unity they
		/// report the clip's real values.
		/// </summary>
		public int channels { get { return 1; } }
		public int frequency { get { return 44100; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip c = new AudioClip();
			c.name = name;
			c.length = (float)lengthSamples / frequency;
			return c;
		}
	}

	public class TextAsset : Object
	{
		byte[] m_Bytes = new byte[0];

		public TextAsset() { }
		public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

		public byte[] bytes { get { return m_Bytes; } }
		public string text { get { return Web.DecodeText(m_Bytes); } }
		public override string ToString() { return text; }
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			// Only the constructor runs; Unity also calls Awake and OnEnable on the new instance.
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			return so;
		}

		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}

	//============================================================ AssetBundle

	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
		public Object[] allAssets { get; internal set; }
	}

	// A bundle file is plain text, one asset a line: <name>\t<TypeName>[\t<ComponentType>...]. A GameObject-like asset
	// (TypeName GameObject or a component type) loads as a blank template GameObject carrying the named components.
	public class AssetBundle : Object
	{
		internal class Entry
		{
			public string name;
			public string[] types;
		}

		List<Entry> m_Entries = new List<Entry>();
		List<Object> m_Loaded = new List<Object>();
		bool m_Unloaded;

		AssetBundle() { }

		internal static AssetBundle Parse(byte[] bytes, string bundleName)
		{
			if (bytes == null) return null;
			AssetBundle b = new AssetBundle();
			b.name = bundleName ?? "";
			foreach (string raw in Web.DecodeText(bytes).Split('\n'))
			{
				string line = raw.Trim('\r', ' ', '\uFEFF');
				if (line.Length == 0 || line.StartsWith("#")) continue;
				string[] parts = line.Split('\t');
				Entry e = new Entry();
				e.name = parts[0].Trim();
				if (parts.Length > 1)
				{
					e.types = new string[parts.Length - 1];
					for (int i = 1; i < parts.Length; i++) e.types[i - 1] = parts[i].Trim();
				}
				else e.types = new string[] { "GameObject" };
				b.m_Entries.Add(e);
			}
			return b;
		}

		public static AssetBundle LoadFromFile(string path)
		{
			if (!File.Exists(path))
			{
				Debug.LogError("Unable to open archive file: " + path);
				return null;
			}
			return Parse(File.ReadAllBytes(path), Path.GetFileNameWithoutExtension(path));
		}

		/// <summary>
		/// crc is not checked here; Unity refuses the bundle when a non-zero crc does not match.
		/// </summary>
		public static AssetBundle LoadFromFile(string path, uint crc) { return LoadFromFile(path); }
		/// <summary>
		/// offset is ignored and the whole file is read; Unity starts reading the bundle at that
		/// byte offset.
		/// </summary>
		public static AssetBundle LoadFromFile(string path, uint crc, ulong offset) { return LoadFromFile(path); }


		Entry FindEntry(string assetName)
		{
			if (assetName == null) return null;
			foreach (Entry e in m_Entries)
			{
				if (string.Equals(e.name, assetName, StringComparison.OrdinalIgnoreCase)) return e;
				if (string.Equals(Path.GetFileNameWithoutExtension(e.name), assetName, StringComparison.OrdinalIgnoreCase)) return e;
			}
			return null;
		}

		public bool Contains(string name) { return FindEntry(name) != null; }

		public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
		public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }

		public Object LoadAsset(string name, Type type)
		{
			if (m_Unloaded)
			{
				Debug.LogError("AssetBundle " + this.name + " was unloaded; LoadAsset(" + name + ") failed");
				return null;
			}
			Entry e = FindEntry(name);
			if (e == null) return null;
			Object o = Assets.Create(e.name, e.types, type);
			if (o != null) m_Loaded.Add(o);
			return o;
		}

		public Object[] LoadAllAssets() { return LoadAllAssets(typeof(Object)); }

		public T[] LoadAllAssets<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (Object o in LoadAllAssets(typeof(T))) list.Add((T)o);
			return list.ToArray();
		}

		public Object[] LoadAllAssets(Type type)
		{
			List<Object> list = new List<Object>();
			foreach (Entry e in m_Entries)
			{
				Object o = LoadAsset(e.name, type);
				if (o != null) list.Add(o);
			}
			return list.ToArray();
		}

		public AssetBundleRequest LoadAssetAsync(string name) { return LoadAssetAsync(name, typeof(Object)); }
		public AssetBundleRequest LoadAssetAsync<T>(string name) { return LoadAssetAsync(name, typeof(T)); }

		public AssetBundleRequest LoadAssetAsync(string name, Type type)
		{
			// The load runs before this returns, so the request is already done; in Unity an async
			// load can finish on a later frame.
			AssetBundleRequest r = new AssetBundleRequest();
			r.asset = LoadAsset(name, type);
			r.allAssets = r.asset != null ? new Object[] { r.asset } : new Object[0];
			r.Complete();
			return r;
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			m_Unloaded = true;
			// An unloaded bundle compares equal to null, as in Unity.
			m_Destroyed = true;
			if (unloadAllLoadedObjects)
				foreach (Object o in m_Loaded) Engine.DestroyNow(o is Component ? ((Component)o).gameObject : o);
			m_Loaded.Clear();
		}
	}

	//============================================================ Resources

	public static class Resources
	{
		// path (without extension) under Engine.ResourcesPath; a file with any extension counts.
		static string FindFile(string path)
		{
			string full = Path.Combine(Engine.ResourcesRoot, path.Replace('\\', '/'));
			string dir = Path.GetDirectoryName(full);
			string file = Path.GetFileName(full);
			if (!Directory.Exists(dir)) return null;
			if (File.Exists(full)) return full;
			foreach (string f in Directory.GetFiles(dir))
				if (Path.GetFileNameWithoutExtension(f) == file) return f;
			return null;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance)
		{
			string file = FindFile(path);
			if (file == null) return null;
			string name = Path.GetFileNameWithoutExtension(file);
			// With type Object any found file, whatever its extension, comes back as a TextAsset
			// of its raw bytes; Unity loads it as whatever asset type the file is.
			if (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(TextAsset))
			{
				TextAsset t = new TextAsset(File.ReadAllBytes(file));
				t.name = name;
				return t;
			}
			return Assets.Create(name, new string[] { systemTypeInstance.FullName }, systemTypeInstance);
		}

		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }

		public static ResourceRequest LoadAsync(string path, Type type)
		{
			ResourceRequest r = new ResourceRequest();
			r.asset = Load(path, type);
			r.Complete();
			return r;
		}

		/// <summary>
		/// Does nothing here; Unity frees the asset's memory and reloads it from disk when it is
		/// next used.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }
	}

	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	// Makes the blank objects that asset bundles and Resources hand out.
	internal static class Assets
	{
		static Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

		internal static Type FindType(string name)
		{
			Type t;
			if (s_Types.TryGetValue(name, out t)) return t;
			t = typeof(Object).Assembly.GetType("UnityEngine." + name) ?? typeof(Object).Assembly.GetType(name) ?? Search(name);
			if (t == null)
			{
				// The plug-in or game assembly may not be loaded yet.
				foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
					foreach (System.Reflection.AssemblyName r in a.GetReferencedAssemblies())
						try { System.Reflection.Assembly.Load(r); } catch (Exception) { }
				t = Search(name);
			}
			s_Types[name] = t;
			return t;
		}

		static Type Search(string name)
		{
			foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name);
				if (t != null) return t;
				foreach (Type x in SafeTypes(a))
					if (x.Name == name) return x;
			}
			return null;
		}

		static Type[] SafeTypes(System.Reflection.Assembly a)
		{
			try { return a.GetTypes(); }
			catch (System.Reflection.ReflectionTypeLoadException e) { return Array.FindAll(e.Types, x => x != null); }
		}

		internal static Object Create(string name, string[] typeNames, Type asked)
		{
			if (asked == null) asked = typeof(Object);
			Type main = FindType(typeNames[0]);
			if (main == null)
			{
				Debug.LogError("Asset " + name + ": unknown type " + typeNames[0]);
				return null;
			}
			if (main == typeof(GameObject) || typeof(Component).IsAssignableFrom(main))
			{
				if (!(asked == typeof(Object) || asked == typeof(GameObject) || typeof(Component).IsAssignableFrom(asked) || asked.IsInterface))
					return null;
				GameObject go = new GameObject(Path.GetFileNameWithoutExtension(name));
				go.m_Template = true;
				Engine.RemoveRoot(go);
				foreach (string tn in typeNames)
				{
					Type ct = FindType(tn);
					if (ct == null) { Debug.LogError("Asset " + name + ": unknown type " + tn); continue; }
					if (typeof(Component).IsAssignableFrom(ct) && ct != typeof(Transform)) go.AddComponent(ct);
				}
				if (asked == typeof(Object) || asked == typeof(GameObject)) return go;
				return go.GetComponent(asked) as Object;
			}
			if (asked == typeof(Sprite) && main == typeof(Texture2D)) main = typeof(Sprite);
			if (!asked.IsAssignableFrom(main)) return null;
			Object o = typeof(ScriptableObject).IsAssignableFrom(main) ? ScriptableObject.CreateInstance(main) : (Object)Activator.CreateInstance(main, true);
			o.name = Path.GetFileNameWithoutExtension(name);
			if (o is Sprite) ((Sprite)o).texture.name = o.name;
			return o;
		}
	}
}
