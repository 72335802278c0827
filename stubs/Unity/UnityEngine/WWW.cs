// Stand-in for UnityEngine.WWW (Unity engine): a real HTTP request with HttpClient (GET, or POST
// when given a form or post data; file:// URLs read the file). It runs in the background;
// isDone turns true when the answer has come, so a coroutine yielding it resumes then.
// error is null on success, else the status line or the failure message, as in Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient client = CreateClient();
		static int running;

		readonly string requestUrl;
		volatile bool done;
		byte[] body;
		string failure;
		Dictionary<string, string> answerHeaders = new Dictionary<string, string>();
		Texture2D image;
		readonly CancellationTokenSource cancel = new CancellationTokenSource();

		static HttpClient CreateClient()
		{
			HttpClient c = new HttpClient();
			c.Timeout = TimeSpan.FromSeconds(60);
			return c;
		}

		internal static int Running
		{
			get { return running; }
		}

		public WWW(string url)
		{
			requestUrl = url;
			Start(null, null);
		}

		public WWW(string url, WWWForm form)
		{
			requestUrl = url;
			Start(form.data, form.headers);
		}

		public WWW(string url, byte[] postData)
		{
			requestUrl = url;
			Start(postData, null);
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			requestUrl = url;
			Start(postData, headers);
		}

		void Start(byte[] postData, Dictionary<string, string> headers)
		{
			Interlocked.Increment(ref running);
			Task.Run(() => Run(postData, headers));
		}

		async Task Run(byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				if (requestUrl.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					body = File.ReadAllBytes(new Uri(requestUrl).LocalPath);
					return;
				}
				HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, requestUrl);
				string contentType = "application/x-www-form-urlencoded";
				if (headers != null)
				{
					foreach (KeyValuePair<string, string> h in headers)
					{
						if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
							contentType = h.Value;
						else
							request.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
				}
				if (postData != null)
				{
					request.Content = new ByteArrayContent(postData);
					request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
				}
				using (HttpResponseMessage response = await client.SendAsync(request, cancel.Token))
				{
					body = await response.Content.ReadAsByteArrayAsync();
					Dictionary<string, string> got = new Dictionary<string, string>();
					got["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
					foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers)
						got[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					foreach (KeyValuePair<string, IEnumerable<string>> h in response.Content.Headers)
						got[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					answerHeaders = got;
					if (!response.IsSuccessStatusCode)
						failure = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				failure = e is TaskCanceledException ? "Request timeout" : e.Message;
			}
			finally
			{
				if (body == null)
					body = new byte[0];
				done = true;
				Interlocked.Decrement(ref running);
			}
		}

		public string url
		{
			get { return requestUrl; }
		}

		public bool isDone
		{
			get { return done; }
		}

		/// <summary>
		/// Unity reports fractional download progress while a request runs; this stub gives only 0
		/// until the request finishes and 1 after, and uploadProgress below does the same.
		/// </summary>
		public float progress
		{
			get { return done ? 1f : 0f; }
		}

		public float uploadProgress
		{
			get { return done ? 1f : 0f; }
		}

		public string error
		{
			get { return done ? failure : null; }
		}

		public byte[] bytes
		{
			get { return done ? body : new byte[0]; }
		}

		/// <summary>
		/// Stays 0 until the request finishes, because bytes is empty before then, whereas Unity
		/// counts bytes as they arrive.
		/// </summary>
		public int bytesDownloaded
		{
			get { return bytes.Length; }
		}

		public string text
		{
			get
			{
				if (!done)
					return "";
				byte[] b = body;
				int start = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, start, b.Length - start);
			}
		}

		public Dictionary<string, string> responseHeaders
		{
			get { return done ? answerHeaders : new Dictionary<string, string>(); }
		}

		public Texture2D texture
		{
			get
			{
				if (image == null)
				{
					image = new Texture2D(8, 8);
					image.name = requestUrl;
					if (done)
						image.LoadImage(body);
				}
				return image;
			}
		}

		public void LoadImageIntoTexture(Texture2D tex)
		{
			tex.LoadImage(bytes);
		}

		public void Dispose()
		{
			if (!done)
				cancel.Cancel();
		}

		public static string EscapeURL(string s)
		{
			return EscapeURL(s, Encoding.UTF8);
		}

		public static string EscapeURL(string s, Encoding e)
		{
			if (s == null)
				return null;
			StringBuilder sb = new StringBuilder();
			foreach (byte b in e.GetBytes(s))
			{
				char c = (char)b;
				if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '*')
					sb.Append(c);
				else if (c == ' ')
					sb.Append('+');
				else
					sb.Append('%').Append(((int)b).ToString("x2"));
			}
			return sb.ToString();
		}

		public static string UnEscapeURL(string s)
		{
			return UnEscapeURL(s, Encoding.UTF8);
		}

		/// <summary>
		/// The Encoding argument is ignored here: Uri.UnescapeDataString always decodes percent
		/// escapes as UTF-8, whereas Unity decodes with the given encoding.
		/// </summary>
		public static string UnEscapeURL(string s, Encoding e)
		{
			if (s == null)
				return null;
			return Uri.UnescapeDataString(s.Replace('+', ' '));
		}
	}
}
