// Stand-in for the game server. An HttpListener on a loopback port that answers the client's
// `.../ajax/<name>.php` requests (form-encoded POSTs) with JSON in the shape that the client's
// parsing reads, from the data files under data/: the strings (strings.json), the game data
// (data.json), the game-data tables (gds/<type>.json) and one player's seed (seed.json). The
// player's state is the seed, held in memory. Purchases answer unpaid. A request that it does not
// know is answered with an error, which the client shows through its own error handling.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
	public class Server
	{
		private readonly HttpListener listener = new HttpListener();
		private readonly string dataDir;
		private readonly ManualResetEvent stopped = new ManualResetEvent(false);
		private readonly object stateLock = new object();
		private JsonObject seed;

		public readonly string Url;
		public readonly List<string> Requests = new List<string>();

		public Server(int port, string dataDir)
		{
			this.dataDir = dataDir;
			Url = "http://127.0.0.1:" + port + "/";
			listener.Prefixes.Add(Url);
		}

		public static string DefaultDataDir()
		{
			return Path.Combine(AppContext.BaseDirectory, "data");
		}

		public void Start()
		{
			seed = (JsonObject)ReadData("seed.json");
			listener.Start();
			Thread thread = new Thread(Serve);
			thread.IsBackground = true;
			thread.Start();
		}

		public void Stop()
		{
			if (listener.IsListening)
			{
				listener.Stop();
			}
			stopped.Set();
		}

		public void Wait()
		{
			stopped.WaitOne();
		}

		private void Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (HttpListenerException)
				{
					return;
				}
				catch (ObjectDisposedException)
				{
					return;
				}
				ThreadPool.QueueUserWorkItem(delegate { Reply(context); });
			}
		}

		private void Reply(HttpListenerContext context)
		{
			string body;
			try
			{
				Dictionary<string, string> form = ReadForm(context.Request);
				string path = context.Request.Url.AbsolutePath;
				string name = Path.GetFileNameWithoutExtension(path);
				lock (Requests)
				{
					Requests.Add(name);
				}
				if (path.Contains("/ajax/") && path.EndsWith(".php"))
				{
					lock (stateLock)
					{
						body = Answer(name, form);
					}
				}
				else
				{
					body = Error("no such page: " + path, 404);
				}
			}
			catch (Exception e)
			{
				body = Error(e.Message, 500);
			}
			byte[] bytes = Encoding.UTF8.GetBytes(body);
			context.Response.ContentType = "application/json; charset=utf-8";
			context.Response.ContentLength64 = bytes.Length;
			try
			{
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
			catch (HttpListenerException)
			{
			}
		}

		private static Dictionary<string, string> ReadForm(HttpListenerRequest request)
		{
			Dictionary<string, string> form = new Dictionary<string, string>();
			AddPairs(form, request.Url.Query.TrimStart('?'));
			if (request.HasEntityBody)
			{
				using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
				{
					AddPairs(form, reader.ReadToEnd());
				}
			}
			return form;
		}

		private static void AddPairs(Dictionary<string, string> form, string text)
		{
			foreach (string pair in text.Split('&'))
			{
				if (pair.Length == 0)
				{
					continue;
				}
				int eq = pair.IndexOf('=');
				string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
				form[key] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
			}
		}

		private JsonNode ReadData(string file)
		{
			return JsonNode.Parse(File.ReadAllText(Path.Combine(dataDir, file)));
		}

		private static long Now()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		private static string Ok(JsonObject answer)
		{
			answer["ok"] = true;
			return answer.ToJsonString();
		}

		private static string Error(string msg, int code)
		{
			JsonObject answer = new JsonObject();
			answer["ok"] = false;
			answer["msg"] = msg;
			answer["error_code"] = code;
			return answer.ToJsonString();
		}

		private static string Field(Dictionary<string, string> form, string key)
		{
			string value;
			return form.TryGetValue(key, out value) ? value : "";
		}

		private string Answer(string name, Dictionary<string, string> form)
		{
			JsonObject answer = new JsonObject();
			JsonObject player = (JsonObject)seed["player"];
			switch (name)
			{
				case "getServerTime":
					answer["restime"] = Now();
					answer["timekind"] = "UTC";
					answer["gameNumber"] = 1;
					return Ok(answer);
				case "signup":
					answer["worldid"] = new JsonArray(player["worldId"].GetValue<int>());
					answer["tvuid"] = player["userId"].GetValue<int>();
					answer["clientData"] = new JsonObject { ["gcuid"] = "", ["gcunick"] = "" };
					answer["theme"] = 1;
					answer["fteFilterGDS"] = new JsonObject { ["stringUpgrade"] = 1, ["gdsVersion"] = 1 };
					answer["protobuffswitch"] = 0;
					answer["mystryChestLoadType"] = 0;
					answer["mystryChestDataType"] = 0;
					answer["androidHeight"] = 0;
					answer["logSwitcher"] = false;
					return Ok(answer);
				case "upgrade":
					// the strings file and the game-data file are answered whole, as files
					return ReadData(Field(form, "type") == "string" ? "strings.json" : "data.json").ToJsonString();
				case "resourceList":
					answer["bundles"] = new JsonArray();
					return Ok(answer);
				case "gdsVersion":
					foreach (string file in Directory.GetFiles(Path.Combine(dataDir, "gds"), "*.json"))
					{
						answer[Path.GetFileNameWithoutExtension(file)] = "1";
					}
					return Ok(answer);
				case "gds":
					string table = Path.GetFileName(Field(form, "type"));
					string tableFile = Path.Combine(dataDir, "gds", table + ".json");
					answer["version"] = "1";
					answer["data"] = File.Exists(tableFile) ? JsonNode.Parse(File.ReadAllText(tableFile)) : new JsonObject();
					return Ok(answer);
				case "getSeed":
					answer["restime"] = Now();
					answer["seed"] = seed.DeepClone();
					return Ok(answer);
				case "updateSeed":
					answer["updateSeed"] = new JsonObject();
					return Ok(answer);
				case "tracking":
				case "warmStartTracking":
				case "successLoginTracking":
				case "datameerTracking":
				case "clientError":
				case "paymentError":
				case "pushNotification":
					return Ok(answer);
				default:
					return Error("The game server stand-in does not answer " + name + ".php", 9000);
			}
		}
	}
}
