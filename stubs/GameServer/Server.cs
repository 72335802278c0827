// Stand-in for the game server. An HttpListener on a loopback port that answers the client's
// `.../ajax/<name>.php` requests (form-encoded POSTs) with JSON in the shape that the client's
// parsing reads, from the data files under data/: the strings (strings.json), the game data
// (data.json), the game-data tables (gds/<type>.json) and one player's seed (seed.json). The
// player's state is the seed, held in memory: the player's actions of the city (build, train,
// research, speed up, tax, quests, shop) are applied to it, and time passes on it (resources grow,
// queues finish), so getSeed.php and updateSeed.php answer what the player did. Purchases answer
// unpaid. A request that it does not know is answered with an error, which the client shows
// through its own error handling.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
	public partial class Server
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

		// The data files: data/ beside the program (the csproj copies them there), else, for a
		// program or test run from elsewhere in the tree, stubs/GameServer/data of the first folder
		// above that holds it.
		public static string DefaultDataDir()
		{
			string beside = Path.Combine(AppContext.BaseDirectory, "data");
			if (File.Exists(Path.Combine(beside, "seed.json")))
			{
				return beside;
			}
			DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
			while (dir != null)
			{
				string inTree = Path.Combine(dir.FullName, "stubs", "GameServer", "data");
				if (File.Exists(Path.Combine(inTree, "seed.json")))
				{
					return inTree;
				}
				dir = dir.Parent;
			}
			return beside;
		}

		public void Start()
		{
			seed = (JsonObject)ReadData("seed.json");
			TournamentSeed();
			WorldBossSeed();
			AllianceBossSeed();
			MonsterSeed();
			WheelGameSeed();
			MuseumSeed();
			FteSeed();
			BeginnerSeed();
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
			string body = null;
			byte[] bytes = null;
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
						// a protocol-buffer request (its "pbdata") is answered in bytes: byte[] Pb_<name>(form)
						MethodInfo pb = typeof(Server).GetMethod("Pb_" + name, BindingFlags.Instance | BindingFlags.NonPublic);
						if (pb != null)
						{
							bytes = (byte[])pb.Invoke(this, new object[] { form });
						}
						else
						{
							body = Answer(name, form);
						}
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
			if (bytes == null)
			{
				bytes = Encoding.UTF8.GetBytes(body);
			}
			try
			{
				context.Response.ContentType = body == null ? "application/x-protobuf" : "application/json; charset=utf-8";
				context.Response.ContentLength64 = bytes.Length;
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
			catch (HttpListenerException)
			{
				// the client went away
			}
			catch (ObjectDisposedException)
			{
				// the listener answered the request itself (e.g. 411 for a POST without a body)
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

		// A game data table's version: its content's, so that a client's cached copy is fetched
		// again when the table changes.
		private static string TableVersion(string file)
		{
			return Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(File.ReadAllBytes(file))).Substring(0, 8);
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

		private static int IntField(Dictionary<string, string> form, string key)
		{
			int value;
			return int.TryParse(Field(form, key), out value) ? value : 0;
		}

		// A number of the state or of the data files (numbers may be JSON numbers or strings, of
		// any .NET number type when the server set them).
		private static long Num(JsonNode node)
		{
			if (!(node is JsonValue))
			{
				return 0;
			}
			string text = node.ToJsonString().Trim('"');
			double d;
			if (double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d))
			{
				return (long)d;
			}
			return 0;
		}

		private static JsonObject Obj(JsonNode node, string key)
		{
			JsonObject parent = node as JsonObject;
			return parent == null ? null : parent[key] as JsonObject;
		}

		// The table of the seed under key, made empty when the seed lacks it.
		private static JsonObject Need(JsonObject parent, string key)
		{
			JsonObject child = parent[key] as JsonObject;
			if (child == null)
			{
				child = new JsonObject();
				parent[key] = child;
			}
			return child;
		}

		private int CityIdOf(Dictionary<string, string> form)
		{
			int cid = IntField(form, "cid");
			if (cid == 0)
			{
				cid = IntField(form, "cityId");
			}
			if (cid == 0)
			{
				cid = (int)Num(((JsonArray)((JsonArray)seed["cities"])[0])[0]);
			}
			return cid;
		}

		private string Answer(string name, Dictionary<string, string> form)
		{
			Advance();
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
					answer["loginTime"] = LoginTime();
					return Ok(answer);
				case "upgrade":
					// the strings file and the game-data file are answered whole, as files
					return ReadData(Field(form, "type") == "string" ? "strings.json" : "data.json").ToJsonString();
				case "resourceList":
					answer["bundles"] = new JsonArray();
					return Ok(answer);
				case "gdsVersion":
					// every table the client names (its local versions) and every table file
					foreach (KeyValuePair<string, string> field in form)
					{
						if (!RequestKeys.Contains(field.Key))
						{
							answer[field.Key] = "1";
						}
					}
					foreach (string file in Directory.GetFiles(Path.Combine(dataDir, "gds"), "*.json"))
					{
						answer[Path.GetFileNameWithoutExtension(file)] = TableVersion(file);
					}
					return Ok(answer);
				case "gds":
					string table = Path.GetFileName(Field(form, "type"));
					string tableFile = Path.Combine(dataDir, "gds", table + ".json");
					answer["version"] = File.Exists(tableFile) ? TableVersion(tableFile) : "1";
					answer["data"] = File.Exists(tableFile) ? JsonNode.Parse(File.ReadAllText(tableFile)) : new JsonObject();
					return Ok(answer);
				case "getSeed":
					ResolveMarches();
					ProtectionSignIn();
					answer["restime"] = Now();
					answer["seed"] = seed.DeepClone();
					return Ok(answer);
				case "updateSeed":
					return Ok(UpdateSeedAnswer());
				case "construct":
					return Construct(form);
				case "train":
					return Train(form, false);
				case "fortify":
					return Train(form, true);
				case "research":
					return Research(form);
				case "destruct":
					return Destruct(form);
				case "destroyBuilding":
					return DestroyBuilding(form);
				case "cancelConstruction":
					return CancelConstruction(form);
				case "cancelTraining":
					return CancelTraining(form, false);
				case "cancelFortifications":
					return CancelTraining(form, true);
				case "speedupConstruction":
				case "speedupResearch":
				case "speedupTraining":
				case "speedupFortifying":
				case "speedupHeal":
					return SpeedUpWithItem(name, form);
				case "speedupUseGems":
					return SpeedUpWithGems(form);
				case "boostProduction":
					return BoostProduction(form);
				case "changeTax":
					return ChangeTax(form);
				case "levyGold":
					return LevyGold(form);
				case "showShop":
					return ShowShop();
				case "buyItemBatch":
					return BuyItems(form);
				case "broadcast":
					answer["popups"] = new JsonArray();
					return Ok(answer);
				case "tracking":
				case "warmStartTracking":
				case "successLoginTracking":
				case "datameerTracking":
				case "clientError":
				case "paymentError":
					return Ok(answer);
				case "pushNotification":
					// the player's notification settings, read again at the next sign-in
					foreach (string set in new string[] { "city_set", "march_set", "mail_set" })
					{
						if (form.ContainsKey(set))
						{
							Need(seed, "push")[set] = IntField(form, set);
						}
					}
					return Ok(answer);
				default:
					// the actions of each part of the game are in Server.<Part>.cs, one method a
					// request: string Php_<name>(Dictionary<string, string> form)
					MethodInfo handler = typeof(Server).GetMethod("Php_" + name, BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[] { typeof(Dictionary<string, string>) }, null);
					if (handler != null)
					{
						return (string)handler.Invoke(this, new object[] { form });
					}
					return Error("The game server stand-in does not answer " + name + ".php", 9000);
			}
		}

		// The query fields that every request carries (not table names of gdsVersion.php).
		private static readonly List<string> RequestKeys = new List<string> { "mobileid", "platformid", "gver", "vcs", "privetor_id", "tvuid", "worldid", "worldId", "gameNumber" };

		private long lastTick;
		private long goldTick;

		// Brings the player's state up to now: resources grow by their hourly production (less the
		// food upkeep) up to their caps, and queues whose time is up finish.
		private void Advance()
		{
			long now = Now();
			if (lastTick == 0)
			{
				lastTick = now;
			}
			long elapsed = now - lastTick;
			lastTick = now;
			JsonObject resources = Obj(seed, "resources");
			if (elapsed > 0 && resources != null)
			{
				foreach (KeyValuePair<string, JsonNode> city in resources)
				{
					foreach (KeyValuePair<string, JsonNode> rec in (JsonObject)city.Value)
					{
						JsonArray r = (JsonArray)rec.Value;
						// a0 and a1 are amount and cap times 3600; a2 the hourly production (25% more while
						// boosted), a3 the upkeep
						long production = Num(r[2]);
						if (Boosted((int)Num(rec.Key.Substring(3)), now))
						{
							production += production / 4;
						}
						long current = Num(r[0]);
						long delta = (production - Num(r[3])) * elapsed;
						long amount = current + delta;
						// production stops at the cap (what is above it from rewards stays)
						if (delta > 0 && amount > Num(r[1]))
						{
							amount = Math.Max(current, Num(r[1]));
						}
						r[0] = Math.Max(0, amount);
					}
				}
			}
			JsonObject stats = Obj(seed, "citystats");
			if (goldTick == 0)
			{
				goldTick = now;
			}
			if (stats != null && now > goldTick)
			{
				bool gained = false;
				foreach (KeyValuePair<string, JsonNode> city in stats)
				{
					// the tax: population * rate% gold an hour, doubled while boosted (as Resource counts it)
					JsonArray gold = (JsonArray)((JsonObject)city.Value)["gold"];
					JsonArray pop = (JsonArray)((JsonObject)city.Value)["pop"];
					long gain = Num(pop[0]) * Num(gold[1]) * (now - goldTick) / 360000 * (Boosted(0, now) ? 2 : 1);
					if (gain > 0)
					{
						gold[0] = Num(gold[0]) + gain;
						gained = true;
					}
				}
				if (gained)
				{
					goldTick = now;
				}
			}
			FinishBuildings(now);
			FinishTraining(now);
			FinishResearch(now);
			FinishHealing(now);
			CountMight();
		}

		private void FinishBuildings(long now)
		{
			JsonObject queues = Need(seed, "queue_con");
			foreach (KeyValuePair<string, JsonNode> city in queues)
			{
				JsonArray queue = (JsonArray)city.Value;
				for (int i = queue.Count - 1; i >= 0; i--)
				{
					// [typeId, level, buildingId, startTime, endTime, ?, progress, help_cur, help_max, slotId, lastLevel]
					JsonArray entry = (JsonArray)queue[i];
					if (Num(entry[4]) > now)
					{
						continue;
					}
					// a new level, or level 0: demolished
					JsonObject buildings = Obj(Obj(seed, "buildings"), city.Key);
					JsonArray building = buildings["pos" + Num(entry[9])] as JsonArray;
					if (building != null)
					{
						BuildingLevelChanged((int)Num(city.Key.Substring(4)), Num(building[0]), Num(building[1]), Num(entry[1]));
						building[1] = Num(entry[1]);
						if (Num(entry[1]) == 0)
						{
							buildings.Remove("pos" + Num(entry[9]));
						}
					}
					queue.RemoveAt(i);
				}
			}
		}

		// Troops of finished training slots join the city's units, wall defences its fortifications. A
		// slot that ends within the running second is finished: the game's clock holds whole seconds
		// and turns up to a second after the server's, and Barracks/Walls.current move a slot that
		// starts ahead of it back to it, so their timers end (and ask for the update) up to a second
		// before the slot's end time.
		private void FinishTraining(long now)
		{
			FinishTraining(now + 1, "training_queue", "units", "unt");
			FinishTraining(now + 1, "fortify_queue", "fortifications", "fort");
		}

		private void FinishTraining(long now, string queueKey, string ownedKey, string prefix)
		{
			foreach (KeyValuePair<string, JsonNode> city in Need(seed, queueKey))
			{
				JsonObject units = Need(Need(seed, ownedKey), "city" + city.Key.Substring(1));
				foreach (KeyValuePair<string, JsonNode> slot in (JsonObject)city.Value)
				{
					JsonObject s = (JsonObject)slot.Value;
					if (Num(s["quant"]) <= 0 || Num(s["eta"]) > now)
					{
						continue;
					}
					string key = prefix + Num(s["type"]);
					units[key] = Num(units[key]) + Num(s["quant"]);
					// the player's might grows by the troops' might
					JsonObject player = (JsonObject)seed["player"];
					JsonObject troop = Obj(Table("troop"), Num(s["type"]).ToString());
					player["might"] = Num(player["might"]) + (troop == null ? 0 : Num(troop["MIGHT"]) * Num(s["quant"]));
					if (prefix == "unt")
					{
						CountDailyQuest(2, Num(s["quant"]));
					}
					s["quant"] = 0;
					s["status"] = 0;
				}
			}
		}

		private void FinishResearch(long now)
		{
			JsonObject tech = Need(seed, "tech");
			foreach (KeyValuePair<string, JsonNode> city in Need(seed, "queue_tch"))
			{
				JsonArray queue = (JsonArray)city.Value;
				for (int i = queue.Count - 1; i >= 0; i--)
				{
					// [techId, level, startTime, endTime, progress, needed, ?, help_cur, help_max]
					JsonArray entry = (JsonArray)queue[i];
					if (Num(entry[3]) > now)
					{
						continue;
					}
					tech["tch" + Num(entry[0])] = Num(entry[1]);
					queue.RemoveAt(i);
				}
			}
		}

		// The city's production as update_seed reads it: { city: { <cityId>: { production: {...} } } }.
		private JsonObject Production()
		{
			JsonObject cities = new JsonObject();
			JsonObject stats = Need(seed, "citystats");
			foreach (KeyValuePair<string, JsonNode> city in Need(seed, "resources"))
			{
				JsonObject production = new JsonObject();
				JsonObject stat = Obj(stats, city.Key);
				if (stat != null)
				{
					JsonArray pop = (JsonArray)stat["pop"];
					JsonArray gold = (JsonArray)stat["gold"];
					production["population"] = Num(pop[0]);
					production["populationCap"] = Num(pop[1]);
					production["happiness"] = Num(pop[2]);
					production["laborPopulation"] = Num(pop[3]);
					production["gold"] = Num(gold[0]);
					production["taxRate"] = Num(gold[1]);
				}
				foreach (KeyValuePair<string, JsonNode> rec in (JsonObject)city.Value)
				{
					JsonArray r = (JsonArray)rec.Value;
					string i = rec.Key.Substring(3);
					production["resource" + i + "x3600"] = Num(r[0]);
					production["resource" + i + "Capx3600"] = Num(r[1]);
					production["resource" + i + "Productivity"] = Num(r[2]);
					production["resource" + i + "Upkeep"] = Num(r[3]);
				}
				cities[city.Key.Substring(4)] = new JsonObject { ["production"] = production };
			}
			return new JsonObject { ["city"] = cities };
		}

		// updateSeed.php, read by UpdateSeed.autoUpdateResult: the clock, the player (alliance, gems,
		// might), the troops and training slots, and the production of the cities.
		private JsonObject UpdateSeedAnswer()
		{
			// the marches whose time has come first: the troops they bring home are in the counts
			ResolveMarches();
			JsonObject player = (JsonObject)seed["player"];
			JsonObject answer = new JsonObject();
			answer["resmicrotime"] = Now();
			answer["artifactSets"] = new JsonObject { ["completed"] = new JsonObject() };
			answer["player"] = new JsonObject { ["allianceId"] = player["allianceId"].DeepClone() };
			answer["gemBalance"] = Num(player["gems"]);
			answer["updateMight"] = Num(player["might"]);
			JsonObject unitCount = new JsonObject();
			foreach (KeyValuePair<string, JsonNode> city in Need(seed, "units"))
			{
				JsonObject units = new JsonObject();
				foreach (KeyValuePair<string, JsonNode> unit in (JsonObject)city.Value)
				{
					units["u" + unit.Key.Substring(3)] = Num(unit.Value);
				}
				unitCount["c" + city.Key.Substring(4)] = units;
			}
			answer["city_unit_count"] = unitCount;
			answer["training_queue"] = seed["training_queue"].DeepClone();
			// the wall's defences and slots: a finished fortifying reaches the wall's counts
			answer["fortifications"] = seed["fortifications"].DeepClone();
			answer["fortify_queue"] = seed["fortify_queue"].DeepClone();
			// autoUpdateResult replaces the seed's upgrade sale times with the answer's (or null)
			if (seed["upgradeRate"] != null)
			{
				answer["upgradeRate"] = seed["upgradeRate"].DeepClone();
			}
			// the seed's parts that the client takes again on each update, where the player has them
			foreach (string part in new string[] { "wheelgame", "allianceDiplomacies", "monthlyCard", "pveAllianceBoss" })
			{
				if (seed[part] != null)
				{
					answer[part] = seed[part].DeepClone();
				}
			}
			answer["updateSeed"] = Production();
			// autoUpdateResult reads the marches' changes and the new-report flags at the top
			answer["updateMarch"] = MarchUpdates();
			// the attacks coming (as the watchtower sees them) and the names of their players
			answer["queue_atkinc"] = seed["queue_atkinc"].DeepClone();
			answer["players"] = Need(seed, "players").DeepClone();
			// the offer to extend the beginner's protection as it nears its end (Server.World.cs)
			ProtectionOffer(answer);
			// new reports or mail: the client fetches them
			foreach (string flag in new string[] { "hasNewReport", "hasNewReceiveMail", "hasNewSentMail" })
			{
				answer[flag] = IsOn(seed[flag]);
			}
			return answer;
		}

		private JsonObject gameData;
		private JsonObject buildingData;
		private JsonObject troopData;

		private JsonObject GameData(string section)
		{
			if (gameData == null)
			{
				gameData = (JsonObject)((JsonObject)ReadData("data.json"))["data"];
			}
			return Obj(gameData, section);
		}

		private JsonObject Table(string name)
		{
			if (name == "building")
			{
				if (buildingData == null)
				{
					buildingData = (JsonObject)ReadData(Path.Combine("gds", "building.json"));
				}
				return buildingData;
			}
			if (troopData == null)
			{
				troopData = (JsonObject)ReadData(Path.Combine("gds", "troop.json"));
			}
			return troopData;
		}

		// Takes cost[a0..a4] * times (gold, food, wood, stone, ore) and cost[a5] * times (population)
		// from the city; false, and nothing taken, when the city has too little.
		private bool Pay(int cid, JsonObject cost, long times)
		{
			JsonArray gold = (JsonArray)Obj(Obj(seed, "citystats"), "city" + cid)["gold"];
			JsonArray pop = (JsonArray)Obj(Obj(seed, "citystats"), "city" + cid)["pop"];
			JsonObject recs = Obj(Obj(seed, "resources"), "city" + cid);
			if (cost == null)
			{
				return true;
			}
			if (Num(gold[0]) < Num(cost["a0"]) * times || Num(pop[0]) - Num(pop[3]) < Num(cost["a5"]) * times)
			{
				return false;
			}
			for (int i = 1; i <= 4; i++)
			{
				JsonArray r = recs["rec" + i] as JsonArray;
				if (r != null && Num(r[0]) < Num(cost["a" + i]) * times * 3600)
				{
					return false;
				}
			}
			gold[0] = Num(gold[0]) - Num(cost["a0"]) * times;
			pop[0] = Num(pop[0]) - Num(cost["a5"]) * times;
			for (int i = 1; i <= 4; i++)
			{
				JsonArray r = recs["rec" + i] as JsonArray;
				if (r != null)
				{
					r[0] = Num(r[0]) - Num(cost["a" + i]) * times * 3600;
				}
			}
			return true;
		}

		private int nextId = 60000;

		// construct.php: cid, pos, lv (the new level), type [, bid]; instant=1 with gems finishes at once.
		// Answers timeNeeded, resmicrotime, buildingId, help_cur, help_max and the city's production.
		private string Construct(Dictionary<string, string> form)
		{
			int cid = CityIdOf(form);
			int pos = IntField(form, "pos");
			int lv = IntField(form, "lv");
			int type = IntField(form, "type");
			JsonObject city = Obj(Obj(seed, "buildings"), "city" + cid);
			JsonObject level = Obj(Obj(Table("building"), "b" + type), "l" + lv);
			if (city == null || level == null)
			{
				return Error("No such building or level.", 100);
			}
			JsonArray building = city["pos" + pos] as JsonArray;
			if (building != null && (Num(building[0]) != type || Num(building[1]) != lv - 1))
			{
				return Error("The building is not at that level.", 100);
			}
			if (building == null && lv != 1)
			{
				return Error("No building at that place.", 100);
			}
			JsonArray queue = (JsonArray)Need(seed, "queue_con")["city" + cid];
			if (queue == null)
			{
				queue = new JsonArray();
				((JsonObject)seed["queue_con"])["city" + cid] = queue;
			}
			bool instant = Field(form, "instant") == "1";
			if (!instant && queue.Count > 0)
			{
				return Error("The building queue is full.", 100);
			}
			JsonObject player = (JsonObject)seed["player"];
			long gems = IntField(form, "gems");
			if (instant && Num(player["gems"]) < gems)
			{
				return Error("Not enough gems.", 100);
			}
			if (!instant && !Pay(cid, Obj(level, "cost"), 1))
			{
				return Error("Not enough resources.", 4003);
			}
			long bid = building == null ? nextId++ : Num(building[3]);
			if (building == null)
			{
				building = new JsonArray(type, 0, pos, bid);
				city["pos" + pos] = building;
			}
			long now = Now();
			long time = BuildTime(cid, Num(level["time"]));
			JsonObject answer = new JsonObject();
			if (instant)
			{
				player["gems"] = Num(player["gems"]) - gems;
				BuildingLevelChanged(cid, type, lv - 1, lv);
				building[1] = lv;
				time = 0;
			}
			else
			{
				queue.Add(new JsonArray(type, lv, bid, now, now + time, time, time, 0, 0, pos, lv - 1));
			}
			answer["timeNeeded"] = time;
			answer["resmicrotime"] = now;
			answer["buildingId"] = bid;
			answer["help_cur"] = 0;
			answer["help_max"] = 0;
			answer["updateSeed"] = Production();
			return Ok(answer);
		}

		// train.php: cid, type (unit type), quant, items, tid (the training slot); fortify.php the same
		// for wall defences with fid (the slot). Slots train one after another: the city has one queue
		// (Barracks.Queue: the current training, the others waiting after it). Answers initTS,
		// timeNeeded, ticksNeeded, status, canCancel, trainingId / fortifyId.
		private string Train(Dictionary<string, string> form, bool wall)
		{
			int cid = CityIdOf(form);
			int type = IntField(form, "type");
			int quant = IntField(form, "quant");
			// wall defences are keyed from 50 in the troop table
			JsonObject troop = Obj(Table("troop"), (wall && type < 50 ? type + 50 : type).ToString());
			JsonObject slots = Obj(Need(seed, wall ? "fortify_queue" : "training_queue"), "c" + cid);
			JsonObject slot = slots == null ? null : Obj(slots, wall ? "f" + Field(form, "fid") : "t" + Field(form, "tid"));
			long now = Now();
			if (troop == null || quant <= 0)
			{
				return Error("No such troop.", 100);
			}
			if (slot == null || Num(slot["eta"]) > now)
			{
				return Error("No free training slot.", 100);
			}
			if (wall && WallSpaceLeft(cid, troop) < quant * Math.Max(1, Num(troop["attr5"])))
			{
				return Error("There is no room on the wall for that many.", 100);
			}
			if (!Pay(cid, Obj(troop, "cost"), quant))
			{
				return Error("Not enough resources.", 4003);
			}
			long start = now;
			foreach (KeyValuePair<string, JsonNode> other in slots)
			{
				start = Math.Max(start, Num(((JsonObject)other.Value)["eta"]));
			}
			long time = TrainTime(cid, type, Num(troop["time"]), quant, wall);
			slot["type"] = type;
			slot["quant"] = quant;
			slot["ticker"] = start;
			slot["eta"] = start + time;
			slot["needed"] = time;
			slot["progress"] = 0;
			slot["status"] = 1;
			slot["canCancel"] = 1;
			JsonObject answer = new JsonObject();
			answer["initTS"] = start;
			answer["timeNeeded"] = time;
			answer["status"] = 1;
			answer["canCancel"] = 1;
			answer["trainingId"] = Num(slot["id"]);
			answer["fortifyId"] = Num(slot["id"]);
			answer["ticksNeeded"] = time;
			answer["updateSeed"] = Production();
			return Ok(answer);
		}

		// research.php: cid, lv (the new level), tid. The cost and time of level lv are those of
		// level 1 times 2^(lv-1). Answers timeNeeded, help_cur, help_max.
		private string Research(Dictionary<string, string> form)
		{
			int cid = CityIdOf(form);
			int lv = IntField(form, "lv");
			int tid = IntField(form, "tid");
			JsonObject data = Obj(GameData("research"), "t" + tid);
			JsonArray queue = (JsonArray)Need(seed, "queue_tch")["city" + cid];
			if (data == null || lv <= 0 || lv != Num(Need(seed, "tech")["tch" + tid]) + 1)
			{
				return Error("No such research level.", 100);
			}
			if (queue == null)
			{
				queue = new JsonArray();
				((JsonObject)seed["queue_tch"])["city" + cid] = queue;
			}
			if (queue.Count > 0)
			{
				return Error("The research queue is full.", 100);
			}
			long times = 1L << (lv - 1);
			JsonObject cost = (JsonObject)data["c"];
			JsonObject resources = new JsonObject();
			for (int i = 0; i <= 4; i++)
			{
				resources["a" + i] = Num(cost["a" + i]);
			}
			if (!Pay(cid, resources, times))
			{
				return Error("Not enough resources.", 4003);
			}
			long now = Now();
			long time = ResearchTimeFor(cid, tid, lv, Num(cost["a10"]));
			queue.Add(new JsonArray(tid, lv, now, now + time, 0, time, 0, 0, 0));
			JsonObject answer = new JsonObject();
			answer["timeNeeded"] = time;
			answer["help_cur"] = 0;
			answer["help_max"] = 0;
			answer["updateSeed"] = Production();
			return Ok(answer);
		}

		// The time of research level lv as the client's Research.getResearchAloneTime counts it: the
		// first level of techs 1 and 6 takes 30 s, of techs 2, 3 and 4 10 s; else a10 * 2^(lv-1).
		private static long ResearchTime(int tid, int lv, long a10)
		{
			if (lv == 1 && (tid == 1 || tid == 6))
			{
				return 30;
			}
			if (lv == 1 && tid >= 2 && tid <= 4)
			{
				return 10;
			}
			return a10 * (1L << (lv - 1));
		}

		// cancelConstruction.php: cityId, buildingPosition, buildingId. The client gives back half the
		// cost of an upgrade (not of a new building, which goes away); the state does the same.
		private string CancelConstruction(Dictionary<string, string> form)
		{
			int cid = CityIdOf(form);
			int pos = IntField(form, "buildingPosition");
			JsonArray queue = Need(seed, "queue_con")["city" + cid] as JsonArray;
			JsonObject city = Obj(Obj(seed, "buildings"), "city" + cid);
			if (queue == null || queue.Count == 0 || city == null)
			{
				return Error("Nothing is being built.", 100);
			}
			JsonArray entry = (JsonArray)queue[0];
			JsonArray building = city["pos" + pos] as JsonArray;
			if (building != null && Num(building[1]) > 0)
			{
				JsonObject cost = Obj(Obj(Obj(Table("building"), "b" + Num(entry[0])), "l" + Num(entry[1])), "cost");
				Refund(cid, cost, 1, 2);
			}
			else
			{
				city.Remove("pos" + pos);
			}
			queue.RemoveAt(0);
			JsonObject answer = new JsonObject();
			answer["updateSeed"] = Production();
			return Ok(answer);
		}

		// cancelTraining.php: cityId, typetrn, numtrptrn, trainingId; cancelFortifications.php: cityId,
		// typefrt, numtrpfrt, frtid. Half the cost comes back.
		private string CancelTraining(Dictionary<string, string> form, bool wall)
		{
			int cid = CityIdOf(form);
			JsonObject slot = wall
				? Obj(Obj(Need(seed, "fortify_queue"), "c" + cid), "f" + Field(form, "frtid"))
				: Obj(Obj(Need(seed, "training_queue"), "c" + cid), "t" + Field(form, "trainingId"));
			if (slot == null || Num(slot["quant"]) <= 0)
			{
				return Error("Nothing is being trained there.", 100);
			}
			JsonObject troop = Obj(Table("troop"), Num(slot["type"]).ToString());
			JsonObject cost = new JsonObject();
			for (int i = 0; i <= 4; i++)
			{
				cost["a" + i] = troop == null ? 0 : Num(Obj(troop, "cost")["a" + i]);
			}
			Refund(cid, cost, Num(slot["quant"]), 2);
			slot["quant"] = 0;
			slot["status"] = 0;
			slot["eta"] = 0;
			slot["ticker"] = 0;
			slot["needed"] = 0;
			JsonObject answer = new JsonObject();
			answer["updateSeed"] = Production();
			return Ok(answer);
		}

		// Gives back cost[a0..a4] * times / divisor to the city.
		private void Refund(int cid, JsonObject cost, long times, long divisor)
		{
			if (cost == null)
			{
				return;
			}
			JsonArray gold = (JsonArray)Obj(Obj(seed, "citystats"), "city" + cid)["gold"];
			JsonObject recs = Obj(Obj(seed, "resources"), "city" + cid);
			gold[0] = Num(gold[0]) + Num(cost["a0"]) * times / divisor;
			for (int i = 1; i <= 4; i++)
			{
				JsonArray r = recs["rec" + i] as JsonArray;
				if (r != null)
				{
					r[0] = Num(r[0]) + Num(cost["a" + i]) * times * 3600 / divisor;
				}
			}
		}

		// The minutes of the hourglass items (ids 1..7, and 96..98 for the 8th to 10th), as SpeedUp reads them.
		private static readonly int[] HourGlassMinutes = new int[] { 1, 15, 60, 150, 480, 900, 1440, 4320, 10080, 144000 };

		private static int HourGlassSeconds(int itemId)
		{
			if ((itemId < 4301 || itemId > 4308) && itemId > 7)
			{
				itemId -= 89;
			}
			return itemId >= 1 && itemId <= HourGlassMinutes.Length ? HourGlassMinutes[itemId - 1] * 60 : 0;
		}

		// Takes one of the player's items; false when there is none.
		private bool UseItem(int itemId)
		{
			JsonObject items = Need(seed, "items");
			long count = Num(items["i" + itemId]);
			if (count <= 0)
			{
				return false;
			}
			items["i" + itemId] = count - 1;
			return true;
		}

		// speedupConstruction.php (cid, iid, bid), speedupResearch.php (cid, iid, tid), speedupTraining.php
		// (cid, iid, tid = the training slot), speedupFortifying.php (cid, iid, fid = the wall slot),
		// speedupHeal.php (cid, iid, qid = the heal queue; answers its neweta): an hourglass item brings
		// the end time nearer.
		private string SpeedUpWithItem(string name, Dictionary<string, string> form)
		{
			int cid = CityIdOf(form);
			int itemId = IntField(form, "iid");
			long seconds = HourGlassSeconds(itemId);
			if (seconds == 0 || Num(Need(seed, "items")["i" + itemId]) <= 0)
			{
				return Error("No such speed-up item.", 100);
			}
			JsonObject answer = new JsonObject();
			if (name == "speedupHeal")
			{
				JsonObject heal = HealEntry(cid, Field(form, "qid"));
				if (heal == null)
				{
					return Error("Nothing is being healed there.", 100);
				}
				heal["endTime"] = Math.Max(Now(), Num(heal["endTime"]) - seconds);
				answer["neweta"] = Num(heal["endTime"]);
			}
			else if (name == "speedupTraining" || name == "speedupFortifying")
			{
				JsonObject slot = name == "speedupTraining"
					? Obj(Obj(Need(seed, "training_queue"), "c" + cid), "t" + Field(form, "tid"))
					: Obj(Obj(Need(seed, "fortify_queue"), "c" + cid), "f" + Field(form, "fid"));
				if (slot == null || Num(slot["quant"]) <= 0)
				{
					return Error("Nothing is being trained there.", 100);
				}
				long left = Math.Max(0, Num(slot["eta"]) - Now());
				seconds = Math.Min(seconds, left);
				slot["eta"] = Num(slot["eta"]) - seconds;
				slot["ticker"] = Num(slot["ticker"]) - seconds;
			}
			else
			{
				JsonArray queue = Need(seed, name == "speedupConstruction" ? "queue_con" : "queue_tch")["city" + cid] as JsonArray;
				if (queue == null || queue.Count == 0)
				{
					return Error("Nothing is in the queue.", 100);
				}
				// construction entries end at a4, research entries at a3
				JsonArray entry = (JsonArray)queue[0];
				int start = name == "speedupConstruction" ? 3 : 2;
				entry[start] = Num(entry[start]) - seconds;
				entry[start + 1] = Num(entry[start + 1]) - seconds;
			}
			UseItem(itemId);
			Advance();
			answer["updateSeed"] = Production();
			return Ok(answer);
		}

		// speedupUseGems.php: cid, act (1 construction, 3 research, 4 training, 9 wall, 14 heal), gems, mid (the target):
		// finishes the queue at once for the gems.
		private string SpeedUpWithGems(Dictionary<string, string> form)
		{
			int cid = CityIdOf(form);
			int act = IntField(form, "act");
			long gems = IntField(form, "gems");
			JsonObject player = (JsonObject)seed["player"];
			if (gems < 0 || Num(player["gems"]) < gems)
			{
				return Error("Not enough gems.", 100);
			}
			long now = Now();
			if (act == 1 || act == 3)
			{
				JsonArray queue = Need(seed, act == 1 ? "queue_con" : "queue_tch")["city" + cid] as JsonArray;
				if (queue == null || queue.Count == 0)
				{
					return Error("Nothing is in the queue.", 100);
				}
				JsonArray entry = (JsonArray)queue[0];
				entry[act == 1 ? 4 : 3] = now;
			}
			else if (act == 4 || act == 9)
			{
				JsonObject slots = Obj(Need(seed, act == 4 ? "training_queue" : "fortify_queue"), "c" + cid);
				JsonObject slot = Field(form, "mid").Length > 0 ? Obj(slots, (act == 4 ? "t" : "f") + Field(form, "mid")) : RunningSlot(slots, now);
				if (slot == null || Num(slot["quant"]) <= 0)
				{
					return Error("Nothing is being trained there.", 100);
				}
				slot["eta"] = now;
			}
			else if (act == 14)
			{
				JsonObject heal = HealEntry(cid, Field(form, "mid"));
				if (heal == null)
				{
					return Error("Nothing is being healed there.", 100);
				}
				heal["endTime"] = now;
			}
			else
			{
				return Error("The game server stand-in does not speed that up.", 100);
			}
			player["gems"] = Num(player["gems"]) - gems;
			Advance();
			JsonObject answer = new JsonObject();
			answer["updateSeed"] = Production();
			return Ok(answer);
		}

		// changeTax.php: cid, rate (0..100).
		private string ChangeTax(Dictionary<string, string> form)
		{
			int cid = CityIdOf(form);
			int rate = IntField(form, "rate");
			JsonObject stat = Obj(Obj(seed, "citystats"), "city" + cid);
			if (stat == null || rate < 0 || rate > 100)
			{
				return Error("Invalid tax rate.", 100);
			}
			((JsonArray)stat["gold"])[1] = rate;
			JsonObject answer = new JsonObject();
			answer["updateSeed"] = Production();
			return Ok(answer);
		}

		// levyGold.php: cid. Collects an hour of taxes at once.
		private string LevyGold(Dictionary<string, string> form)
		{
			int cid = CityIdOf(form);
			JsonObject stat = Obj(Obj(seed, "citystats"), "city" + cid);
			if (stat == null)
			{
				return Error("No such city.", 100);
			}
			JsonArray gold = (JsonArray)stat["gold"];
			JsonArray pop = (JsonArray)stat["pop"];
			gold[0] = Num(gold[0]) + Num(pop[0]) * Num(gold[1]) / 100;
			JsonObject answer = new JsonObject();
			answer["updateSeed"] = Production();
			return Ok(answer);
		}

		// Whether a quest's objective [type, target, amount] holds: 1 a building of type target at level
		// amount, 3 amount troops of type target, 999 player level amount; others the client judges.
		private bool QuestMet(int cid, JsonArray objective)
		{
			if (objective == null || objective.Count < 3)
			{
				return true;
			}
			long type = Num(objective[0]);
			long target = Num(objective[1]);
			long amount = Math.Max(1, Num(objective[2]));
			if (type == 1)
			{
				foreach (KeyValuePair<string, JsonNode> pos in Obj(Obj(seed, "buildings"), "city" + cid))
				{
					JsonArray building = (JsonArray)pos.Value;
					if (Num(building[0]) == target && Num(building[1]) >= amount)
					{
						return true;
					}
				}
				return false;
			}
			if (type == 3)
			{
				return Num(Obj(Obj(seed, "units"), "city" + cid)["unt" + target]) >= amount;
			}
			if (type == 999)
			{
				return Num(((JsonObject)seed["player"])["title"]) >= amount;
			}
			return true;
		}

		// A quest's claim (quest.php): cid, qid. Marks the quest claimed and gives its rewards (resources of
		// reward[0], items [id, count] of reward[2]), as the client does on its side.
		private string ClaimQuest(Dictionary<string, string> form)
		{
			int cid = CityIdOf(form);
			string key = "q" + IntField(form, "qid");
			JsonObject quest = Obj(GameData("questlist"), key);
			JsonObject quests = Need(seed, "quests");
			if (quest == null || Num(quests[key]) == 1)
			{
				return Error("No such quest to claim.", 100);
			}
			if (!QuestMet(cid, quest["objective"] as JsonArray))
			{
				return Error("The quest is not finished yet.", 100);
			}
			quests[key] = 1;
			JsonArray reward = quest["reward"] as JsonArray;
			if (reward != null)
			{
				Refund(cid, reward[0] as JsonObject, 1, 1);
				JsonArray items = reward.Count > 2 ? reward[2] as JsonArray : null;
				if (items != null)
				{
					JsonObject owned = Need(seed, "items");
					foreach (JsonNode item in items)
					{
						JsonArray pair = (JsonArray)item;
						owned["i" + Num(pair[0])] = Num(owned["i" + Num(pair[0])]) + Num(pair[1]);
					}
				}
			}
			return Ok(new JsonObject());
		}

		// showShop.php: the shop sells every item of the game data at its price.
		private string ShowShop()
		{
			JsonArray order = new JsonArray();
			JsonObject inventory = new JsonObject();
			foreach (KeyValuePair<string, JsonNode> item in GameData("itemlist"))
			{
				order.Add(new JsonObject { ["itemId"] = Num(item.Key.Substring(1)), ["origPrice"] = Num(((JsonObject)item.Value)["price"]) });
			}
			foreach (KeyValuePair<string, JsonNode> owned in Need(seed, "items"))
			{
				inventory[owned.Key] = Num(owned.Value);
			}
			JsonObject data = new JsonObject();
			data["shopOrder"] = order;
			data["featuredOrder"] = new JsonArray();
			data["featureInfo"] = new JsonObject();
			data["gearItems"] = new JsonObject();
			data["focusTab"] = 2;
			data["inventory"] = inventory;
			data["gems"] = Num(((JsonObject)seed["player"])["gems"]);
			JsonObject answer = new JsonObject();
			answer["data"] = data;
			return Ok(answer);
		}

		// buyItemBatch.php: iid, buyitemamount. Pays the items' price in gems.
		private string BuyItems(Dictionary<string, string> form)
		{
			int itemId = IntField(form, "iid");
			int count = Math.Max(1, IntField(form, "buyitemamount"));
			JsonObject item = Obj(GameData("itemlist"), "i" + itemId);
			JsonObject player = (JsonObject)seed["player"];
			if (item == null)
			{
				return Error("The shop does not sell that.", 100);
			}
			long price = Num(item["price"]) * count;
			if (Num(player["gems"]) < price)
			{
				return Error("Not enough gems.", 100);
			}
			player["gems"] = Num(player["gems"]) - price;
			JsonObject items = Need(seed, "items");
			// a pack of the monster shop gives its tokens
			long tokens = MonsterPack(itemId) * count;
			if (tokens > 0)
			{
				items["i" + Num(Monster()["tokenItem"])] = Num(items["i" + Num(Monster()["tokenItem"])]) + tokens;
			}
			else
			{
				items["i" + itemId] = Num(items["i" + itemId]) + count;
			}
			JsonObject answer = new JsonObject();
			answer["amount"] = tokens > 0 ? tokens : count;
			return Ok(answer);
		}

		// boostProduction.php: iid (101/102 gold, 111/112 food, 121/122 wood, 131/132 stone, 141/142 ore), cid.
		// The resource produces 25% more for a day (7 days for the second id of each pair); answers expire.
		private string BoostProduction(Dictionary<string, string> form)
		{
			int itemId = IntField(form, "iid");
			int resource = itemId / 10 - 10;
			if (itemId < 101 || itemId > 142 || itemId % 10 < 1 || itemId % 10 > 2 || !UseItem(itemId))
			{
				return Error("That item cannot boost production.", 100);
			}
			JsonObject category = Need(Need(seed, "bonus"), "bC1" + resource + "00");
			long now = Now();
			long expire = Math.Max(now, Num(category["bT1" + resource + "01"])) + (itemId % 10 == 1 ? 86400 : 7 * 86400);
			category["bT1" + resource + "01"] = expire;
			JsonObject answer = new JsonObject();
			answer["expire"] = expire;
			answer["updateSeed"] = Production();
			return Ok(answer);
		}

		// resourceCrate.php: iid, cid, cnt. A resource crate (the game data's item with "gives", e.g.
		// 1015-1017 food) adds what it holds, cnt times, to the city; answers rtype and amt (the whole
		// amount), as MyItems.UseResource adds it.
		private string Php_resourceCrate(Dictionary<string, string> form)
		{
			int cid = CityIdOf(form);
			int itemId = IntField(form, "iid");
			int count = Math.Max(1, IntField(form, "cnt"));
			JsonObject item = Obj(GameData("itemlist"), "i" + itemId);
			JsonObject gives = item == null ? null : Obj(item, "gives");
			JsonObject items = Need(seed, "items");
			if (gives == null || gives.Count == 0)
			{
				return Error("That item holds no resources.", 100);
			}
			if (Num(items["i" + itemId]) < count)
			{
				return Error("You do not have that many.", 100);
			}
			items["i" + itemId] = Num(items["i" + itemId]) - count;
			int rtype = 0;
			long amount = 0;
			foreach (KeyValuePair<string, JsonNode> part in gives)
			{
				rtype = (int)Num(part.Key.Substring(1));
				amount = Num(part.Value) * count;
			}
			Refund(cid, gives, count, 1);
			JsonObject answer = new JsonObject();
			answer["rtype"] = rtype;
			answer["amt"] = amount;
			answer["updateSeed"] = Production();
			return Ok(answer);
		}

		// Whether the production boost of a resource (0 gold, 1..4) lasts at that time.
		private bool Boosted(int resource, long time)
		{
			JsonObject category = Obj(Obj(seed, "bonus"), "bC1" + resource + "00");
			return category != null && Num(category["bT1" + resource + "01"]) > time;
		}

		// destruct.php: cid, pos, lv, type, bid. Demolishing takes the building down (the client queues it
		// with level 0) in half the build time of its level; answers timeNeeded, buildingId, help_cur, help_max.
		private string Destruct(Dictionary<string, string> form)
		{
			int cid = CityIdOf(form);
			int pos = IntField(form, "pos");
			JsonObject city = Obj(Obj(seed, "buildings"), "city" + cid);
			JsonArray building = city == null ? null : city["pos" + pos] as JsonArray;
			JsonArray queue = Need(seed, "queue_con")["city" + cid] as JsonArray;
			if (building == null || pos == 0 || pos == 1)
			{
				return Error("That building cannot be demolished.", 100);
			}
			if (queue != null && queue.Count > 0)
			{
				return Error("The building queue is full.", 100);
			}
			if (queue == null)
			{
				queue = new JsonArray();
				((JsonObject)seed["queue_con"])["city" + cid] = queue;
			}
			long type = Num(building[0]);
			long level = Num(building[1]);
			long time = Math.Max(1, Num(Obj(Obj(Table("building"), "b" + type), "l" + level)["time"]) / 2);
			long now = Now();
			queue.Add(new JsonArray(type, 0, Num(building[3]), now, now + time, time, time, 0, 0, pos, level));
			JsonObject answer = new JsonObject();
			answer["timeNeeded"] = time;
			answer["buildingId"] = Num(building[3]);
			answer["help_cur"] = 0;
			answer["help_max"] = 0;
			answer["updateSeed"] = Production();
			return Ok(answer);
		}

		// destroyBuilding.php: cityId, buildingId, pos. A Dragon Stomp medal (item 9) takes the building away at once.
		private string DestroyBuilding(Dictionary<string, string> form)
		{
			int cid = CityIdOf(form);
			int pos = IntField(form, "pos");
			JsonObject city = Obj(Obj(seed, "buildings"), "city" + cid);
			JsonArray building = city == null ? null : city["pos" + pos] as JsonArray;
			if (building == null || pos == 0 || pos == 1)
			{
				return Error("That building cannot be destroyed.", 100);
			}
			if (!UseItem(9))
			{
				return Error("You need a Dragon Stomp medal.", 100);
			}
			BuildingLevelChanged(cid, Num(building[0]), Num(building[1]), 0);
			city.Remove("pos" + pos);
			return Ok(new JsonObject());
		}

		// What a building's levels give the city, as the client's Building.BuildDestroyed takes it back:
		// level L of a farm, sawmill, quarry or mine employs 10*L people and makes 100*L more of its
		// resource an hour; level L of a cottage houses 100*L more people.
		private void BuildingLevelChanged(int cid, long type, long from, long to)
		{
			if (to > from)
			{
				CountDailyQuest(1, 1);
			}
			JsonObject stat = Obj(Obj(seed, "citystats"), "city" + cid);
			JsonObject recs = Obj(Obj(seed, "resources"), "city" + cid);
			if (stat == null || recs == null)
			{
				return;
			}
			JsonArray pop = (JsonArray)stat["pop"];
			long step = to > from ? 1 : -1;
			for (long level = step > 0 ? from + 1 : from; step > 0 ? level <= to : level > to; level += step)
			{
				if (type >= 1 && type <= 4)
				{
					JsonArray rec = recs["rec" + type] as JsonArray;
					pop[3] = Math.Max(1, Num(pop[3]) + step * 10 * level);
					if (rec != null)
					{
						rec[2] = Math.Max(0, Num(rec[2]) + step * 100 * level);
					}
				}
				else if (type == 5)
				{
					pop[1] = Math.Max(50, Num(pop[1]) + step * 100 * level);
					pop[0] = Math.Min(Num(pop[0]), Num(pop[1]));
				}
			}
		}
	}
}
