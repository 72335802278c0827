// Part of the game-server stand-in: the castle's requests (see Server.cs).
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		// getCityWilds.php: the wilds the city holds (the seed's wilderness.city<cid>, tile key ->
		// tile).
		private string Php_getCityWilds(Dictionary<string, string> form)
		{
			JsonObject wilds = Need(Need(seed, "wilderness"), "city" + CityIdOf(form));
			JsonObject answer = new JsonObject();
			answer["wilderness"] = wilds.DeepClone();
			return Ok(answer);
		}

		// abandonWilderness.php: tid, x, y, cid. The city lets go of its wild: the tile leaves the
		// seed's wilderness.city<cid>.
		private string Php_abandonWilderness(Dictionary<string, string> form)
		{
			JsonObject wilds = Need(Need(seed, "wilderness"), "city" + CityIdOf(form));
			string key = "t" + IntField(form, "tid");
			if (wilds[key] == null)
			{
				return Error("The city does not hold that wild.", 100);
			}
			wilds.Remove(key);
			JsonObject answer = new JsonObject();
			answer["updateSeed"] = Production();
			return Ok(answer);
		}
	}
}
