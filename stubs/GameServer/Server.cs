// Stand-in for the game's server: the login server, the game server and the HTTP endpoints the game calls
// (game options, cloud-save upload, support-form download), on loopback only, answering from the Store.
// usage: GameServer [LOGIN_PORT [HTTP_PORT]]   (defaults: the game's own settings)
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
	public class Server
	{
		public const int SERVER_ID = 1;
		public const string BUCKET = "saves";
		public readonly Store Store = new Store();
		public readonly string Host = IPAddress.Loopback.ToString();
		public int LoginPort, GamePort, HttpPort, MinVersion;
		readonly HttpListener http_ = new HttpListener();

		public static void Main(string[] args)
		{
			Server server = new Server();
			server.Start(args.Length > 0 ? int.Parse(args[0]) : ThirdPartyPlatform.Port, args.Length > 1 ? int.Parse(args[1]) : new Uri(GameDefines.URL_GetGameOptions).Port);
			Console.WriteLine("[server] login " + server.LoginPort + ", game " + server.GamePort + ", http " + server.HttpPort + " on " + server.Host);
			Thread.Sleep(Timeout.Infinite);
		}

		// port 0 takes a free one
		public void Start(int loginPort, int httpPort)
		{
			LoginPort = Listen(loginPort);
			GamePort = Listen(0);
			if (httpPort == 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				httpPort = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			HttpPort = httpPort;
			http_.Prefixes.Add("http://" + Host + ":" + httpPort + "/");
			http_.Start();
			new Thread(() => { while (true) Answer(http_.GetContext()); }) { IsBackground = true }.Start();
		}

		void Answer(HttpListenerContext context)
		{
			try
			{
				Answer(context, context.Request.QueryString);
			}
			catch (Exception e)
			{
				Console.WriteLine("[server] " + e.Message);
				context.Response.StatusCode = 500;
			}
			context.Response.Close();
		}

		int Listen(int port)
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			new Thread(() => { while (true) { Socket s = listener.AcceptSocket(); new Thread(new Session(this, s).Run) { IsBackground = true }.Start(); } }) { IsBackground = true }.Start();
			return ((IPEndPoint)listener.LocalEndpoint).Port;
		}

		void Answer(HttpListenerContext context, System.Collections.Specialized.NameValueCollection q)
		{
			string path = context.Request.Url.AbsolutePath;
			Console.WriteLine("[server] http " + context.Request.HttpMethod + " " + context.Request.RawUrl);
			byte[] answer;
			// the options' name labels the site key: the game shows that key only under a site name it knows (ｻｲﾄ, site, web)
			lock (Store)
				answer = path.EndsWith("/options") ? Text("{\"name\":\"ｻｲﾄ\",\"gid\":\"" + q["gid"] + "\",\"chid\":\"" + q["chid"] + "\",\"success\":\"1\",\"weburl\":\"http://" + Host + ":" + HttpPort
						+ "/\",\"php_s_addr\":\"\",\"java_s_addr\":\"" + Host + ":" + LoginPort + "\",\"gdchannel\":\"\"}")
					: path.EndsWith("/upload.php") ? Upload(q["file"], StrParser.ParseDecInt(q["index"], 0), context.Request)
					: path.EndsWith("/sp.php") ? Support(q)
					: null;
			context.Response.StatusCode = answer == null ? 404 : 200;
			if (answer != null)
				context.Response.OutputStream.Write(answer);
		}

		static byte[] Text(string text) => Encoding.UTF8.GetBytes(text);

		// a part of a save; the parts of one file are kept by index
		byte[] Upload(string file, int index, HttpListenerRequest request)
		{
			System.IO.MemoryStream ms = new System.IO.MemoryStream();
			request.InputStream.CopyTo(ms);
			if (!Store.Files.ContainsKey(file))
				Store.Files[file] = new System.Collections.Generic.SortedDictionary<int, byte[]>();
			Store.Files[file][index] = ms.ToArray();
			return Text("OK\n");
		}

		// the support form's download of a stored save by its code (load=CODE.bin): size, then parts; delete when done
		byte[] Support(System.Collections.Specialized.NameValueCollection q)
		{
			string load = (q["load"] ?? q["delete"] ?? "").Replace(".bin", "");
			byte[] data = Store.FileData(load);
			if (data == null)
				return Text("NG\n-200\nno data");
			if (q["delete"] != null)
			{
				Store.Files.Remove(load);
				return Text("OK\n");
			}
			if (q["size"] != null)
				return Text(data.Length.ToString());
			int pos = StrParser.ParseDecInt(q["pos"], 0), len = StrParser.ParseDecInt(q["len"], 0);
			return data.AsSpan(pos, Math.Min(len, data.Length - pos)).ToArray();
		}
	}
}
