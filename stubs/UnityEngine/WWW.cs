// Part of the engine stand-in (UnityEngine): WWW and WWWForm over real HTTP (HttpClient). A request completes before the
// constructor returns, so a coroutine that yields it resumes on the next frame and runs repeat exactly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		internal readonly List<Tuple<string, byte[], string, string>> files = new List<Tuple<string, byte[], string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, fieldName + ".dat", "application/octet-stream"); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			files.Add(Tuple.Create(fieldName, contents ?? new byte[0], fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
		}

		internal HttpContent Content()
		{
			if (files.Count == 0) return new FormUrlEncodedContent(fields);
			var multi = new MultipartFormDataContent();
			foreach (var f in fields) multi.Add(new StringContent(f.Value), f.Key);
			foreach (var f in files)
			{
				var part = new ByteArrayContent(f.Item2);
				part.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(f.Item4);
				multi.Add(part, f.Item1, f.Item3);
			}
			return multi;
		}
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
		byte[] body = new byte[0];

		public string url { get; private set; }
		public string error { get; private set; }
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();
		public byte[] bytes { get { return body; } }
		public string text { get { return Encoding.UTF8.GetString(body); } }

		public WWW(string url) { Send(url, HttpMethod.Get, null, null); }
		public WWW(string url, WWWForm form) { Send(url, HttpMethod.Post, form.Content(), null); }
		public WWW(string url, byte[] postData) { Send(url, postData == null ? HttpMethod.Get : HttpMethod.Post, postData == null ? null : new ByteArrayContent(postData), null); }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers) { Send(url, postData == null ? HttpMethod.Get : HttpMethod.Post, postData == null ? null : new ByteArrayContent(postData), headers); }

		void Send(string address, HttpMethod method, HttpContent content, Dictionary<string, string> headers)
		{
			url = address;
			try
			{
				var request = new HttpRequestMessage(method, address) { Content = content };
				if (headers != null)
					foreach (var h in headers)
						if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value)) content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
				using (HttpResponseMessage response = client.SendAsync(request).GetAwaiter().GetResult())
				{
					body = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
					foreach (var h in response.Headers.Concat(response.Content.Headers)) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
					if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				error = e.GetBaseException().Message;
			}
		}

		/// <summary>
		/// Both flags are ignored and the downloaded bytes are never read. The clip is 44100
		/// samples on one channel at 44100 Hz, so one second long, and is named after the URL's
		/// file name; Unity decodes the download instead.
		/// </summary>
		public AudioClip GetAudioClip(bool threeD, bool stream) { return AudioClip.Create(Path.GetFileNameWithoutExtension(url ?? "clip"), 44100, 1, 44100, false); }
		public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType) { return GetAudioClip(threeD, stream); }
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? "").Replace("%20", "+"); }
		/// <summary>
		/// Does nothing here, while Unity's Dispose releases the underlying request.
		/// </summary>
		public void Dispose() { }
	}
}
