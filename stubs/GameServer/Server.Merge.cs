// Stand-in for the game server: the server merge. The seed's serverMerge holds the merge (the world
// it merges into, the player's accounts on the merging worlds with the gems each gives back); it is
// forced (forceMerge 1: the client opens the merge menu at the start) only when the stand-in is
// started so (ForceServerMerge, the program's --force-merge), as a forced merge blocks every other job.
// serverMergeChoice.php: serverId (one of the player's accounts, 0 takes the choice back) ->
// {serverId}; the choice is kept in the seed's serverMerge.lastChoiceServerId.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		// Forces the merge: it starts in two days; the account on the player's own world is the
		// player's (level, might, cities).
		public void ForceServerMerge()
		{
			JsonObject merge = Need(seed, "serverMerge");
			JsonObject player = (JsonObject)seed["player"];
			merge["forceMerge"] = 1;
			merge["isOpened"] = 1;
			merge["startTime"] = Now() + 2 * 24 * 3600;
			foreach (JsonNode node in (JsonArray)merge["myServers"])
			{
				if (Num(node["serverId"]) == Num(player["worldId"]))
				{
					node["level"] = Num(player["title"]);
					node["might"] = Num(player["might"]);
					node["cityCount"] = ((JsonArray)seed["cities"]).Count;
				}
			}
		}

		private string Php_serverMergeChoice(Dictionary<string, string> form)
		{
			JsonObject merge = Need(seed, "serverMerge");
			int serverId = IntField(form, "serverId");
			if (Num(merge["forceMerge"]) != 1)
			{
				return Error("This world is not merging.", 100);
			}
			bool known = serverId == 0;
			foreach (JsonNode node in (JsonArray)merge["myServers"])
			{
				known = known || Num(node["serverId"]) == serverId;
			}
			if (!known)
			{
				return Error("You have no account on that world.", 100);
			}
			merge["lastChoiceServerId"] = serverId;
			JsonObject answer = new JsonObject();
			answer["serverId"] = serverId;
			return Ok(answer);
		}
	}
}
