// Stand-in for the Unity engine's WWW (UnityEngine): a real HTTP GET on a background thread; a coroutine can yield it.
// The studio's host www.game-studio.example is replaced by the STUDIO_HOST setting (host[:port]) when that is set.
// Game time is simulated, so a coroutine waiting on a request holds the frame loop until the request is done (at most
// 10 s of wall-clock time): in game time the answer comes by the next frame.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		const string StudioHost = "www.game-studio.example";
		static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(10) };

		readonly Task task;
		internal volatile bool done;
		string _error;
		byte[] _bytes = new byte[0];

		public string url { get; private set; }

		public WWW(string url)
		{
			this.url = Rewrite(url);
			task = Task.Run(Fetch);
		}

		internal void Wait() { task.Wait(TimeSpan.FromSeconds(10)); }

		async Task Fetch()
		{
			try
			{
				using (HttpResponseMessage response = await client.GetAsync(url))
				{
					_bytes = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode) _error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				_error = e.Message;
			}
			done = true;
		}

		public string error { get { return done ? _error : null; } }
		public string text { get { return done ? Encoding.UTF8.GetString(_bytes) : string.Empty; } }

		static string Rewrite(string url)
		{
			string host = Environment.GetEnvironmentVariable("STUDIO_HOST");
			UriBuilder b;
			try { b = new UriBuilder(url); }
			catch (UriFormatException) { return url; }
			if (string.IsNullOrEmpty(host) || !string.Equals(b.Host, StudioHost, StringComparison.OrdinalIgnoreCase)) return url;
			Uri to = new Uri("http://" + host);
			b.Host = to.Host;
			b.Port = to.IsDefaultPort ? -1 : to.Port;
			return b.Uri.ToString();
		}
	}
}
