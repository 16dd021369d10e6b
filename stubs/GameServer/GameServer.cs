// Stand-in for the maker's game, patch and resource servers: one HTTP server on 127.0.0.1.
//
// URL layout (BaseUrl = "http://127.0.0.1:PORT/"; app_start builds the game's addresses from it):
//   game/ajax_<Name>.aspx                      game server calls: form POST in; XML (Request_Form callers)
//                                              or JSON (Request_For_Structured / Request_None_Data) out
//   res/global/{Android|iOS}/version.cfg       version gate: //server, //client_{ver}, //content, //path
//   res/global/{Android|iOS}/{BundleFolder}/{UpdateListName}   bundle update list (//file @name @version)
//   res/global/{Android|iOS}/{BundleFolder}/{name}.unity3d     a bundle: "<asset>\t<Type>..." lines
//   res/global/share_media_list.cfg            //items children = share media names
//   res/global/{voice}.cfg, {voice}.unity3d    extra bundle lists of AssetBundleLoader.SetUpdateListFile
//   res/local/notice/notice.cfg                //aos_list children @file_name @link
//   res/local/notice/server_2.png, server_3.png   maintenance (server-state) images
//   any other res/... .png (Illust/, Illust_Friend/, logo/, notice images)  a blank 1x1 PNG
// Unknown paths answer 404.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Web;
using System.Xml.Linq;
using Account = ServerState.Account;

public partial class GameServer : IDisposable
{
	//====================================================================================
	// Start / stop
	//====================================================================================
	public string BaseUrl { get; private set; }
	public ServerState State { get; private set; }
	public ServerTables Tables { get; private set; }

	HttpListener listener;
	Thread thread;
	Dictionary<string, Func<Request, Reply>> ajax = new Dictionary<string, Func<Request, Reply>>(StringComparer.OrdinalIgnoreCase);

	// dataDir: the game's Data folder (tables/*.tsv, setting.tsv); default "Data" beside this assembly.
	public static GameServer Start(int port = 0, string dataDir = null)
	{
		if (dataDir == null)
			dataDir = Path.Combine(Path.GetDirectoryName(typeof(GameServer).Assembly.Location) ?? AppContext.BaseDirectory, "Data");
		GameServer server = new GameServer();
		server.Tables = new ServerTables(dataDir);
		server.State = new ServerState();
		server.LoadCoupons(Path.Combine(Path.GetDirectoryName(typeof(GameServer).Assembly.Location) ?? AppContext.BaseDirectory, "coupons.tsv"));
		server.RegisterAll();
		server.Listen(port);
		return server;
	}

	void RegisterAll()
	{
		RegisterAccounts();
		RegisterGarden();
		RegisterShop();
		RegisterFriends();
		RegisterExplore();
		RegisterCombine();
	}

	void Handle(string name, Func<Request, Reply> handler)
	{
		ajax[name] = handler;
	}

	// A call of a signed-in player: the caller's account, or Denied().
	void Handle(string name, Func<Request, Account, Reply> handler)
	{
		ajax[name] = req =>
		{
			Account a = Caller(req);
			return a == null ? Denied() : handler(req, a);
		};
	}

	void Listen(int port)
	{
		for (int attempt = 0; ; attempt++)
		{
			int p = port != 0 && attempt == 0 ? port : FreePort();
			HttpListener l = new HttpListener();
			l.Prefixes.Add("http://127.0.0.1:" + p + "/");
			try
			{
				l.Start();
			}
			catch (HttpListenerException)
			{
				l.Close();
				if (attempt >= 20) throw;
				continue;
			}
			listener = l;
			BaseUrl = "http://127.0.0.1:" + p + "/";
			break;
		}
		thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
		thread.Start();
	}

	static int FreePort()
	{
		TcpListener t = new TcpListener(IPAddress.Loopback, 0);
		t.Start();
		int p = ((IPEndPoint)t.LocalEndpoint).Port;
		t.Stop();
		return p;
	}

	public void Dispose()
	{
		if (listener == null) return;
		HttpListener l = listener;
		listener = null;
		try { l.Stop(); l.Close(); } catch (ObjectDisposedException) { }
	}

	//====================================================================================
	// Requests
	//====================================================================================
	void Loop()
	{
		while (true)
		{
			HttpListener l = listener;
			if (l == null) return;
			HttpListenerContext ctx;
			try
			{
				ctx = l.GetContext();
			}
			catch (Exception)
			{
				return;
			}
			ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
		}
	}

