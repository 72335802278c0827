// Stand-in for the Unity player: the host's part. Starts the game at level 0 against the server
// given with --server, then reads typed commands (see Player.Run).
//   dotnet run --project stubs/UnityPlayer -- --server http://127.0.0.1:PORT/
using System;

namespace UnityPlayer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string server = null;
			for (int i = 0; i + 1 < args.Length; i++)
			{
				if (args[i] == "--server")
				{
					server = args[i + 1];
				}
			}
			if (server == null)
			{
				Console.Error.WriteLine("usage: UnityPlayer --server http://127.0.0.1:PORT/");
				return 2;
			}
			Player player = new Player(server);
			// a device: frames at 30 a second of real time, the game's clock in step with the server's
			player.RealTime = true;
			player.Start();
			player.Run(Console.In, Console.Out);
			player.Quit();
			return 0;
		}
	}
}
