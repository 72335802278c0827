// Stand-in for the game server: a migration to another world that waits to be done. The seed's
// playerMigrateStatus holds it: status 1 while it waits (the client then shows its waiting dialog at
// the start, GameMain.CheckMigrate), the time it is done, and what it took: the migration items
// spent (itemId, itemCount) and the items that cancelling it keeps (cancelCostItemAmt). It waits
// only when the stand-in is started so (StartMigration, the program's --migrating), as a waiting
// migration keeps the player out of the game.
// migrateCancel.php: type GetTicket -> {migrateCostItemAmt, costItemAmt, itemId} (what a cancel
// gives back); type CancelMigrate -> the migration is taken back (status 0) and the items spent,
// less the cost, go back to the player's items.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		private const int ErrNoMigration = 9005;

		// The migration waits: it is done a day from now.
		public void StartMigration()
		{
			JsonObject status = Need(seed, "playerMigrateStatus");
			status["status"] = 1;
			status["migrateTime"] = Now() + 24 * 3600;
		}

		private string Php_migrateCancel(Dictionary<string, string> form)
		{
			JsonObject status = Need(seed, "playerMigrateStatus");
			if (Num(status["status"]) != 1)
			{
				return Error("No migration is waiting.", ErrNoMigration);
			}
			int itemId = (int)Num(status["itemId"]);
			long spent = Num(status["itemCount"]);
			long cost = Num(status["cancelCostItemAmt"]);
			string type = Field(form, "type");
			JsonObject answer = new JsonObject();
			if (type == "GetTicket")
			{
				answer["migrateCostItemAmt"] = spent;
				answer["costItemAmt"] = cost;
				answer["itemId"] = itemId;
				return Ok(answer);
			}
			if (type != "CancelMigrate")
			{
				return Error("Unknown migration request.", 100);
			}
			JsonObject items = Need(seed, "items");
			string key = "i" + itemId;
			items[key] = Num(items[key]) + spent - cost;
			status["status"] = 0;
			status["migrateTime"] = 0;
			answer["itemId"] = itemId;
			answer["count"] = Num(items[key]);
			return Ok(answer);
		}
	}
}
