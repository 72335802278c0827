// Stand-in for the game server: the player's avatar (seed player.portraitname). changeportrait.php
// takes one Avatar Token (item 2411) for a change to one of the game's default portraits (game data
// ardefaultportrait), a knight of the player's (type 2) or an item portrait (type 3).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		// changeportrait.php: type (1 default portrait, 2 knight, 3 item), kid (the portrait's id,
		// the knight's name, the item), corder (the knight's city) -> portraitname "<type>_<kid>".
		private string Php_changeportrait(Dictionary<string, string> form)
		{
			string type = Field(form, "type");
			string kid = Field(form, "kid");
			JsonObject player = (JsonObject)seed["player"];
			JsonObject items = Need(seed, "items");
			if (type == "1" && Obj(GameData("ardefaultportrait"), kid) == null)
			{
				return Error("No such avatar.", 100);
			}
			if (type != "1" && type != "2" && type != "3")
			{
				return Error("No such avatar.", 100);
			}
			if (Num(items["i2411"]) < 1)
			{
				return Error("You need an Avatar Token.", 100);
			}
			items["i2411"] = Num(items["i2411"]) - 1;
			string portrait = type == "2" ? "2_" + Field(form, "corder") + "_" + kid : type + "_" + kid;
			player["portraitname"] = portrait;
			JsonObject answer = new JsonObject();
			answer["portraitname"] = portrait;
			return Ok(answer);
		}
	}
}