	void Serve(HttpListenerContext ctx)
	{
		Reply reply;
		try
		{
			Request req = Request.Read(ctx.Request);
			lock (State)
			{
				reply = Route(req);
			}
		}
		catch (Exception e)
		{
			Console.WriteLine("GameServer: " + ctx.Request.Url.AbsolutePath + " failed: " + e);
			reply = Reply.Status(500, e.Message);
		}
		try
		{
			ctx.Response.StatusCode = reply.StatusCode;
			ctx.Response.ContentType = reply.ContentType;
			ctx.Response.ContentLength64 = reply.Body.Length;
			ctx.Response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
			ctx.Response.OutputStream.Close();
		}
		catch (Exception)
		{
			// the client went away
		}
	}

	Reply Route(Request req)
	{
		string path = req.Path.TrimStart('/');
		if (path.StartsWith("game/", StringComparison.OrdinalIgnoreCase))
		{
			Func<Request, Reply> handler;
			if (ajax.TryGetValue(path.Substring(5), out handler))
			{
				State.RequestLog.Add(path.Substring(5));
				return handler(req);
			}
			return Reply.Status(404, "no such call");
		}
		if (path.StartsWith("res/", StringComparison.OrdinalIgnoreCase))
			return ServeResource(path.Substring(4));
		return Reply.Status(404, "not found");
	}

	//====================================================================================
	// Account of a request (user_key + uuid in any of the spellings the callers use)
	//====================================================================================
	Account Caller(Request req)
	{
		string key = req.Get("user_key", "UserKey");
		string uuid = req.Get("uuid", "UUID", "UUID_Player", "SenderUUID", "uuid_sender");
		Account a = State.FindByKey(key);
		if (a == null || a.Deleted || (uuid != null && a.Uuid != uuid)) return null;
		return a;
	}

	// Unknown or wrong credentials: the real server refuses, the game takes its error path.
	static Reply Denied()
	{
		return Reply.Status(403, "unknown user");
	}
}

//========================================================================================
// Request and reply
//========================================================================================
public partial class GameServer
{
	public class Request
	{
		public string Method;
		public string Path;
		public Dictionary<string, string> Form = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public static Request Read(HttpListenerRequest r)
		{
			Request req = new Request();
			req.Method = r.HttpMethod;
			req.Path = Uri.UnescapeDataString(r.Url.AbsolutePath);
			AddFields(req.Form, r.Url.Query.TrimStart('?'));
			if (r.HasEntityBody)
			{
				string body;
				using (StreamReader sr = new StreamReader(r.InputStream, Encoding.UTF8)) body = sr.ReadToEnd();
				AddFields(req.Form, body);
			}
			return req;
		}

		static void AddFields(Dictionary<string, string> form, string text)
		{
			if (string.IsNullOrEmpty(text)) return;
			foreach (string pair in text.Split('&'))
			{
				if (pair.Length == 0) continue;
				int eq = pair.IndexOf('=');
				string k = HttpUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
				string v = eq < 0 ? "" : HttpUtility.UrlDecode(pair.Substring(eq + 1));
				form[k] = v;
			}
		}

		// The first of the names that was sent, or null.
		public string Get(params string[] names)
		{
			foreach (string n in names)
			{
				string v;
				if (Form.TryGetValue(n, out v)) return v;
			}
			return null;
		}

		public string Str(string name)
		{
			return Get(name) ?? "";
		}

		public int Int(string name, int fallback = 0)
		{
			long v;
			return long.TryParse(Get(name), out v) ? (int)v : fallback;
		}

		public long Long(string name)
		{
			long v;
			return long.TryParse(Get(name), out v) ? v : 0;
		}

		// A field the game escaped itself (WWW.EscapeURL) before the form encoding.
		public string Unescaped(string name)
		{
			string v = Get(name);
			return v == null ? null : HttpUtility.UrlDecode(v, Encoding.UTF8);
		}
	}

	public class Reply
	{
		public int StatusCode = 200;
		public string ContentType = "text/plain; charset=utf-8";
		public byte[] Body = new byte[0];

		public static Reply Status(int code, string text)
		{
			return new Reply { StatusCode = code, Body = Encoding.UTF8.GetBytes(text ?? "") };
		}

		public static Reply Text(string text, string type = "text/plain; charset=utf-8")
		{
			return new Reply { ContentType = type, Body = Encoding.UTF8.GetBytes(text) };
		}

		public static Reply Bytes(byte[] bytes, string type)
		{
			return new Reply { ContentType = type, Body = bytes };
		}

		static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		public static Reply Json(JsonObject o)
		{
			return Text(o.ToJsonString(JsonOptions), "application/json; charset=utf-8");
		}

		// With the declaration: some callers read the root as the document's ChildNodes[1].
		public static Reply Xml(XElement root)
		{
			return Text("<?xml version=\"1.0\" encoding=\"utf-8\"?>" + root.ToString(SaveOptions.DisableFormatting), "text/xml; charset=utf-8");
		}
	}
}
