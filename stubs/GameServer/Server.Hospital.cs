// Part of the game-server stand-in: the hospital's requests (see Server.cs). The wounded of a city
// are seed.hospital_data.c<cid>.unit<type>; healing ones seed.hospital_queue.c<cid>.q<id>
// { status, startTime, endTime, unit<type> }, which go back to the city's troops when it ends.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		private int nextHealId = 1;

		// The units field of heal.php / dismissWounded.php: "type:count,type:count".
		private static List<KeyValuePair<int, long>> WoundedUnits(Dictionary<string, string> form)
		{
			List<KeyValuePair<int, long>> units = new List<KeyValuePair<int, long>>();
			foreach (string pair in Field(form, "units").Split(','))
			{
				string[] parts = pair.Split(':');
				int type;
				long count;
				if (parts.Length == 2 && int.TryParse(parts[0], out type) && long.TryParse(parts[1], out count) && count > 0)
				{
					units.Add(new KeyValuePair<int, long>(type, count));
				}
			}
			return units;
		}

		// Takes the units from the city's wounded; false, and nothing taken, when it has too few.
		private bool TakeWounded(int cid, List<KeyValuePair<int, long>> units)
		{
			JsonObject wounded = Obj(Obj(seed, "hospital_data"), "c" + cid);
			if (wounded == null || units.Count == 0)
			{
				return false;
			}
			foreach (KeyValuePair<int, long> unit in units)
			{
				if (Num(wounded["unit" + unit.Key]) < unit.Value)
				{
					return false;
				}
			}
			foreach (KeyValuePair<int, long> unit in units)
			{
				wounded["unit" + unit.Key] = Num(wounded["unit" + unit.Key]) - unit.Value;
			}
			return true;
		}

		// heal.php: cid, gems, instant, ilist, units. Healing costs each troop's healCost and takes
		// its healTime (the seed's serverSetting.healTime formula at base 1); with gems the troops
		// are healed at once. Answers startTime, endTime, queueId.
		private string Php_heal(Dictionary<string, string> form)
		{
			int cid = CityIdOf(form);
			long gems = IntField(form, "gems");
			List<KeyValuePair<int, long>> units = WoundedUnits(form);
			JsonObject player = (JsonObject)seed["player"];
			JsonObject cost = new JsonObject();
			long time = 0;
			for (int i = 0; i <= 5; i++)
			{
				long sum = 0;
				foreach (KeyValuePair<int, long> unit in units)
				{
					JsonObject troop = Obj(Table("troop"), unit.Key.ToString());
					sum += troop == null ? 0 : Num(Obj(troop, "healCost")["a" + i]) * unit.Value;
				}
				cost["a" + i] = sum;
			}
			foreach (KeyValuePair<int, long> unit in units)
			{
				JsonObject troop = Obj(Table("troop"), unit.Key.ToString());
				time += troop == null ? 0 : Num(troop["healTime"]) * unit.Value;
			}
			if (gems > 0 && Num(player["gems"]) < gems)
			{
				return Error("Not enough gems.", 100);
			}
			if (gems == 0 && !Pay(cid, cost, 1))
			{
				return Error("Not enough resources.", 4003);
			}
			if (!TakeWounded(cid, units))
			{
				return Error("There are not that many wounded.", 100);
			}
			JsonObject answer = new JsonObject();
			long now = Now();
			if (gems > 0)
			{
				player["gems"] = Num(player["gems"]) - gems;
				JsonObject troops = Need(Need(seed, "units"), "city" + cid);
				foreach (KeyValuePair<int, long> unit in units)
				{
					troops["unt" + unit.Key] = Num(troops["unt" + unit.Key]) + unit.Value;
				}
			}
			else
			{
				int id = nextHealId++;
				JsonObject entry = new JsonObject();
				entry["status"] = 1;
				entry["startTime"] = now;
				entry["endTime"] = now + time;
				foreach (KeyValuePair<int, long> unit in units)
				{
					entry["unit" + unit.Key] = unit.Value;
				}
				Need(Need(seed, "hospital_queue"), "c" + cid)["q" + id] = entry;
				answer["queueId"] = id;
			}
			answer["startTime"] = now;
			answer["endTime"] = now + (gems > 0 ? 0 : time);
			answer["updateSeed"] = Production();
			return Ok(answer);
		}

		// dismissWounded.php: cid, units. The wounded leave the hospital.
		private string Php_dismissWounded(Dictionary<string, string> form)
		{
			if (!TakeWounded(CityIdOf(form), WoundedUnits(form)))
			{
				return Error("There are not that many wounded.", 100);
			}
			return Ok(new JsonObject());
		}

		// The city's heal queue entry qid (speedupHeal.php, speedupUseGems.php act 14); null when none.
		private JsonObject HealEntry(int cid, string qid)
		{
			return Obj(Obj(Need(seed, "hospital_queue"), "c" + cid), "q" + qid);
		}

		// Healings whose time is up: the troops go back to the city.
		private void FinishHealing(long now)
		{
			foreach (KeyValuePair<string, JsonNode> city in Need(seed, "hospital_queue"))
			{
				JsonObject queue = city.Value as JsonObject;
				if (queue == null)
				{
					continue;
				}
				JsonObject troops = Need(Need(seed, "units"), "city" + city.Key.Substring(1));
				List<string> done = new List<string>();
				foreach (KeyValuePair<string, JsonNode> heal in queue)
				{
					JsonObject entry = (JsonObject)heal.Value;
					if (Num(entry["endTime"]) > now)
					{
						continue;
					}
					foreach (KeyValuePair<string, JsonNode> field in entry)
					{
						if (field.Key.StartsWith("unit"))
						{
							string key = "unt" + field.Key.Substring(4);
							troops[key] = Num(troops[key]) + Num(field.Value);
						}
					}
					done.Add(heal.Key);
				}
				foreach (string key in done)
				{
					queue.Remove(key);
				}
			}
		}
	}
}
