// Stand-in for Unity's WWW and WWWForm: real HTTP (GET, form POST) with HttpClient, done when constructed; file:// reads the local file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace UnityEngine
{
	internal static class Web
	{
		static HttpClient s_Client;

		internal static HttpClient Client
		{
			get
			{
				if (s_Client == null)
				{
					s_Client = new HttpClient();
					s_Client.Timeout = TimeSpan.FromSeconds(30);
				}
				return s_Client;
			}
		}

		// UTF-8 text without a byte order mark.
		internal static string DecodeText(byte[] bytes)
		{
			if (bytes == null) return "";
			string s = Encoding.UTF8.GetString(bytes);
			return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
		}
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		byte[] m_Bytes = new byte[0];
		string m_Error;
		AssetBundle m_AssetBundle;
		bool m_Disposed;

		public WWW(string url) { Perform(url, null, null); }
		public WWW(string url, WWWForm form) { Perform(url, form.data, form.headers); }
		public WWW(string url, byte[] postData) { Perform(url, postData, null); }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers) { Perform(url, postData, headers); }

		public string url { get; private set; }
		/// <summary>
		/// isDone is fixed at true and progress at 1 because the request has already finished
		/// inside the constructor, unlike Unity's WWW, which downloads in the background and
		/// reports isDone false until the download ends.
		/// </summary>
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public int size { get { return m_Bytes.Length; } }
		public string error { get { return m_Error; } }
		public byte[] bytes { get { return m_Bytes; } }
		public string text { get { return Web.DecodeText(m_Bytes); } }
		public override bool keepWaiting { get { return !isDone; } }

		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(8, 8);
				t.LoadImage(m_Bytes);
				return t;
			}
		}

		public AssetBundle assetBundle
		{
			get
			{
				if (m_AssetBundle == null && m_Error == null)
					m_AssetBundle = AssetBundle.Parse(m_Bytes, Path.GetFileNameWithoutExtension(url.Split('?')[0]));
				return m_AssetBundle;
			}
		}



		public void Dispose() { m_Disposed = true; }

		void Perform(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			try
			{
				if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
				{
					string path = FilePath(url);
					if (!File.Exists(path)) { m_Error = "Couldn't open file " + path; return; }
					m_Bytes = File.ReadAllBytes(path);
					return;
				}
				HttpRequestMessage req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
				if (postData != null)
				{
					ByteArrayContent content = new ByteArrayContent(postData);
					string type = "application/x-www-form-urlencoded";
					if (headers != null && headers.ContainsKey("Content-Type")) type = headers["Content-Type"];
					content.Headers.TryAddWithoutValidation("Content-Type", type);
					req.Content = content;
				}
				if (headers != null)
					foreach (KeyValuePair<string, string> h in headers)
						if (h.Key != "Content-Type") req.Headers.TryAddWithoutValidation(h.Key, h.Value);
				using (HttpResponseMessage resp = Web.Client.Send(req))
				{
					using (MemoryStream ms = new MemoryStream())
					{
						resp.Content.ReadAsStream().CopyTo(ms);
						m_Bytes = ms.ToArray();
					}
					if (!resp.IsSuccessStatusCode) m_Error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				Exception inner = e;
				while (inner.InnerException != null) inner = inner.InnerException;
				m_Error = e is TaskCanceledException ? "Request timeout" : inner.Message;
			}
		}

		static string FilePath(string url)
		{
			try { return new Uri(url).LocalPath; }
			catch (UriFormatException) { return url.Substring(7); }
		}

		//============================================================ Escaping

		public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }

		public static string EscapeURL(string s, Encoding e)
		{
			if (s == null) return null;
			return HttpUtility.UrlEncode(s, e);
		}

		public static string UnEscapeURL(string s) { return UnEscapeURL(s, Encoding.UTF8); }

		public static string UnEscapeURL(string s, Encoding e)
		{
			if (s == null) return null;
			return HttpUtility.UrlDecode(s, e);
		}
	}

	public class WWWForm
	{
		List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
		List<Binary> m_Binaries = new List<Binary>();
		string m_Boundary = "----UnityWWWFormBoundary" + Guid.NewGuid().ToString("N").Substring(0, 16);

		class Binary
		{
			public string field, fileName, mimeType;
			public byte[] data;
		}

		public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }
		/// <summary>
		/// The encoding argument is ignored and every field is later sent as UTF-8, unlike Unity,
		/// which encodes the value with the given encoding.
		/// </summary>
		public void AddField(string fieldName, string value, Encoding e) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, "file.dat", "application/octet-stream"); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, "application/octet-stream"); }

		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			m_Binaries.Add(new Binary { field = fieldName, data = contents, fileName = fileName ?? "file.dat", mimeType = mimeType ?? "application/octet-stream" });
		}

		public Dictionary<string, string> headers
		{
			get
			{
				Dictionary<string, string> h = new Dictionary<string, string>();
				h["Content-Type"] = m_Binaries.Count > 0 ? "multipart/form-data; boundary=\"" + m_Boundary + "\"" : "application/x-www-form-urlencoded";
				return h;
			}
		}

		public byte[] data
		{
			get
			{
				if (m_Binaries.Count == 0)
				{
					StringBuilder sb = new StringBuilder();
					foreach (KeyValuePair<string, string> f in m_Fields)
					{
						if (sb.Length > 0) sb.Append('&');
						sb.Append(HttpUtility.UrlEncode(f.Key, Encoding.UTF8)).Append('=').Append(HttpUtility.UrlEncode(f.Value, Encoding.UTF8));
					}
					return Encoding.UTF8.GetBytes(sb.ToString());
				}
				MemoryStream ms = new MemoryStream();
				foreach (KeyValuePair<string, string> f in m_Fields)
					Write(ms, "--" + m_Boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Key + "\"\r\nContent-Type: text/plain; charset=\"utf-8\"\r\n\r\n" + f.Value + "\r\n");
				foreach (Binary b in m_Binaries)
				{
					Write(ms, "--" + m_Boundary + "\r\nContent-Disposition: form-data; name=\"" + b.field + "\"; filename=\"" + b.fileName + "\"\r\nContent-Type: " + b.mimeType + "\r\n\r\n");
					ms.Write(b.data, 0, b.data.Length);
					Write(ms, "\r\n");
				}
				Write(ms, "--" + m_Boundary + "--\r\n");
				return ms.ToArray();
			}
		}

		static void Write(MemoryStream ms, string s)
		{
			byte[] b = Encoding.UTF8.GetBytes(s);
			ms.Write(b, 0, b.Length);
		}
	}
}
