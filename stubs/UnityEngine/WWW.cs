// Stand-in for the Unity engine (not the real engine): WWW, a real HTTP GET (HttpClient honours http_proxy).
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		internal static int inFlight; // requests not finished yet (the frame loop slows to real time meanwhile)

		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		readonly object gate = new object();
		volatile bool done;
		string m_Error;
		byte[] m_Bytes = new byte[0];
		long received, total = -1;
		AssetBundle bundle;

		public string url { get; private set; }

		// The request starts at once and runs in the background.
		public WWW(string url)
		{
			this.url = url;
			Interlocked.Increment(ref inFlight);
			Task.Run(() => Fetch());
		}

		async Task Fetch()
		{
			try
			{
				using (HttpResponseMessage response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, cancel.Token))
				{
					lock (gate) total = response.Content.Headers.ContentLength ?? -1;
					var data = new MemoryStream();
					using (Stream stream = await response.Content.ReadAsStreamAsync())
					{
						var buffer = new byte[16384];
						int n;
						while ((n = await stream.ReadAsync(buffer, 0, buffer.Length, cancel.Token)) > 0)
						{
							data.Write(buffer, 0, n);
							lock (gate) received += n;
						}
					}
					lock (gate)
					{
						m_Bytes = data.ToArray();
						if (!response.IsSuccessStatusCode) m_Error = "HTTP " + (int)response.StatusCode;
					}
				}
			}
			catch (Exception e)
			{
				while (e.InnerException != null && !(e is HttpRequestException)) e = e.InnerException;
				lock (gate) m_Error = e.Message;
			}
			finally
			{
				done = true;
				Interlocked.Decrement(ref inFlight);
			}
		}

		public bool isDone { get { return done; } }

		// Null on success; the failure's message, or "HTTP <code>" for an answer that is not 2xx.
		public string error { get { lock (gate) return done ? m_Error : null; } }

		public byte[] bytes { get { lock (gate) return done ? m_Bytes : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		// Bytes received / Content-Length (0 until done when the length is not known).
		public float progress
		{
			get
			{
				if (done) return 1f;
				lock (gate) return total > 0 ? Math.Min(1f, received / (float)total) : 0f;
			}
		}

		public AssetBundle assetBundle
		{
			get
			{
				if (bundle == null && done && error == null) bundle = AssetBundle.LoadFromMemory(bytes);
				return bundle;
			}
		}

		public void Dispose() { cancel.Cancel(); }

		// As Unity: UTF-8, a space becomes '+', reserved and non-ASCII bytes become %XX.
		public static string EscapeURL(string s)
		{
			if (s == null) return null;
			const string reserved = "@&;:<>=?\"'/\\!#%+$,{}|^[]`";
			var sb = new StringBuilder();
			foreach (byte b in Encoding.UTF8.GetBytes(s))
			{
				if (b == ' ') sb.Append('+');
				else if (b < 32 || b > 126 || reserved.IndexOf((char)b) >= 0) sb.Append('%').Append(b.ToString("X2"));
				else sb.Append((char)b);
			}
			return sb.ToString();
		}
	}
}
