// Stand-in for the game server: starts Server on the loopback port given on the command line.
//   dotnet run --project stubs/GameServer -- [--force-merge] [--migrating] [--new-player] [--offer-popup] [--beginner] PORT
// --force-merge: the seed's server merge is forced (the client opens the merge menu at the start).
// --migrating: the player's migration to another world waits (the client's waiting dialog at the start).
// --new-player: the player has not finished the tutorial.
// --offer-popup: the seed's offers pop up by themselves after the start (OfferPopMenu).
// --beginner: the player's beginner protection runs, in its last 12 hours (the offer to extend it).
using System;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[args.Length - 1]) : 8080;
			Server server = new Server(port, Server.DefaultDataDir());
			server.NewPlayer = Array.IndexOf(args, "--new-player") >= 0;
			server.Beginner = Array.IndexOf(args, "--beginner") >= 0;
			server.Start();
			if (Array.IndexOf(args, "--force-merge") >= 0)
			{
				server.ForceServerMerge();
			}
			if (Array.IndexOf(args, "--migrating") >= 0)
			{
				server.StartMigration();
			}
			if (Array.IndexOf(args, "--offer-popup") >= 0)
			{
				server.PopUpOffers();
			}
			Console.WriteLine("game server stand-in on " + server.Url + " (Ctrl+C stops it)");
			Console.CancelKeyPress += delegate { server.Stop(); };
			server.Wait();
			return 0;
		}
	}
}
