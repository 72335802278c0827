// Stand-in for the Unity player: the host's part and no more. It points the client's server
// setting at the given address, registers each level's root objects (scenes are not written: a
// level is the list of named objects and the game components on them), loads level 0 and runs
// frames. Commands: frames N, screen, click TEXT, click X Y, drag X1 Y1 X2 Y2 (press, hold 0.6
// s, move, release: EngineHost.Drag), type TEXT (the phone's keyboard, or the focused text
// field; \b deletes a character), quit. The Player ends, as the app on a device does, once the
// game calls Application.Quit.
// RealTime (the Player program sets it): frames run at 30 a second of real time, each advancing
// the game's time by the real time since the last (as Unity's Time.deltaTime on a device, capped
// at Time.maximumDeltaTime), and frames go on while the Player waits for a command, so the
// game's clock (its one-second timer) keeps step with the server's. Off (tests): frames run as
// fast as they can at 1/30 s of game time each, waiting only while a request is pending (for its
// answer, up to a second a frame).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;

namespace UnityPlayer
{
	public class Player
	{
		// level index -> scene name and its root objects: object name -> component type names
		private static readonly object[][] Levels =
		{
			new object[] { 0, "Loading", new string[][] { new string[] { "Loading", "Loading" } } },
			new object[] { 1, "GameMain", new string[][] { new string[] { "GameMain", "GameMain" }, new string[] { "MenuMgr", "MenuMgr" }, new string[] { "InstanceHolder", "InstanceHolder" }, new string[] { "Main Camera", "UnityEngine.Camera" } } },
			new object[] { 2, "City", new string[][] { new string[] { "cityCamera", "UnityEngine.Camera" }, new string[] { "City", "UnityEngine.Renderer", "CityController" } } },
			new object[] { 3, "Fields", new string[][] { new string[] { "fieldCamera", "UnityEngine.Camera" }, new string[] { "Field", "FieldsController" } } },
			new object[] { 4, "Map", new string[][] { new string[] { "mapCamera", "UnityEngine.Camera" }, new string[] { "InfoTipsBar", "KBN.InfoTipsBar" }, new string[] { "Map", "KBN.MapController" }, new string[] { "MapMoveAnimMgr", "MapMoveAnimMgr" } } },
			new object[] { 5, "CampaignMap", new string[][] { new string[] { "CampaignMapCamera", "UnityEngine.Camera" }, new string[] { "CampaignMap", "UnityPlayer.CampaignSlots", "CampaignMapController" } } },
			new object[] { 6, "ChapterMap", new string[][] { new string[] { "ChapterMapCamera", "UnityEngine.Camera" }, new string[] { "ChapterMap", "UnityPlayer.ChapterSlots", "ChapterMapController" } } },
			new object[] { 7, "HeroExplore", new string[][] { new string[] { "HeroExplore", "HeroExploreController" } } },
			new object[] { 8, "AllianceBoss", new string[][] { new string[] { "AllianceBoss", "AllianceBoss", "UnityPlayer.AllianceBossScene" } } },
			new object[] { 9, "Map2", new string[][] { new string[] { "mapCamera", "UnityEngine.Camera" }, new string[] { "InfoTipsBar", "KBN.InfoTipsBar" }, new string[] { "Map2", "KBN.MapController" } } },
		};

		private readonly string server;

		// frames paced to real time (see the top)
		public bool RealTime;
		private System.Diagnostics.Stopwatch clock;
		private double lastFrame;
		private BlockingCollection<string> lines;

		public Player(string server)
		{
			this.server = server;
		}

		public void Start()
		{
			KBN.UnityNet.setServerAddress(KBN.UnityNet.URL_US_OFFICIAL, server);
			foreach (object[] level in Levels)
			{
				string[][] roots = (string[][])level[2];
				int index = (int)level[0];
				// Unlike Unity's player, which loads a level from its built scene file, a level
				// here is only the root objects this delegate makes, with the few inspector
				// settings it sets by hand.
				EngineHost.RegisterLevel(index, (string)level[1], delegate
				{
					List<GameObject> made = CreateRoots(roots);
					if (index == 1)
					{
						// the game scene's camera, GameMain's CurrentCamera in the scene
						made[0].GetComponent<GameMain>().CurrentCamera = made[3].GetComponent<Camera>();
					}
					if (index == 2)
					{
						made[0].AddComponent<CitySlots>();
						CitySlots.PlaceGround(made[1].transform, made[0].GetComponent<Camera>(), 0, CitySlots.Count);
					}
					if (index == 3)
					{
						CitySlots fields = made[0].AddComponent<CitySlots>();
						fields.first = 100;
						fields.count = 40;
						CitySlots.PlaceGround(made[1].transform, made[0].GetComponent<Camera>(), 100, 40);
					}
					if (index == 4)
					{
						// the map scene's march animations: their troop prefab
						GameObject troop = new GameObject("Troop");
						troop.AddComponent<KBN.MapMoveAnim>();
						made[3].GetComponent<MapMoveAnimMgr>().troopObjPrefab = troop;
					}
					if (index == 0)
					{
						// the loading scene's inspector setting: its Loading offers the server list
						made[0].GetComponent<Loading>().showDebugServers = true;
					}
				});
			}
			// the phone lets the game notify the player: its native side records the kinds of
			// notification allowed (all four), as SendPushToKen reports them for Android
			if (!PlayerPrefs.HasKey("PUSH_TYPE"))
			{
				PlayerPrefs.SetInt("PUSH_TYPE", 15);
			}
			Application.LoadLevel(0);
			Frames(1);
		}

