/*
 * Builds request URLs from baseUrl, which selectServer sets from a name registered by
 * setServerAddress, adds an auth query, and runs each request as a coroutine on monoBehaviour. The
 * coroutine posts through WWW, or takes a local answer while the tutorial runs. It then parses the
 * JSON and calls ok when the answer's "ok" is true; otherwise it calls the error callback, or
 * shows an ErrorMgr dialog when there is none. Callbacks may be delegates or Boo ICallables and
 * are called through invoke with as many arguments as each takes. The delegate wrappers at the end
 * park their delegates with setNextCallbacks for a request started during the current frame.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Boo.Lang;

namespace KBN
{
	// The client's line to the game server: form posts over WWW to <server>/ajax/<name>.php, JSON
	// answers read into HashObject trees. The server list is a setting: the host fills it
	// (setServerAddress) before the loading scene picks a server; the client holds no address.
	// The global UnityNet (src/Assets/Scripts/UnityNet/UnityNet.cs) adds one method per request.
	[Serializable]
	public class UnityNet
	{
		public delegate void UnityCallBack(HashObject result);
		public delegate void DFunc(HashObject result);
		public delegate void ResHandler(HashObject result);
		/// <summary>
		/// Signature of onHookResult, which request calls with the full URL and the parsed answer
		/// of each JSON answer, refusals included, before ok or error dispatch.
		/// </summary>
		public delegate void HookResult(string url, HashObject result);

		/// <summary>
		/// Code passed as the second error argument for transport failures and for answers that do
		/// not parse; localError turns it into the network error text instead of looking up
		/// Error.err_&lt;code&gt;.
		/// </summary>
		public const string NET_ERROR = "NET_ERROR";
		/// <summary>
		/// Only the initial value of selectedServer; baseUrl stays empty until selectServer runs,
		/// and selectServer throws unless setServerAddress registered the name first.
		/// </summary>
		public const string URL_US_OFFICIAL = "release";

		/// <summary>
		/// Platform ids; platformId defaults to the second one and goes into the fallback auth
		/// query as platformid.
		/// </summary>
		public const int IPHONE_PLATFORM_ID = 1;
		public const int GOOGLEPLAY_PLATFORM_ID = 2;
		public const int AMAZON_PLATFORM_ID = 3;

		protected const string STATIC_KEY = "KBN_STATIC_KEY";

		// server name -> Hashtable { "subDomain", "mainDomain" }; the world id goes between them
		protected static Hashtable debugServers = new Hashtable();
		/// <summary>
		/// The name last passed to selectServer; it is set only after the name was found in
		/// debugServers.
		/// </summary>
		protected static string selectedServer = URL_US_OFFICIAL;
		/// <summary>
		/// Prefix of every shortRequest, shortDownload and RequestForGPB URL, ending in "ajax/";
		/// fteAnswer tests URLs against it, and reportErrorToServer and SendBI send nothing while
		/// it is empty.
		/// </summary>
		protected static string baseUrl = string.Empty;
		/// <summary>
		/// Used only when PlayerPrefs holds no AUTH_VAR; if it is left empty, the fallback query
		/// starts "mobileid=&amp;platformid=2".
		/// </summary>
		protected static string mobileId = string.Empty;
		protected static int platformId = GOOGLEPLAY_PLATFORM_ID;
		/// <summary>
		/// Host of all request coroutines: start throws when it is null, and free stops every
		/// coroutine on it.
		/// </summary>
		protected static MonoBehaviour monoBehaviour;
		protected static string constMdValue = string.Empty;
		/// <summary>
		/// Cleared by free, so a hook must be set again afterwards.
		/// </summary>
		protected static HookResult onHookResult;

		/// <summary>
		/// Appended as gameNumber to each request's query; it is 0 until initGameNumber runs.
		/// </summary>
		private static long gameNumber;
		private static bool inLoadingScene;
		/// <summary>
		/// When false, reportErrorToServer drops reports flagged isNormal; the three- and
		/// four-argument overloads flag theirs as normal, so they are dropped too.
		/// </summary>
		private static bool reportNormalError = true;
		/// <summary>
		/// Transport failures since the last request that got an answer; each success sets it back
		/// to 0, so one success after many failures makes GetNetState report the device state
		/// again.
		/// </summary>
		private static int failedRequests;

		/// <summary>
		/// Callbacks parked by setNextCallbacks for a request started in the same frame; nextFrame
		/// holds that frame, or -1 when nothing is parked.
		/// </summary>
		private static object nextOk;
		private static object nextError;
		private static int nextFrame = -1;

		// ---- server list (a setting filled by the host) ----

		// url: "http://host:port/". Requests go to <url>world/ajax/<name>.php before the world is
		// known and to <url>world<id>/ajax/<name>.php after.
		public static void setServerAddress(string name, string url)
		{
			if (!url.EndsWith("/"))
			{
				url = url + "/";
			}
			Hashtable server = new Hashtable();
			server["subDomain"] = url + "world";
			server["mainDomain"] = "/";
			// A second call with the same name replaces the entry; baseUrl keeps the old address
			// until selectServer runs again.
			debugServers[name] = server;
		}

		// the servers that the loading screen offers (name -> its address parts)
		public static Hashtable getServers()
		{
			// Returns the table itself, not a copy: entries a caller adds or removes change the
			// list that selectServer checks.
			return debugServers;
		}

		public static void selectServer(string name)
		{
			if (!debugServers.ContainsKey(name))
			{
				// Throwing here means a missing setServerAddress surfaces at selection, not as
				// malformed URLs on later requests.
				throw new InvalidOperationException("UnityNet: no address for server '" + name + "' (the host sets it with setServerAddress)");
			}
			selectedServer = name;
			Hashtable server = debugServers[name] as Hashtable;
			baseUrl = (server["subDomain"] as string) + (server["mainDomain"] as string) + "ajax/";
		}

		public static string getBaseURL()
		{
			return baseUrl;
		}

		public static void initGameNumber(long number)
		{
			gameNumber = number;
		}

		public static void setInLoadingScene(bool b)
		{
			inLoadingScene = b;
		}

		public static void setReportNormalErrorToServer(bool b)
		{
			reportNormalError = b;
		}

		// The device's network as the callers test it (MyItems sends a crate's use only when > 0):
		// <0 the last request failed, 0 no network, >0 the network is reachable.
		public static int GetNetState()
		{
			// A failure since the last answered request takes precedence over the device state;
			// otherwise the Unity reachability enum is returned as its number: 0 not reachable, 1
			// carrier data, 2 local network.
			if (failedRequests > 0)
			{
				return -1;
			}
			return (int)Application.internetReachability;
		}

		public static void free()
		{
			if (monoBehaviour != null)
			{
				// Stops every coroutine on the host, including ones that are not requests;
				// requests in flight then never call ok or error.
				monoBehaviour.StopAllCoroutines();
			}
			// baseUrl, the server list and gameNumber are kept; only the failure count and the
			// hook are reset, and parked callbacks are disabled by setting nextFrame to -1.
			failedRequests = 0;
			nextFrame = -1;
			onHookResult = null;
		}

		// ---- requests ----

		// Callbacks for the request that a delegate overload below has the global UnityNet send (it
		// builds the form and takes ICallables): the request takes them when it got none.
		protected static void setNextCallbacks(object okFunc, object errorFunc)
		{
			nextOk = okFunc;
			nextError = errorFunc;
			// Stamps the frame so that takeNextCallbacks accepts these only while Time.frameCount
			// is unchanged, that is, for a request started within the same call.
			nextFrame = Time.frameCount;
		}

		protected static void clearNextCallbacks()
		{
			nextFrame = -1;
			nextOk = null;
			nextError = null;
		}

		private static void takeNextCallbacks(ref object okFunc, ref object errorFunc)
		{
			// Callbacks parked in an earlier frame are ignored and left for clearNextCallbacks or
			// the next setNextCallbacks to overwrite.
			if (nextFrame != Time.frameCount)
			{
				return;
			}
			// Only missing callbacks are filled: a request given its own ok keeps it and can still
			// take the parked error callback.
			if (okFunc == null)
			{
				okFunc = nextOk;
			}
			if (errorFunc == null)
			{
				errorFunc = nextError;
			}
			// The parked callbacks are taken once; a second request in the same frame gets none.
			nextFrame = -1;
			nextOk = null;
			nextError = null;
		}

		private static string authQuery()
		{
			StringBuilder sb = new StringBuilder();
			// A saved AUTH_VAR replaces the whole mobileid/platformid part, not just one of its
			// fields.
			sb.Append(PlayerPrefs.GetString("AUTH_VAR", "mobileid=" + mobileId + "&platformid=" + platformId));
			Datas datas = Datas.singleton;
			// Before Datas exists, tvuid and worldid are left out of the query.
			if (datas != null)
			{
				sb.Append("&tvuid=").Append(datas.tvuid());
				sb.Append("&worldid=").Append(datas.worldid());
			}
			sb.Append("&gameNumber=").Append(gameNumber);
			return sb.ToString();
		}

		private static string withAuth(string url)
		{
			// Joins with & when the URL already has a query: "a.php" becomes "a.php?mobileid=...",
			// and "a.php?x=1" becomes "a.php?x=1&mobileid=...".
			return url + (url.IndexOf('?') >= 0 ? "&" : "?") + authQuery();
		}

		// The request methods take the callbacks as delegates or as Boo ICallables (the global UnityNet
		// passes the ICallables its callers gave).
		public static void baseRequest(string url, WWWForm form, object okFunc, object errorFunc)
		{
			object ok = okFunc;
			object error = errorFunc;
			// Parked callbacks are taken before the coroutine starts, while still in the caller's
			// frame.
			takeNextCallbacks(ref ok, ref error);
			// url is used as given, not prefixed with baseUrl; withAuth still appends the auth
			// query.
			start(request(withAuth(url), form, ok, error, false));
		}

		public static void shortRequest(string name, WWWForm form, object okFunc, object errorFunc)
		{
			// With noConnectMenu false, a transport failure with no error callback shows the
			// network error dialog.
			shortRequest(name, form, okFunc, errorFunc, false);
		}

		public static void shortRequest(string name, WWWForm form, object okFunc, object errorFunc, bool noConnectMenu)
		{
			object ok = okFunc;
			object error = errorFunc;
			takeNextCallbacks(ref ok, ref error);
			start(request(withAuth(baseUrl + name), form, ok, error, false, noConnectMenu));
		}

		public static void shortDownload(string name, WWWForm form, object okFunc, object errorFunc)
		{
			object ok = okFunc;
			object error = errorFunc;
			takeNextCallbacks(ref ok, ref error);
			// With download true the answer is not parsed; ok gets (bytes, text) through invoke,
			// trimmed to the parameters ok takes.
			start(request(withAuth(baseUrl + name), form, ok, error, true));
		}

		// A request to a full URL; the answer is JSON.
		public static void baseRequest(string url, WWWForm form, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			// A delegate argument whose static type is MulticastDelegate binds to these overloads,
			// which behave like the object ones.
			object ok = okFunc;
			object error = errorFunc;
			takeNextCallbacks(ref ok, ref error);
			start(request(withAuth(url), form, ok, error, false));
		}

		// A request to <world>/ajax/<name>; the answer is JSON.
		public static void shortRequest(string name, WWWForm form, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			object ok = okFunc;
			object error = errorFunc;
			takeNextCallbacks(ref ok, ref error);
			start(request(withAuth(baseUrl + name), form, ok, error, false));
		}

		// A request to <world>/ajax/<name> whose answer is a file: ok(bytes, text).
		public static void shortDownload(string name, WWWForm form, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			object ok = okFunc;
			object error = errorFunc;
			takeNextCallbacks(ref ok, ref error);
			start(request(withAuth(baseUrl + name), form, ok, error, true));
		}

		// noConnectMenu: a network failure goes to errorFunc only (no network error dialog).
		public static void shortRequest(string name, WWWForm form, MulticastDelegate okFunc, MulticastDelegate errorFunc, bool noConnectMenu)
		{
			object ok = okFunc;
			object error = errorFunc;
			takeNextCallbacks(ref ok, ref error);
			start(request(withAuth(baseUrl + name), form, ok, error, false, noConnectMenu));
		}

		public static void DoRequest(string name, WWWForm form, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			// Same as the four-argument shortRequest under another name.
			shortRequest(name, form, okFunc, errorFunc);
		}

		// A request whose form fields are the entries of a table.
		public static void reqWWW(string name, IDictionary fields, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			WWWForm form = new WWWForm();
			if (fields != null)
			{
				// Each entry becomes one field, its key through ToString and its value through
				// _Global.GetString; a null table sends a form with no fields.
				foreach (DictionaryEntry entry in fields)
				{
					form.AddField(entry.Key.ToString(), _Global.GetString(entry.Value));
				}
			}
			shortRequest(name, form, okFunc, errorFunc);
		}

		public static void reqWWW(string name, IDictionary fields, MulticastDelegate okFunc)
		{
			// With no error callback, a server refusal shows ErrorMgr's dialog unless an error
			// callback was parked for this frame.
			reqWWW(name, fields, okFunc, null);
		}

		// A request whose body is a protobuf message (field "pbdata", base64) and whose answer is
		// protobuf bytes: ok(bytes).
		public static void RequestForGPB(string name, object message, MulticastDelegate okFunc, MulticastDelegate errorFunc, bool block)
		{
			WWWForm form = new WWWForm();
			using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
			{
				// Serializes by the runtime type of message with protobuf-net, then base64-encodes
				// the bytes so they fit a text field.
				ProtoBuf.Serializer.NonGeneric.Serialize(stream, message);
				form.AddField("pbdata", Convert.ToBase64String(stream.ToArray()));
			}
			// Sent with download true, so ok gets the raw answer bytes, plus the text if it takes
			// two parameters; parked callbacks are not taken here.
			start(request(withAuth(baseUrl + name), form, okFunc, errorFunc, true));
		}

		public static void RequestForGPB(string name, object message, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			// block defaults to true.
			RequestForGPB(name, message, okFunc, errorFunc, true);
		}

		private static void start(IEnumerator routine)
		{
			if (monoBehaviour == null)
			{
				// Throws on the first request instead of queuing it, so the host must be set
				// before any request.
				throw new InvalidOperationException("UnityNet: init() was not called");
			}
			monoBehaviour.StartCoroutine(routine);
		}

		// While the tutorial runs, its local server answers the requests of the game's world that it
		// knows (FTELocalServer.doRequest, from the step's seed); the others go to the server.
		private static HashObject fteAnswer(string url, WWWForm form)
		{
			// Local answers are used only while the tutorial runs, its local server exists and the
			// URL is under baseUrl; baseRequest URLs outside baseUrl go to the network.
			if (!FTEMgr.isFTERuning() || FTELocalServer._instance == null || !url.StartsWith(baseUrl))
			{
				return null;
			}
			// Strips the auth query, so "<baseUrl>x.php?mobileid=..." reaches doRequest as
			// "<baseUrl>x.php".
			int query = url.IndexOf('?');
			// An answer that is not a HashObject counts as none, and the request goes to the
			// network.
			return FTELocalServer._instance.doRequest(query < 0 ? url : url.Substring(0, query), form) as HashObject;
		}

		private static IEnumerator request(string url, WWWForm form, object okFunc, object errorFunc, bool download)
		{
			// noConnectMenu defaults to false.
			return request(url, form, okFunc, errorFunc, download, false);
		}

		private static IEnumerator request(string url, WWWForm form, object okFunc, object errorFunc, bool download, bool noConnectMenu)
		{
			HashObject local = fteAnswer(url, form);
			WWW www = null;
			if (local == null)
			{
				// Unity's WWW sends a GET without a form and a POST with one.
				www = form == null ? new WWW(url) : new WWW(url, form);
				// Suspends the coroutine until the transfer finishes or fails.
				yield return www;
			}
			else
			{
				// A local answer also waits one frame, so ok and error run after the caller has
				// returned, as they would for a network answer.
				yield return null;
			}
			if (www != null && !string.IsNullOrEmpty(www.error))
			{
				failedRequests++;
				_Global.LogWarning("UnityNet " + url + " : " + www.error);
				// The dialog appears only for callers without an error callback; noConnectMenu or
				// a missing ErrorMgr suppresses it.
				if (errorFunc == null && !noConnectMenu && ErrorMgr.instance() != null)
				{
					ErrorMgr.instance().PushError(string.Empty, Datas.getArString("Error.Network_error"));
				}
				// errorFunc gets (error text, NET_ERROR, null); invoke ignores a null errorFunc,
				// so after the dialog nothing else runs.
				invoke(errorFunc, new object[] { www.error, NET_ERROR, null });
				yield break;
			}
			// Any answered transfer resets the count, even one whose answer turns out to be a
			// refusal.
			failedRequests = 0;
			if (download)
			{
				invoke(okFunc, new object[] { www.bytes, www.text });
				yield break;
			}
			// A local answer is used as is; only a network answer goes through JSONParse.
			HashObject result = local;
			try
			{
				result = result ?? new JSONParse().Parse(www.text);
			}
			catch (FormatException e)
			{
				// Only FormatException is caught; result then stays null and the branch below
				// reports it.
				_Global.LogWarning("UnityNet " + url + " : bad answer " + e.Message);
			}
			// Unlike a transport failure, an unparsable answer shows no dialog: with a null
			// errorFunc nothing happens.
			if (result == null)
			{
				invoke(errorFunc, new object[] { "bad answer", NET_ERROR, null });
				yield break;
			}
			// The hook sees each parsed answer, refusals included, before the callbacks run.
			if (onHookResult != null)
			{
				onHookResult(url, result);
			}
			// Success needs an "ok" entry that _Global.GetBoolean reads as true; a missing "ok"
			// counts as a refusal.
			if (result["ok"] != null && _Global.GetBoolean(result["ok"]))
			{
				invoke(okFunc, new object[] { result });
				yield break;
			}
			string msg = _Global.GetString(result["msg"]);
			string code = _Global.GetString(result["error_code"]);
			// feedback stays null when the answer has none, and is passed on as null.
			string feedback = result["feedback"] == null ? null : _Global.GetString(result["feedback"]);
			// With no error callback, the refusal is logged and shown through ErrorMgr with
			// localError's text; ok is not called.
			if (errorFunc == null)
			{
				// no caller handles it: the player sees the server's refusal
				_Global.LogWarning("UnityNet " + url + " : error " + code + " " + msg);
				if (ErrorMgr.instance() != null)
				{
					ErrorMgr.instance().PushError(string.Empty, localError(code, msg, feedback));
				}
				yield break;
			}
			// errorFunc gets (msg, code, feedback); a two-parameter delegate gets only msg and
			// code.
			invoke(errorFunc, new object[] { msg, code, feedback });
		}

		// Calls a callback (a delegate or a Boo ICallable) with as many of the arguments as it takes.
		public static object invoke(object callback, object[] args)
		{
			if (callback == null)
			{
				return null;
			}
			// Delegates are called by reflection, so a delegate with any parameter list can be
			// stored as object or MulticastDelegate and still be called.
			Delegate d = callback as Delegate;
			if (d != null)
			{
				// The parameter count comes from the delegate type's Invoke method; extra args are
				// dropped and missing ones stay null. With args {msg, code, feedback}, a
				// one-parameter delegate gets msg, and a four-parameter one gets msg, code,
				// feedback, null.
				int n = d.GetType().GetMethod("Invoke").GetParameters().Length;
				object[] used = new object[n];
				for (int i = 0; i < n && i < args.Length; i++)
				{
					used[i] = args[i];
				}
				return d.DynamicInvoke(used);
			}
			ICallable c = callback as ICallable;
			if (c != null)
			{
				// An ICallable gets the whole array, whatever parameters it declares.
				return c.Call(args);
			}
			// Any other callback type is skipped and yields null.
			return null;
		}

		// ---- errors ----

		// The text shown for a server error: the localized "Error.err_<code>" when there is one.
		public static string localError(string errorCode, string msg, string feedback)
		{
			// NET_ERROR takes precedence over any localized text and over msg.
			if (errorCode == NET_ERROR)
			{
				return Datas.getArString("Error.Network_error");
			}
			// Error code "104" looks up "Error.err_104"; when that key exists, its text is used
			// even if the server sent msg.
			string key = "Error.err_" + errorCode;
			if (Datas.IsExistString(key))
			{
				return Datas.getArString(key);
			}
			if (!string.IsNullOrEmpty(msg))
			{
				return msg;
			}
			// With no key and no msg, the result is the unknown-error text, plus " (104)" for code
			// "104" or nothing for an empty code.
			return Datas.getArString("Error.Unknown_error") + (string.IsNullOrEmpty(errorCode) ? string.Empty : " (" + errorCode + ")");
		}

		public static string localError(string errorCode, string msg)
		{
			return localError(errorCode, msg, null);
		}

		public static void reportErrorToServer(string place, string errorCode, string msg, string detail, bool isNormal)
		{
			// Only the filter on normal reports runs before logging; every other report is logged
			// even when it cannot be sent.
			if (isNormal && !reportNormalError)
			{
				return;
			}
			_Global.LogWarning("[reportError] " + place + " " + errorCode + " " + msg + " " + detail);
			// Before the host is set or a server is selected, the report is only logged.
			if (monoBehaviour == null || string.IsNullOrEmpty(baseUrl))
			{
				return;
			}
			WWWForm form = new WWWForm();
			// Null parts are sent as empty fields.
			form.AddField("place", place == null ? string.Empty : place);
			form.AddField("errorCode", errorCode == null ? string.Empty : errorCode);
			form.AddField("msg", msg == null ? string.Empty : msg);
			form.AddField("detail", detail == null ? string.Empty : detail);
			// Sent with no callbacks, so a failure or refusal of the report goes to ErrorMgr like
			// any request without an error callback.
			shortRequest("clientError.php", form, null, null);
		}

		public static void reportErrorToServer(string place, string errorCode, string msg, string detail)
		{
			// isNormal is true, so setting reportNormalError to false drops these reports.
			reportErrorToServer(place, errorCode, msg, detail, true);
		}

		public static void reportErrorToServer(string place, string errorCode, string msg)
		{
			reportErrorToServer(place, errorCode, msg, null, true);
		}

		// A tracking event (type, step, slice) to the server.
		public static void SendBI(int type, int step, int slice)
		{
			// Same guard as reportErrorToServer, without the log line.
			if (monoBehaviour == null || string.IsNullOrEmpty(baseUrl))
			{
				return;
			}
			WWWForm form = new WWWForm();
			form.AddField("type", type);
			form.AddField("step", step);
			form.AddField("slice", slice);
			shortRequest("tracking.php", form, null, null);
		}

		// ---- text helpers ----

		public static string getMD5Hash(string input)
		{
			using (MD5 md5 = MD5.Create())
			{
				// Null input hashes as the empty string; the hash is taken over the UTF-8 bytes.
				byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(input == null ? string.Empty : input));
				StringBuilder sb = new StringBuilder();
				for (int i = 0; i < hash.Length; i++)
				{
					// Two lowercase hex digits per byte, so the 16-byte hash gives a 32-character
					// string.
					sb.Append(hash[i].ToString("x2"));
				}
				return sb.ToString();
			}
		}

		// The text between begin and end in s ("...;productid:X;..." -> "X").
		protected static string getStringParam(string s, string begin, string end)
		{
			if (s == null)
			{
				return string.Empty;
			}
			// With s "a;productid:X;b", begin "productid:" and end ";", b points just after the
			// colon, e finds the next ";", and the result is "X".
			int b = s.IndexOf(begin);
			if (b < 0)
			{
				// If begin is not found the result is empty; if end is not found after begin, the
				// rest of s is returned.
				return string.Empty;
			}
			b += begin.Length;
			int e = s.IndexOf(end, b);
			return e < 0 ? s.Substring(b) : s.Substring(b, e - b);
		}

		// Decodes a data or strings file the server sent: AES-256-CBC, base64, key = the decode key
		// (Datas.SetDecodeKey, from the server's pKey), IV = the key's first 16 bytes. Without a
		// decode key the server sends the file as plain text.
		public static string DESDeCode_AES(string text, string key)
		{
			if (key == null)
			{
				// A null key falls back to Datas.CLIENT_PUBLIC_KEY; an empty key or empty text
				// returns text unchanged, undecoded.
				key = Datas.CLIENT_PUBLIC_KEY;
			}
			if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(text))
			{
				return text;
			}
			// The key is the UTF-8 bytes of the string, so its byte length must be one AES accepts
			// (16, 24 or 32), or setting aes.Key throws.
			byte[] keyBytes = Encoding.UTF8.GetBytes(key);
			byte[] iv = new byte[16];
			// A key shorter than 16 bytes leaves the rest of the IV zero; a longer key contributes
			// only its first 16 bytes.
			Array.Copy(keyBytes, iv, Math.Min(16, keyBytes.Length));
			using (Aes aes = Aes.Create())
			{
				aes.Key = keyBytes;
				aes.IV = iv;
				aes.Mode = CipherMode.CBC;
				aes.Padding = PaddingMode.PKCS7;
				// Trim drops surrounding whitespace and newlines before base64 decoding; invalid
				// base64 throws FormatException to the caller.
				byte[] data = Convert.FromBase64String(text.Trim());
				using (ICryptoTransform decryptor = aes.CreateDecryptor())
				{
					// A wrong key or damaged data can make the PKCS7 padding check fail here and
					// throw a CryptographicException to the caller.
					byte[] plain = decryptor.TransformFinalBlock(data, 0, data.Length);
					return Encoding.UTF8.GetString(plain);
				}
			}
		}

		// ---- requests of the client's C# side ----

		private static void send(string name, WWWForm form, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			// All the form-building requests below go through here, so they take parked callbacks
			// like any shortRequest.
			shortRequest(name, form, okFunc, errorFunc);
		}

		// Sells count of an item for gold (sellItem.php: cid, iid, quant); the answer: the gold the
		// city got and the items left.
		public static void SellItem(int cityId, int itemId, int count, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			WWWForm form = new WWWForm();
			form.AddField("cid", cityId);
			form.AddField("iid", itemId);
			form.AddField("quant", count);
			// cid, iid and quant are sent as int fields.
			send("sellItem.php", form, okFunc, errorFunc);
		}

		// Finishes a queue now with gems (speedupUseGems.php: cid, act, gems, ilist, mid).
		public static void ReqGemsInstantSpeedUp(int cityId, int actionType, int gems, object itemList, int targetId, MulticastDelegate okFunc)
		{
			WWWForm form = new WWWForm();
			form.AddField("cid", cityId);
			form.AddField("act", actionType);
			form.AddField("gems", gems);
			form.AddField("ilist", _Global.GetString(itemList));
			form.AddField("mid", targetId);
			// No error callback is passed, so a refusal shows ErrorMgr's dialog; itemList is first
			// turned into text by _Global.GetString.
			send("speedupUseGems.php", form, okFunc, null);
		}

		// Speed-up items on a heal queue / a selective-defense queue (cid, qid, iid).
		public static void reqHealApplySpeedUp(int cityId, int queueId, int itemId, MulticastDelegate okFunc)
		{
			WWWForm form = new WWWForm();
			form.AddField("cid", cityId);
			form.AddField("qid", queueId);
			form.AddField("iid", itemId);
			// Both queue speed-ups send the same three fields and differ only in the script name.
			send("speedupHeal.php", form, okFunc, null);
		}

		public static void ReqSelectiveDefenseSpeedUp(int cityId, int queueId, int itemId, MulticastDelegate okFunc)
		{
			WWWForm form = new WWWForm();
			form.AddField("cid", cityId);
			form.AddField("qid", queueId);
			form.AddField("iid", itemId);
			send("speedupSelectiveDefense.php", form, okFunc, null);
		}

		// Item uses: march size, heal, ration and luck buffs (iid and the form the caller filled).
		public static void BoostMarchSize(int itemId, MulticastDelegate okFunc)
		{
			WWWForm form = new WWWForm();
			form.AddField("iid", itemId);
			// Only the item id is sent; there is no error callback, so refusals go to ErrorMgr.
			send("boostMarchSize.php", form, okFunc, null);
		}

		public static void UseHealBuffItem(int itemId, MulticastDelegate okFunc)
		{
			WWWForm form = new WWWForm();
			form.AddField("iid", itemId);
			send("useHealBuff.php", form, okFunc, null);
		}

		public static void UseRationBuffItem(WWWForm form, MulticastDelegate okFunc)
		{
			// The caller builds the whole form; these two methods only choose the script.
			send("useRationBuff.php", form, okFunc, null);
		}

		public static void UseLuckBuffItem(WWWForm form, MulticastDelegate okFunc)
		{
			send("useLuckBuff.php", form, okFunc, null);
		}

		public static void reqUnlockAllianceEmblem(int itemId, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			WWWForm form = new WWWForm();
			form.AddField("iid", itemId);
			send("unlockAllianceEmblem.php", form, okFunc, errorFunc);
		}

		// Heals or dismisses wounded troops (cid, gems, instant, ilist, units "id:count,..."): heal.php / dismissWounded.php.
		private static WWWForm woundedForm(int cityId, int gems, bool instant, string itemList, System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, int>> units)
		{
			WWWForm form = new WWWForm();
			form.AddField("cid", cityId);
			form.AddField("gems", gems);
			form.AddField("instant", instant ? 1 : 0);
			// A null item list is sent as an empty field.
			form.AddField("ilist", itemList == null ? string.Empty : itemList);
			StringBuilder sb = new StringBuilder();
			if (units != null)
			{
				for (int i = 0; i < units.Count; i++)
				{
					if (i > 0)
					{
						sb.Append(',');
					}
					// units [(1,50),(3,20)] gives "1:50,3:20"; a null or empty list sends an empty
					// field.
					sb.Append(units[i].Key).Append(':').Append(units[i].Value);
				}
			}
			form.AddField("units", sb.ToString());
			return form;
		}

		public static void reqDoHeal(int cityId, int gems, bool instant, string itemList, System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, int>> units, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			// Heal and dismiss share woundedForm, so they send the same fields to different
			// scripts.
			send("heal.php", woundedForm(cityId, gems, instant, itemList, units), okFunc, errorFunc);
		}

		public static void reqDoHeal(int cityId, int gems, bool instant, string itemList, System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, int>> units, MulticastDelegate okFunc)
		{
			// With no error callback, refusals go to ErrorMgr.
			reqDoHeal(cityId, gems, instant, itemList, units, okFunc, null);
		}

		public static void reqDoDismiss(int cityId, int gems, bool instant, string itemList, System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, int>> units, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			send("dismissWounded.php", woundedForm(cityId, gems, instant, itemList, units), okFunc, errorFunc);
		}

		public static void reqDoDismiss(int cityId, int gems, bool instant, string itemList, System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, int>> units, MulticastDelegate okFunc)
		{
			reqDoDismiss(cityId, gems, instant, itemList, units, okFunc, null);
		}

		// The alliance's join conditions (minMight, minLevel, checkMode).
		public static void UpdateAllianceJoinLimit(long minMight, int minLevel, int checkMode, MulticastDelegate okFunc)
		{
			WWWForm form = new WWWForm();
			// minMight is sent as a string because WWWForm.AddField takes only string or int
			// values, and a long may not fit an int.
			form.AddField("minMight", minMight.ToString());
			form.AddField("minLevel", minLevel);
			form.AddField("checkMode", checkMode);
			send("allianceJoinLimit.php", form, okFunc, null);
		}

		// Asks to join an alliance (subject, allianceId, message).
		public static void reqJoinAlliance(string subject, int allianceId, string message, MulticastDelegate okFunc)
		{
			WWWForm form = new WWWForm();
			form.AddField("subject", subject);
			form.AddField("allianceId", allianceId);
			form.AddField("message", message);
			send("allianceJoinRequest.php", form, okFunc, null);
		}

		// The same, for a caller that wants to know whether it joined at once (an alliance that
		// does not check requests) or its request waits for the alliance's answer.
		public static void reqJoinAlliance(string subject, int allianceId, string message, Action<bool> okFunc)
		{
			// Wraps okFunc in an Action<HashObject>, which binds to the MulticastDelegate overload
			// above; the bool passed on is the answer's "joined" read by _Global.GetBoolean.
			reqJoinAlliance(subject, allianceId, message, new Action<HashObject>(delegate(HashObject result)
			{
				// A null okFunc still sends the request; its answer is then dropped.
				if (okFunc != null)
					okFunc(_Global.GetBoolean(result["joined"]));
			}));
		}

		public static void UnlockKnights(int knightId, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			WWWForm form = new WWWForm();
			form.AddField("kid", knightId);
			// kid carries the knight id; both callbacks go through to the request.
			send("unlockKnight.php", form, okFunc, errorFunc);
		}

		// The loading tips (and the mail tip) for callers that give a lambda without parameter types.
		public static void reqLoadingTips(Action<HashObject> okFunc, Action<string, string> errorFunc)
		{
			// The casts bind to the MulticastDelegate wrapper, which parks them; an
			// Action<string,string> error gets msg and code, with feedback trimmed by invoke.
			reqLoadingTips((MulticastDelegate)okFunc, (MulticastDelegate)errorFunc);
		}

		// ---- the monster event (MonsterController, a UnityNet, answers these) ----

		public virtual bool IsMonsterOpen()
		{
			// These getters return neutral values in the base: false, empty text, and a new empty
			// list on each call.
			return false;
		}

		public virtual string GetLeftTime()
		{
			return string.Empty;
		}

		public virtual System.Collections.Generic.List<object> GetShopList()
		{
			return new System.Collections.Generic.List<object>();
		}

		// The monster event's requests (MonsterController reads their answers; ShowSkiiController,
		// the other overrider, has none of them, so they are not abstract): the attack
		// (monsterEvent.php: requestType, eventType).
		public virtual void AttackMonster(int requestType, int bossType)
		{
			WWWForm form = new WWWForm();
			form.AddField("requestType", requestType);
			form.AddField("eventType", bossType);
			// No callbacks are given, so a success answer is dropped and a refusal shows
			// ErrorMgr's dialog.
			shortRequest("monsterEvent.php", form, null, null);
		}

		// The event's reward pool (getMonsterPool.php: eventId, the seed's monster event).
		public virtual void GetMonsterPool()
		{
			HashObject seed = GameMain.singleton.getSeed();
			WWWForm form = new WWWForm();
			// eventId is 0 when the seed or its "monsterEvent" entry is missing.
			form.AddField("eventId", seed != null && seed["monsterEvent"] != null ? _Global.INT32(seed["monsterEvent"]["eventId"]) : 0);
			shortRequest("getMonsterPool.php", form, null, null);
		}

		// A seed update's monster part; a plain UnityNet has no monster event to update.
		public virtual void UpdateSeed(HashObject result)
		{
			// Only logs when the update carries a "monsterEvent"; nothing is stored.
			if (result != null && result["monsterEvent"] != null)
			{
				_Global.Log("[UnityNet] monster event update without a MonsterController");
			}
		}

		// The city's stats for the show-skill screen (showSkill.php: cityId), as ShowSkiiController sends it.
		public virtual void GetShowSkills()
		{
			// Calls the global method with null callbacks and parks none for it.
			global::UnityNet.GetShowSkills((ICallable)null, (ICallable)null);
		}

		// ---- requests that callers send with delegates: the global UnityNet builds the form ----

		public static void reqLoadingTips(MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			// Parks the delegates for this frame, then calls the global method with null
			// ICallables; if that method starts its request through this class during the call,
			// takeNextCallbacks fills the nulls with these delegates. For example, at frame 120
			// nextFrame becomes 120, and the request takes ok and error and resets nextFrame to
			// -1.
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqLoadingTips((ICallable)null, (ICallable)null);
			// Drops whatever was not taken, so a request started later in the same frame cannot
			// pick up these delegates.
			clearNextCallbacks();
		}

		public static void reqServerTime(MulticastDelegate okFunc, MulticastDelegate errorFunc, string gameConfigVersion)
		{
			setNextCallbacks(okFunc, errorFunc);
			// gameConfigVersion is passed through after the null callbacks.
			global::UnityNet.reqServerTime((ICallable)null, (ICallable)null, gameConfigVersion);
			clearNextCallbacks();
		}

		public static void signup(int worldId, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			// worldId is passed through unchanged.
			global::UnityNet.signup(worldId, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void signup(int worldId, MulticastDelegate okFunc, MulticastDelegate errorFunc, string gcplayerId, string gcplayerAlias)
		{
			setNextCallbacks(okFunc, errorFunc);
			// The two player strings are passed through after the null callbacks.
			global::UnityNet.signup(worldId, (ICallable)null, (ICallable)null, gcplayerId, gcplayerAlias);
			clearNextCallbacks();
		}

		public static void getSeed(int tvuid, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			// tvuid is passed through unchanged.
			global::UnityNet.getSeed(tvuid, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void checkData(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			// params is handed over as the same Array object, not a copy.
			global::UnityNet.checkData(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void checkString(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.checkString(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void checkGDSVersion(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			// The check wrappers around this one hand over their Array the same way; only the
			// global method they call differs.
			global::UnityNet.checkGDSVersion(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void checkGDS_Building(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.checkGDS_Building(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void checkGDS_Troop(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.checkGDS_Troop(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void checkGDS_Gear(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.checkGDS_Gear(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqWarmStart(MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			// Takes no request parameters besides the callbacks.
			global::UnityNet.reqWarmStart((ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void loginSuccess(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.loginSuccess(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void sessionTime(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.sessionTime(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqInstantBuild(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqInstantBuild(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqBuild(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			// params is handed over as is; the parked delegates apply only to a request the global
			// reqBuild starts during this call.
			global::UnityNet.reqBuild(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqDelete(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqDelete(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqCancelBuild(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqCancelBuild(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqDestruct(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqDestruct(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqInstantResearch(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqInstantResearch(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqUpgradeResearch(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqUpgradeResearch(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqCheckTechPopUp(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqCheckTechPopUp(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqUpgradeTechnology(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqUpgradeTechnology(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqInstantTechnology(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqInstantTechnology(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqGemsInstantSpeedUp(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			// Unlike ReqGemsInstantSpeedUp above, which builds its own form, this one leaves the
			// form to the global method.
			global::UnityNet.reqGemsInstantSpeedUp(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqConstructionApplySpeedUp(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			// The ApplySpeedUp wrappers that follow differ only in the global method they call.
			global::UnityNet.reqConstructionApplySpeedUp(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqResearchApplySpeedUp(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqResearchApplySpeedUp(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqTechnologyApplySpeedUp(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqTechnologyApplySpeedUp(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqTrainingApplySpeedUp(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqTrainingApplySpeedUp(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqFortifyingApplySpeedUp(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqFortifyingApplySpeedUp(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqScoutApplySpeedUp(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqScoutApplySpeedUp(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqMarchApplySpeedUp(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqMarchApplySpeedUp(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqMarchApplyCollectSpeedUp(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqMarchApplyCollectSpeedUp(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqMarchApplyCollectResourceSpeedUp(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqMarchApplyCollectResourceSpeedUp(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqTileApplySpeedUp(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqTileApplySpeedUp(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqHeroApplySpeedUp(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqHeroApplySpeedUp(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqDismissUnits(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqDismissUnits(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqTrainUnit(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			// The Array is handed over unchanged, as in every Array wrapper here.
			global::UnityNet.reqTrainUnit(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqSeniorGambleSetting(MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			// Only the two callbacks are parked; no request data is passed.
			global::UnityNet.reqSeniorGambleSetting((ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqEventDetail(MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqEventDetail((ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqArtifactDetail(MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqArtifactDetail((ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqOpenTreasureChest(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqOpenTreasureChest(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqGetStakeDescription(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqGetStakeDescription(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqGiveHelp(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqGiveHelp(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqBlockUserList(MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqBlockUserList((ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqIgnoreUserList(MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqIgnoreUserList((ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqUnblockUser(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqUnblockUser(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqIgnoreUser(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqIgnoreUser(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqPopupMessage(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqPopupMessage(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqReportUser(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqReportUser(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqChangeAvatar(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqChangeAvatar(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqGetChat(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqGetChat(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqAvaGetChat(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqAvaGetChat(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqSendChat(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqSendChat(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqSendChat(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc, string addition)
		{
			setNextCallbacks(okFunc, errorFunc);
			// addition is passed through after the null callbacks.
			global::UnityNet.reqSendChat(@params, (ICallable)null, (ICallable)null, addition);
			clearNextCallbacks();
		}

		public static void reqAvaSendChat(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc, string addition)
		{
			setNextCallbacks(okFunc, errorFunc);
			// Same arrangement as reqSendChat with addition.
			global::UnityNet.reqAvaSendChat(@params, (ICallable)null, (ICallable)null, addition);
			clearNextCallbacks();
		}

		public static void reqGetMaintenanceChat(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqGetMaintenanceChat(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqSendMaintenanceChat(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqSendMaintenanceChat(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqGetConversationDatas(System.Collections.Hashtable @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			// Takes a Hashtable instead of an Array and hands it over as is.
			global::UnityNet.reqGetConversationDatas(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqDeleteConversationDatas(System.Collections.Hashtable @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqDeleteConversationDatas(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqGetOne2OneChat(System.Collections.Hashtable @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqGetOne2OneChat(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqSendOne2OneChat(System.Collections.Hashtable @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqSendOne2OneChat(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqQuestRewards(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqQuestRewards(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqChangeTaxModal(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqChangeTaxModal(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqraiseGoldModal(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqraiseGoldModal(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqCityActionAbandon(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqCityActionAbandon(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqIncreaseHappinessModal(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqIncreaseHappinessModal(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqCityWilds(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqCityWilds(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqChariotRaceModal(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqChariotRaceModal(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqSanctuaryChange(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqSanctuaryChange(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqDeleteCheckedReports(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqDeleteCheckedReports(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqSend(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqSend(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqNewShowList(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqNewShowList(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqDeleteMessage(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqDeleteMessage(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqAction(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqAction(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void ChangeUserSetting(string SettingId, string Value, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			// SettingId and Value are passed through as strings.
			global::UnityNet.ChangeUserSetting(SettingId, Value, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqRemoveTraining(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqRemoveTraining(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqClaimLevelUp(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqClaimLevelUp(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqTrainDefense(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqTrainDefense(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqRemoveFortifications(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqRemoveFortifications(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqWildernessView(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqWildernessView(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqWildernessAbandon(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqWildernessAbandon(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqGameCenterLeaderBoardData(MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqGameCenterLeaderBoardData((ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqLeaderboardInfo(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqLeaderboardInfo(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqSetBookmarkLocation(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqSetBookmarkLocation(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqBookmarkInfo(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqBookmarkInfo(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqDelBookmark(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqDelBookmark(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqGeneralExpBoost(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqGeneralExpBoost(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqGeneralExpLevelUp(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqGeneralExpLevelUp(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqGeneralAssignJob(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqGeneralAssignJob(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqUnassignKnight(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqUnassignKnight(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqChooseMmbCard(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqChooseMmbCard(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqExecuteMarch(object reqVAR, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			// reqVAR is an object handed over untyped.
			global::UnityNet.reqExecuteMarch(reqVAR, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqUseHide(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqUseHide(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqScout(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqScout(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqUndefend(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqUndefend(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqSurvey(object reqVAR, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqSurvey(reqVAR, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqOpenSurveyReward(object reqVAR, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqOpenSurveyReward(reqVAR, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqCancelSurvey(object reqVAR, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqCancelSurvey(reqVAR, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqFetchMarch(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqFetchMarch(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void fetchMapTilesForPlayer(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.fetchMapTilesForPlayer(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqPaymentList(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqPaymentList(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void reqAmazonOrderList(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.reqAmazonOrderList(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void GetInventoryList(MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.GetInventoryList((ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void GetInventoryList(MulticastDelegate okFunc, MulticastDelegate errorFunc, bool forceNoConnectMenu)
		{
			setNextCallbacks(okFunc, errorFunc);
			// forceNoConnectMenu is passed through after the null callbacks.
			global::UnityNet.GetInventoryList((ICallable)null, (ICallable)null, forceNoConnectMenu);
			clearNextCallbacks();
		}

		public static void BuyInventory(int id, int buyCnt, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			// id and buyCnt are passed through unchanged.
			global::UnityNet.BuyInventory(id, buyCnt, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void UpdateSeed(bool forceUpdate, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			// Static and separate from the instance UpdateSeed(HashObject) above: it takes a bool
			// and parks callbacks.
			global::UnityNet.UpdateSeed(forceUpdate, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void UseResourceItem(int itemId, int itemCnt, int cityId, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			// The argument order here is itemId, itemCnt, cityId; UseTroopItem below takes itemId,
			// cityId, itemCnt, so callers must match each one.
			global::UnityNet.UseResourceItem(itemId, itemCnt, cityId, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void UseTroopItem(int itemId, int cityId, int itemCnt, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			// cityId comes before itemCnt here, unlike in UseResourceItem.
			global::UnityNet.UseTroopItem(itemId, cityId, itemCnt, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void UseVipItem(int itemId, int cityId, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.UseVipItem(itemId, cityId, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void BoostProduction(int itemId, int cityId, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.BoostProduction(itemId, cityId, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void BoostCombat(int itemId, int cityId, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.BoostCombat(itemId, cityId, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void BoostCollectCarmot(int itemId, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.BoostCollectCarmot(itemId, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void Volunteer(int itemId, int cityId, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.Volunteer(itemId, cityId, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void FertilizePeople(int itemId, int cityId, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.FertilizePeople(itemId, cityId, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void UseItem2AddGems(int itemId, int cityId, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.UseItem2AddGems(itemId, cityId, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void Hypnotize(int cityId, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.Hypnotize(cityId, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void UseSRMap(int itemId, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.UseSRMap(itemId, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void UseRandomChest(int itemId, int cityId, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.UseRandomChest(itemId, cityId, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void UseItemChest(int itemId, int itemCnt, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.UseItemChest(itemId, itemCnt, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void UseItemChest(int itemId, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			// This overload takes no count and calls the global overload that takes only itemId.
			global::UnityNet.UseItemChest(itemId, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void UsePeaceDove(int itemId, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.UsePeaceDove(itemId, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void ChangeName(int itemId, int cityId, string newName, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.ChangeName(itemId, cityId, newName, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void GetWorldsInfo(MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.GetWorldsInfo((ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void GetNewWorld(MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.GetNewWorld((ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void Relocate(int itemId, int cid, int xcoord, int ycoord, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			// The coordinates are passed through as ints, after the item and city ids.
			global::UnityNet.Relocate(itemId, cid, xcoord, ycoord, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void RadomRelocate(int itemId, int cid, int pid, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.RadomRelocate(itemId, cid, pid, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void RnameCity(int itemId, int cid, string cityname, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.RnameCity(itemId, cid, cityname, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void GetAllianceInfo(int allianceId, MulticastDelegate okFunc, MulticastDelegate errorFunc, bool noConnectMenu)
		{
			setNextCallbacks(okFunc, errorFunc);
			// noConnectMenu is passed through after the null callbacks.
			global::UnityNet.GetAllianceInfo(allianceId, (ICallable)null, (ICallable)null, noConnectMenu);
			clearNextCallbacks();
		}

		public static void UpdateAllianceDes(int allianceId, int descType, string des, MulticastDelegate okFunc)
		{
			setNextCallbacks(okFunc, null);
			// Only ok is parked, since the global method takes a single callable.
			global::UnityNet.UpdateAllianceDes(allianceId, descType, des, (ICallable)null);
			clearNextCallbacks();
		}

		public static void Register(string email, string password, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			// email and password are passed through as given.
			global::UnityNet.Register(email, password, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void Login(string email, string password, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.Login(email, password, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void ResetPassword(string email, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.ResetPassword(email, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void GetHelp(int type, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.GetHelp(type, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void GetUserInfo(int userId, MulticastDelegate okFunc, MulticastDelegate errorFunc, bool noConnectMenu)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.GetUserInfo(userId, (ICallable)null, (ICallable)null, noConnectMenu);
			clearNextCallbacks();
		}

		public static void GetUserInformation(int userId, MulticastDelegate okFunc, MulticastDelegate errorFunc, bool noConnectMenu)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.GetUserInformation(userId, (ICallable)null, (ICallable)null, noConnectMenu);
			clearNextCallbacks();
		}

		public static void SendPushToKen(MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.SendPushToKen((ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void UpdateContentPushSetting(int city_set, int march_set, int mail_set, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.UpdateContentPushSetting(city_set, march_set, mail_set, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void BuildCity(int cityId, int tid, string cityName, int cityType, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.BuildCity(cityId, tid, cityName, cityType, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void ReqMystryChestConfig(MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.ReqMystryChestConfig((ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void ClaimArtifact(int artifactId, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.ClaimArtifact(artifactId, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		// The same for a caller that gives lambdas (they convert to neither ICallable nor MulticastDelegate).
		public static void ClaimArtifact(int artifactId, Action<HashObject> okFunc, Action<string, string> errorFunc)
		{
			// The casts pick the MulticastDelegate overload above. Through invoke, the
			// Action<HashObject> gets the parsed answer, and the Action<string,string> gets msg
			// and code out of {msg, code, feedback}.
			ClaimArtifact(artifactId, (MulticastDelegate)okFunc, (MulticastDelegate)errorFunc);
		}

		public static void GooglePlayBuyProduct(string signedData, string signature, string trkid, string payoutid, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			// The four strings are passed through in the given order.
			global::UnityNet.GooglePlayBuyProduct(signedData, signature, trkid, payoutid, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void AmazonVerifyProduct(WWWForm form, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			// The caller's form is passed through as is.
			global::UnityNet.AmazonVerifyProduct(form, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void SlotRequest(string eventid, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.SlotRequest(eventid, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void AllianceResourceRequest(int cityid, long[] res, MulticastDelegate okFunc)
		{
			setNextCallbacks(okFunc, null);
			// res is handed over as the same array; no error callback is parked.
			global::UnityNet.AllianceResourceRequest(cityid, res, (ICallable)null);
			clearNextCallbacks();
		}

		public static void AllianceReinforceRequest(int cityid, MulticastDelegate okFunc)
		{
			setNextCallbacks(okFunc, null);
			global::UnityNet.AllianceReinforceRequest(cityid, (ICallable)null);
			clearNextCallbacks();
		}

		public static void AllianceWorldMapSpeedUpRequest(int cityID, int marchID, MulticastDelegate okFunc)
		{
			setNextCallbacks(okFunc, null);
			global::UnityNet.AllianceWorldMapSpeedUpRequest(cityID, marchID, (ICallable)null);
			clearNextCallbacks();
		}

		public static void KnightGearSave(Knight knight, MulticastDelegate okFunc, MulticastDelegate errFunc)
		{
			setNextCallbacks(okFunc, errFunc);
			// The knight object is handed over, and both callbacks are parked.
			global::UnityNet.KnightGearSave(knight, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void knightGearList(MulticastDelegate okFunc)
		{
			setNextCallbacks(okFunc, null);
			// Only ok is parked, since the global method takes one callable.
			global::UnityNet.knightGearList((ICallable)null);
			clearNextCallbacks();
		}

		public static void ReqGearLockEquip(System.Collections.Hashtable @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.ReqGearLockEquip(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void ReqGearStrengthen(System.Collections.Hashtable @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.ReqGearStrengthen(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void knightGearUnlockSkill(int uniqId, int[] ids, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			// ids is handed over as the same int array.
			global::UnityNet.knightGearUnlockSkill(uniqId, ids, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void knightGearMount(int uniqId, int[] stones, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			// stones is handed over as the same int array.
			global::UnityNet.knightGearMount(uniqId, stones, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void ReqNewFteData(System.Collections.Hashtable @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.ReqNewFteData(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void WheelGamesGetDetailInfo(int wheelid, MulticastDelegate okFunc, MulticastDelegate errFunc)
		{
			setNextCallbacks(okFunc, errFunc);
			global::UnityNet.WheelGamesGetDetailInfo(wheelid, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void WheelGameBeginRoll(int wheelid, bool isGems, int cost, MulticastDelegate okFunc, MulticastDelegate errFunc)
		{
			setNextCallbacks(okFunc, errFunc);
			// isGems and cost are passed through unchanged.
			global::UnityNet.WheelGameBeginRoll(wheelid, isGems, cost, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void WheelGameBeginNineRoll(int wheelid, int gemsCost, int tokenCost, MulticastDelegate okFunc, MulticastDelegate errFunc)
		{
			setNextCallbacks(okFunc, errFunc);
			// gemsCost and tokenCost are passed through in that order.
			global::UnityNet.WheelGameBeginNineRoll(wheelid, gemsCost, tokenCost, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void WheelGameReward(int wheelid, int wheelCount, MulticastDelegate okFunc, MulticastDelegate errFunc)
		{
			setNextCallbacks(okFunc, errFunc);
			global::UnityNet.WheelGameReward(wheelid, wheelCount, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void UseBonusTroopItem(int itemId, int cityId, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.UseBonusTroopItem(itemId, cityId, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void GetCarmotIntroEmail(int cityId, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.GetCarmotIntroEmail(cityId, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void GetCarmotDropLoot(int marchId, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.GetCarmotDropLoot(marchId, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void GetGeneralStatues(int cityId, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.GetGeneralStatues(cityId, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void GetMigrateWords(MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.GetMigrateWords((ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void GetMigrateConditions(int selectServer, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.GetMigrateConditions(selectServer, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void GetComparedMigrateRoleInfo(int selectServer, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.GetComparedMigrateRoleInfo(selectServer, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void GetMigrateRoleInfo(int selectServer, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.GetMigrateRoleInfo(selectServer, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void GetMigrateTroopLimit(MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.GetMigrateTroopLimit((ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void Migrate(string migrateTime, int selectServer, int itemCount, string account, string password, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			// account and password are passed through as given, after the selected server and item
			// count.
			global::UnityNet.Migrate(migrateTime, selectServer, itemCount, account, password, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void MigrateMailBox(string account, string password, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.MigrateMailBox(account, password, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void MigrateCancel(string type, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.MigrateCancel(type, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void getPictCampResource(int tileId, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.getPictCampResource(tileId, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void GetShowSkills(MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.GetShowSkills((ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void GetMapSearchPoint(int type, int level, int x, int y, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.GetMapSearchPoint(type, level, x, y, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void SetAllianceLanguage(int id, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.SetAllianceLanguage(id, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void AddImpeachChancellor(MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.AddImpeachChancellor((ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void rallyCancel(int rallyId, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.rallyCancel(rallyId, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void rallySpeedUp(int itemId, int marchId, int rallyId, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			// Three ints, in this order: itemId, marchId, rallyId.
			global::UnityNet.rallySpeedUp(itemId, marchId, rallyId, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void worldBossSpeedUp(UnityScript.Lang.Array @params, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.worldBossSpeedUp(@params, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void getWorldBossList(int type, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.getWorldBossList(type, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void getMonthlyCardReward(MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.getMonthlyCardReward((ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void dismissCityHideTroop(MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.dismissCityHideTroop((ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void renameKnightName(string knightRemark, int kid, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			// The remark string comes before kid, the reverse of renameEquip's id-then-text order.
			global::UnityNet.renameKnightName(knightRemark, kid, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void getBaseMapInfo(MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.getBaseMapInfo((ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void getReportLog(int ava, int reportId, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.getReportLog(ava, reportId, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void getReportData(int userId, int reportId, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.getReportData(userId, reportId, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void getAvaReportData(int userId, int reportId, int serverId, int eventId, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			// Four ints, in this order: userId, reportId, serverId, eventId.
			global::UnityNet.getAvaReportData(userId, reportId, serverId, eventId, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void renameEquip(int gearId, string remark, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			global::UnityNet.renameEquip(gearId, remark, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void sendFPSDate(string fpsdate, MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			// fpsdate is passed through as a string.
			global::UnityNet.sendFPSDate(fpsdate, (ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

		public static void getMarchesInfo(MulticastDelegate okFunc, MulticastDelegate errorFunc)
		{
			setNextCallbacks(okFunc, errorFunc);
			// Takes no parameters besides the callbacks.
			global::UnityNet.getMarchesInfo((ICallable)null, (ICallable)null);
			clearNextCallbacks();
		}

	}
}
