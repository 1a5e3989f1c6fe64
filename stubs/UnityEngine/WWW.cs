// Stand-in for the Unity engine (UnityEngine.WWW, WWWForm): real HTTP through HttpClient, file reads for file:// URLs; done in the player loop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient sClient = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		readonly Task<Result> mTask;
		Result mResult;

		class Result
		{
			public byte[] bytes;
			public string error;
			public Dictionary<string, string> headers = new Dictionary<string, string>();
		}

		public WWW(string url) : this(url, (byte[])null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			mTask = Task.Run(() => Fetch(url, postData, headers));
		}

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? ""); }

		static async Task<Result> Fetch(string url, byte[] postData, Dictionary<string, string> headers)
		{
			Result r = new Result();
			try
			{
				if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) || !url.Contains("://"))
				{
					string path = url.Contains("://") ? url.Substring(7) : url;
					if (path.StartsWith("/") && path.Length > 2 && path[2] == ':') path = path.Substring(1);
					path = Uri.UnescapeDataString(path);
					if (File.Exists(path)) r.bytes = File.ReadAllBytes(path);
					else r.error = "Couldn't open file " + path;
					return r;
				}
				if (!url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
				{
					r.error = "Unsupported URL";
					return r;
				}
				using (HttpRequestMessage req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url))
				{
					string contentType = null;
					if (headers != null)
					{
						foreach (KeyValuePair<string, string> h in headers)
						{
							if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
							else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
					}
					if (postData != null)
					{
						req.Content = new ByteArrayContent(postData);
						req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType ?? "application/x-www-form-urlencoded");
					}
					using (HttpResponseMessage resp = await sClient.SendAsync(req).ConfigureAwait(false))
					{
						r.bytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
						foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Headers) r.headers[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
						foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Content.Headers) r.headers[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
						r.headers["STATUS"] = "HTTP/1.1 " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
						if (!resp.IsSuccessStatusCode) r.error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				r.error = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
			return r;
		}

		Result Done
		{
			get
			{
				if (mResult == null && mTask.IsCompleted) mResult = mTask.Result;
				return mResult;
			}
		}

		public string url { get; private set; }
		public bool isDone { get { return Done != null; } }
		/// <summary>
		/// Progress jumps from 0 to 1 when the fetch completes in this stub, whereas Unity's WWW
		/// reports fractional download progress in between.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get { return Done?.error; } }
		public byte[] bytes { get { return Done?.bytes ?? new byte[0]; } }
		public string text { get { byte[] b = bytes; return b.Length == 0 ? "" : Encoding.UTF8.GetString(b); } }
		public AssetBundle assetBundle { get { return isDone && error == null ? AssetBundle.LoadFromMemory(bytes) : null; } }
		public void Dispose() { }
	}

	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, byte[]>> mFields = new List<KeyValuePair<string, byte[]>>();
		readonly Dictionary<string, string> mHeaders = new Dictionary<string, string>();

		public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }
		public void AddField(string fieldName, string value, Encoding e) { mFields.Add(new KeyValuePair<string, byte[]>(fieldName, e.GetBytes(value ?? ""))); }
		public void AddBinaryData(string fieldName, byte[] contents) { mFields.Add(new KeyValuePair<string, byte[]>(fieldName, contents)); }
		/// <summary>
		/// The file name and MIME type are dropped here, and the bytes join the URL-encoded body as
		/// UTF-8 text, whereas Unity's WWWForm switches to multipart/form-data once binary data is
		/// added.
		/// </summary>
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) { AddBinaryData(fieldName, contents); }

		public Dictionary<string, string> headers
		{
			get
			{
				Dictionary<string, string> h = new Dictionary<string, string>(mHeaders);
				if (!h.ContainsKey("Content-Type")) h["Content-Type"] = "application/x-www-form-urlencoded";
				return h;
			}
		}

		public byte[] data
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				foreach (KeyValuePair<string, byte[]> f in mFields)
				{
					if (sb.Length > 0) sb.Append('&');
					sb.Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(Encoding.UTF8.GetString(f.Value)));
				}
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}
	}

	public struct Hash128
	{
		public uint u0, u1, u2, u3;
		public static Hash128 Parse(string hashString)
		{
			Hash128 h = new Hash128();
			if (string.IsNullOrEmpty(hashString)) return h;
			string s = hashString.PadRight(32, '0');
			h.u0 = Convert.ToUInt32(s.Substring(0, 8), 16);
			h.u1 = Convert.ToUInt32(s.Substring(8, 8), 16);
			h.u2 = Convert.ToUInt32(s.Substring(16, 8), 16);
			h.u3 = Convert.ToUInt32(s.Substring(24, 8), 16);
			return h;
		}
		public override string ToString() { return u0.ToString("x8") + u1.ToString("x8") + u2.ToString("x8") + u3.ToString("x8"); }
	}
}