		private static List<GameObject> CreateRoots(string[][] roots)
		{
			List<GameObject> made = new List<GameObject>();
			foreach (string[] root in roots)
			{
				List<Type> components = new List<Type>();
				for (int i = 1; i < root.Length; i++)
				{
					Type type = typeof(KBN.UnityNet).Assembly.GetType(root[i]);
					if (type == null)
					{
						type = typeof(GameObject).Assembly.GetType(root[i]);
					}
					if (type == null)
					{
						type = typeof(Player).Assembly.GetType(root[i]);
					}
					if (type == null)
					{
						throw new InvalidOperationException("no component type " + root[i]);
					}
					components.Add(type);
				}
				made.Add(EngineHost.CreateSceneObject(root[0], components.ToArray()));
			}
			return made;
		}

		// Runs n frames. Off real time, while a request or a level load is pending, a frame also
		// waits a little real time, and for a pending request's answer (up to a second), so that
		// the server's answers arrive within the frames they are awaited in however busy the
		// machine is.
		public void Frames(int n)
		{
			for (int i = 0; i < n; i++)
			{
				if (RealTime)
				{
					Pace();
				}
				EngineHost.Frame();
				// Unlike Unity's player, which never holds a frame back for a web request, a frame
				// off real time waits here for a pending answer, so the answer lands in a known
				// frame.
				if (!RealTime && EngineHost.Busy)
				{
					Thread.Sleep(5);
					System.Diagnostics.Stopwatch waited = System.Diagnostics.Stopwatch.StartNew();
					while (EngineHost.RequestsPending && waited.ElapsedMilliseconds < 1000)
					{
						Thread.Sleep(1);
					}
				}
			}
		}

		// Waits for the next frame's turn (30 a second) and gives the frame the real time since the
		// last one.
		private void Pace()
		{
			const double frameTime = 1.0 / 30.0;
			if (clock == null)
			{
				clock = System.Diagnostics.Stopwatch.StartNew();
				lastFrame = 0;
				EngineHost.FrameStep = (float)frameTime;
				return;
			}
			double wait = lastFrame + frameTime - clock.Elapsed.TotalSeconds;
			if (wait > 0)
			{
				Thread.Sleep((int)Math.Ceiling(wait * 1000));
			}
			double now = clock.Elapsed.TotalSeconds;
			EngineHost.FrameStep = (float)Math.Min(now - lastFrame, Time.maximumDeltaTime);
			lastFrame = now;
		}

		public string Screen()
		{
			StringWriter text = new StringWriter();
			// A control drawn again in the same frame at the same place (the same line) shows once
			// on a screen, so it is listed once.
			HashSet<string> listed = new HashSet<string>();
			foreach (DrawnControl control in EngineHost.DrawList)
			{
				if (control.visible && (control.text.Length > 0 || control.interactive) && listed.Add(control.ToString()))
				{
					text.WriteLine(control.ToString());
				}
			}
			return text.ToString();
		}

		public bool Click(string text)
		{
			return EngineHost.ClickText(text);
		}

		public void Click(float x, float y)
		{
			EngineHost.Click(x, y);
		}

		public void Type(string text)
		{
			EngineHost.Type(text);
		}

		// The next command. In real time the game runs on while the Player waits for it, as on a
		// device.
		private string NextLine(TextReader input)
		{
			if (!RealTime)
			{
				return input.ReadLine();
			}
			if (lines == null)
			{
				lines = new BlockingCollection<string>();
				Thread reader = new Thread(delegate()
				{
					string read;
					while ((read = input.ReadLine()) != null)
					{
						lines.Add(read);
					}
					lines.CompleteAdding();
				});
				reader.IsBackground = true;
				reader.Start();
			}
			string line;
			while (!lines.TryTake(out line))
			{
				if (lines.IsCompleted || EngineHost.QuitRequested)
				{
					return null;
				}
				Frames(1);
			}
			return line;
		}

		public void Quit()
		{
			EngineHost.Shutdown();
		}

		public void Run(TextReader input, TextWriter output)
		{
			string line;
			while (!EngineHost.QuitRequested && (line = NextLine(input)) != null)
			{
				line = line.Trim();
				int space = line.IndexOf(' ');
				string command = space < 0 ? line : line.Substring(0, space);
				string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
				switch (command)
				{
					case "":
						break;
					case "frames":
						Frames(rest.Length == 0 ? 1 : int.Parse(rest));
						break;
					case "screen":
						output.Write(Screen());
						break;
					case "click":
						string[] xy = rest.Split(' ');
						float x, y;
						if (xy.Length == 2 && float.TryParse(xy[0], out x) && float.TryParse(xy[1], out y))
						{
							Click(x, y);
						}
						else if (!Click(rest))
						{
							output.WriteLine("nothing drawn reads \"" + rest + "\"");
							break;
						}
						Frames(2);
						break;
					case "drag":
						string[] xyxy = rest.Split(' ');
						float x1, y1, x2, y2;
						if (xyxy.Length != 4 || !float.TryParse(xyxy[0], out x1) || !float.TryParse(xyxy[1], out y1) || !float.TryParse(xyxy[2], out x2) || !float.TryParse(xyxy[3], out y2))
						{
							output.WriteLine("drag X1 Y1 X2 Y2");
							break;
						}
						EngineHost.Drag(x1, y1, x2, y2);
						Frames(EngineHost.DragFrames(EngineHost.DragHold, 10) + 2);
						break;
					case "type":
						// "\b" typed is the keyboard's backspace, a closing "\n" its Done
						Type(rest.Replace("\\b", "\b").Replace("\\n", "\n"));
						Frames(1);
						break;
					case "quit":
						return;
					default:
						output.WriteLine("commands: frames N, screen, click TEXT, click X Y, type TEXT, quit");
						break;
				}
				output.Flush();
			}
		}
	}
}
