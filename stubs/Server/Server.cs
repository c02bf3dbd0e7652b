// Stand-in for the game's web server (not the real one). A plain HTTP server on 127.0.0.1, reached as
// an HTTP proxy (http_proxy=http://127.0.0.1:PORT), so requests come as "GET http://peldano.in/... HTTP/1.1".
// Answers from data files: GameDetailFetch.php?id=N (a line of Data/GameDetails.txt),
// GetDownloads.php?id=N and SetDownloads.php?id=N (the count, and the count raised by one, kept in a
// counts file, by default <temp>/trainsim-server/Downloads.txt, seeded from Data/Downloads.txt), and
// .../Bundles/<id>.prefab (the files in <root>/Bundles, each sent in 20 parts spread over --seconds, so
// that a download's progress shows over many frames; 0 = at once).
// Usage: Server [--port 8642] [--seconds 1] [--root DIR] [--counts FILE]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class Server
{
	public int Port { get; private set; }
	public double Seconds; // how long sending a bundle takes
	public bool Log; // each request on standard output
	readonly string root, counts;
	readonly object gate = new object();
	TcpListener listener;

	public Server(string root, string counts, double seconds)
	{
		this.root = root;
		this.counts = counts;
		Seconds = seconds;
	}

	public static void Main(string[] args)
	{
		var opt = new Dictionary<string, string>();
		for (int i = 0; i + 1 < args.Length; i += 2) opt[args[i].TrimStart('-')] = args[i + 1];
		string root = opt.ContainsKey("root") ? Path.GetFullPath(opt["root"]) : FindRoot();
		var server = new Server(root, opt.ContainsKey("counts") ? opt["counts"] : Path.Combine(Path.GetTempPath(), "trainsim-server", "Downloads.txt"),
			opt.ContainsKey("seconds") ? double.Parse(opt["seconds"], CultureInfo.InvariantCulture) : 1);
		server.Log = true;
		server.Start(opt.ContainsKey("port") ? int.Parse(opt["port"]) : 8642);
		Console.WriteLine("Server stand-in on 127.0.0.1:" + server.Port + " serving " + root);
		Thread.Sleep(Timeout.Infinite);
	}

	// The first folder up from here (then from the program's folder) that holds Bundles.
	public static string FindRoot()
	{
		foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
				if (Directory.Exists(Path.Combine(d.FullName, "Bundles"))) return d.FullName;
		return Directory.GetCurrentDirectory();
	}

	// Port 0 picks a free one.
	public void Start(int port)
	{
		listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Port = ((IPEndPoint)listener.LocalEndpoint).Port;
		TcpListener l = listener;
		// Threads of its own: a server in the game's process never waits for the thread pool the game's requests use.
		new Thread(() =>
		{
			while (true)
			{
				TcpClient c;
				try { c = l.AcceptTcpClient(); }
				catch (Exception) { return; }
				new Thread(() => Serve(c)) { IsBackground = true }.Start();
			}
		}) { IsBackground = true }.Start();
	}

	public void Stop() { listener.Stop(); }

	void Serve(TcpClient client)
	{
		using (client)
		using (NetworkStream stream = client.GetStream())
		{
			try
			{
				var reader = new StreamReader(stream, Encoding.ASCII);
				string[] request = (reader.ReadLine() ?? "").Split(' ');
				while (!string.IsNullOrEmpty(reader.ReadLine())) { }
				if (request.Length < 2) return;
				string target = request[1];
				int scheme = target.IndexOf("://");
				if (scheme >= 0) target = target.IndexOf('/', scheme + 3) < 0 ? "/" : target.Substring(target.IndexOf('/', scheme + 3));
				int q = target.IndexOf('?');
				string path = q < 0 ? target : target.Substring(0, q);
				string id = "";
				if (q >= 0)
					foreach (string kv in target.Substring(q + 1).Split('&'))
						if (kv.StartsWith("id=")) id = kv.Substring(3);
				if (Log) Console.WriteLine(request[0] + " " + target);
				byte[] body = Answer(path, id);
				Write(stream, body, path.EndsWith(".prefab") ? Seconds : 0);
			}
			catch (IOException) { }
		}
	}

	// Null: not found.
	byte[] Answer(string path, string id)
	{
		string name = path.Substring(path.LastIndexOf('/') + 1);
		if (path.Contains("/Bundles/"))
		{
			string file = Path.Combine(root, "Bundles", name);
			return name.EndsWith(".prefab") && File.Exists(file) ? File.ReadAllBytes(file) : null;
		}
		if (name == "GameDetailFetch.php")
		{
			foreach (string line in File.ReadAllLines(Path.Combine(DataDir, "GameDetails.txt")))
				if (line.StartsWith("ID:" + id + "|")) return Encoding.UTF8.GetBytes(line.Replace("\\n", "\n"));
			return null;
		}
		if (name == "GetDownloads.php" || name == "SetDownloads.php")
			lock (gate)
			{
				Dictionary<string, long> n = ReadCounts();
				long value;
				n.TryGetValue(id, out value);
				if (name == "SetDownloads.php")
				{
					n[id] = ++value;
					var sb = new StringBuilder();
					foreach (var kv in n) sb.Append(kv.Key).Append(' ').Append(kv.Value).Append('\n');
					Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(counts)));
					File.WriteAllText(counts, sb.ToString());
				}
				return Encoding.ASCII.GetBytes(value.ToString());
			}
		return null;
	}

	string DataDir { get { return Path.Combine(root, "stubs", "Server", "Data"); } }

	// "id count" a line; the seed file until a count was raised.
	public Dictionary<string, long> ReadCounts()
	{
		var n = new Dictionary<string, long>();
		string file = File.Exists(counts) ? counts : Path.Combine(DataDir, "Downloads.txt");
		foreach (string line in File.ReadAllLines(file))
		{
			string[] p = line.Split(' ');
			if (p.Length == 2) n[p[0]] = long.Parse(p[1]);
		}
		return n;
	}

	static void Write(Stream stream, byte[] body, double seconds)
	{
		string head = body == null ? "HTTP/1.1 404 Not Found\r\nContent-Length: 0\r\n"
			: "HTTP/1.1 200 OK\r\nContent-Type: application/octet-stream\r\nContent-Length: " + body.Length + "\r\n";
		byte[] h = Encoding.ASCII.GetBytes(head + "Connection: close\r\n\r\n");
		stream.Write(h, 0, h.Length);
		if (body == null) return;
		int chunk = seconds > 0 ? Math.Max(1, (body.Length + 19) / 20) : Math.Max(1, body.Length);
		for (int sent = 0; sent < body.Length; sent += chunk)
		{
			if (sent > 0) Thread.Sleep((int)(seconds * 50));
			stream.Write(body, sent, Math.Min(chunk, body.Length - sent));
			stream.Flush();
		}
	}
}
