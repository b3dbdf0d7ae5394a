// Stand-in for the Unity engine's WWW and WWWForm (UnityEngine): real HTTP through HttpClient, polled by the game's
// coroutines through isDone.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		StringBuilder m_data = new StringBuilder();
		public Dictionary<string, string> headers = new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
		public void AddField(string name, string value)
		{
			if (m_data.Length > 0) m_data.Append('&');
			m_data.Append(Uri.EscapeDataString(name)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
		}
		public void AddField(string name, int value) { AddField(name, value.ToString()); }
		public byte[] data { get { return Encoding.UTF8.GetBytes(m_data.ToString()); } }
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient s_client = new HttpClient(new HttpClientHandler { UseCookies = false });
		internal static int s_pending;
		CancellationTokenSource m_cancel = new CancellationTokenSource();
		volatile bool m_done;
		byte[] m_bytes = new byte[0];
		string m_error;
		Dictionary<string, string> m_headers = new Dictionary<string, string>();

		public WWW(string url) { Begin(new HttpRequestMessage(HttpMethod.Get, url)); }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			HttpRequestMessage req = new HttpRequestMessage(HttpMethod.Post, url);
			req.Content = new ByteArrayContent(postData);
			if (headers != null)
				foreach (KeyValuePair<string, string> h in headers)
					if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value)) req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
			Begin(req);
		}

		void Begin(HttpRequestMessage req)
		{
			Interlocked.Increment(ref s_pending);
			Task.Run(async () =>
			{
				try
				{
					HttpResponseMessage res = await s_client.SendAsync(req, m_cancel.Token);
					m_bytes = await res.Content.ReadAsByteArrayAsync();
					foreach (var h in res.Headers) m_headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					foreach (var h in res.Content.Headers) m_headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					// The status line is rebuilt here and always says HTTP/1.1, whatever protocol
					// version the answer actually used.
					m_headers["STATUS"] = "HTTP/1.1 " + (int)res.StatusCode + " " + res.ReasonPhrase;
					if (!res.IsSuccessStatusCode) m_error = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
				catch (Exception e) { m_error = e.Message; }
				finally { Interlocked.Decrement(ref s_pending); m_done = true; }
			});
		}

		public bool isDone { get { return m_done; } }
		public string error { get { return m_done ? m_error : null; } }
		public byte[] bytes { get { return m_bytes; } }
		public string text { get { return m_done ? Encoding.UTF8.GetString(m_bytes) : ""; } }
		public Dictionary<string, string> responseHeaders { get { return m_done ? m_headers : new Dictionary<string, string>(); } }
		public void Dispose() { if (!m_done) m_cancel.Cancel(); }
	}
}
