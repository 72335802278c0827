using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// The world map scene (level 4, and level 9 for the AVA map). It keeps the map position the
	// player looks at, asks the server for the tiles of the blocks around it
	// (fetchMapTilesForPlayer.php) and answers a touch with the tile under it.
	[Serializable]
	public class MapController : GestureController
	{
		public const int BLOCK_SIZE = 5;
		public const float TILE_SCREEN_SIZE = 64f;

		public GameObject tileInfoPopUp;
		public int sceneLevel = 4;
		public int mapSize = 800;
		public int viewBlocks = 2;

		[NonSerialized] public MapControllerAVAImp avaImp;
		[NonSerialized] protected int centerX = 1;
		[NonSerialized] protected int centerY = 1;
		[NonSerialized] protected int highlightX = -1;
		[NonSerialized] protected int highlightY = -1;
		[NonSerialized] protected int selectedX = -1;
		[NonSerialized] protected int selectedY = -1;
		[NonSerialized] protected InfoTipsBar tipBar;
		[NonSerialized] protected float tipBarTime;
		[NonSerialized] protected bool showTileLevel;
		[NonSerialized] protected bool cloudMaskEnabled = true;
		[NonSerialized] protected bool tournamentInfoShown;
		[NonSerialized] protected bool avaMarchLineInfoShown;
		[NonSerialized] protected bool isFront = true;
		[NonSerialized] protected bool worldMapReady;
		[NonSerialized] protected bool requesting;
		[NonSerialized] protected Hashtable tiles = new Hashtable();
		[NonSerialized] protected Dictionary<string, long> protectedTiles = new Dictionary<string, long>();
		[NonSerialized] protected Dictionary<string, int> tileResourceStates = new Dictionary<string, int>();
		[NonSerialized] protected bool centred;

		// Where the map shows its tiles on screen (between the main chrome's top and bottom bars),
		// TILE_SCREEN_SIZE a tile, the view centre in the middle; the map draws behind the menus.
		public Rect tileArea = new Rect(0, 100, 640, 704);
		public int guiDepth = 100;

		public override void Awake()
		{
			base.Awake();
			avaImp = new MapControllerAVAImp(this);
			if (tileInfoPopUp == null)
			{
				// the scene's tile pop-up, or one of the map's own
				tileInfoPopUp = GameObject.Find("TileInfoPopUp");
				if (tileInfoPopUp == null)
				{
					tileInfoPopUp = new GameObject("TileInfoPopUp");
					tileInfoPopUp.AddComponent(typeof(TileInfoPopUp));
				}
			}
			if (GameMain.instance().getSeed() != null && GameMain.instance().getSeed()["mapSize"] != null)
				mapSize = _Global.INT32(GameMain.instance().getSeed()["mapSize"]);
			StartCoroutine(GameMain.instance().onLevelLoaded(sceneLevel, this));
			// the scene's march animations (the troops on the map; a rally's fight lets its way home show)
			MapMoveAnimMgr moves = (MapMoveAnimMgr)FindObjectOfType(typeof(MapMoveAnimMgr));
			if (moves != null && GameMain.instance().getSeed() != null)
				moves.init();
		}

		public int CenterX
		{
			get { return centerX; }
		}

		public int CenterY
		{
			get { return centerY; }
		}

		public int SelectedX
		{
			get { return selectedX; }
		}

		public int SelectedY
		{
			get { return selectedY; }
		}

		public bool ShowTileLevel
		{
			get { return showTileLevel; }
		}

		public bool CloudMaskEnabled
		{
			get { return cloudMaskEnabled; }
		}

		public bool WorldMapReady
		{
			get { return worldMapReady; }
		}

		public HashObject getTile(int x, int y)
		{
			return tiles["l_" + x + "_t_" + y] as HashObject;
		}

		protected int wrap(int v)
		{
			if (mapSize <= 0)
				return v;
			int r = (v - 1) % mapSize;
			if (r < 0)
				r += mapSize;
			return r + 1;
		}

		public void setTipBar(InfoTipsBar bar, float time)
		{
			tipBar = bar;
			tipBarTime = time;
			if (tipBar != null)
				tipBar.Init();
		}

		protected void showTip(string content)
		{
			if (tipBar == null)
				return;
			tipBar.setInfoContent(content);
			tipBar.StopTime = tipBarTime;
			tipBar.Show();
		}

		// Moves the view to the tile (x, y) and loads the blocks around it.
		public void search(int x, int y)
		{
			centerX = wrap(x);
			centerY = wrap(y);
			fetchTiles(false);
		}

		public void setSearchedTileToHighlight(int x, int y)
		{
			highlightX = wrap(x);
			highlightY = wrap(y);
		}

		public bool isHighlighted(int x, int y)
		{
			return x == highlightX && y == highlightY;
		}

		// The names of the blocks (BLOCK_SIZE x BLOCK_SIZE tiles) around the view centre.
		protected string getBlockList()
		{
			int bx = ((centerX - 1) / BLOCK_SIZE) * BLOCK_SIZE;
			int by = ((centerY - 1) / BLOCK_SIZE) * BLOCK_SIZE;
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			for (int i = -viewBlocks; i <= viewBlocks; i++)
			{
				for (int j = -viewBlocks; j <= viewBlocks; j++)
				{
					int x = bx + i * BLOCK_SIZE;
					int y = by + j * BLOCK_SIZE;
					if (mapSize > 0)
					{
						x = ((x % mapSize) + mapSize) % mapSize;
						y = ((y % mapSize) + mapSize) % mapSize;
					}
					if (sb.Length > 0)
						sb.Append(",");
					sb.Append("bl_" + x + "_bt_" + y);
				}
			}
			return sb.ToString();
		}

		protected void fetchTiles(bool changedOnly)
		{
			if (requesting)
				return;
			requesting = true;
			WWWForm form = new WWWForm();
			form.AddField("blocks", getBlockList());
			form.AddField("changed", changedOnly ? "1" : "0");
			UnityNet.shortRequest("fetchMapTilesForPlayer.php", form, new Action<HashObject>(onTilesOk), new Action<string, string>(onTilesError));
			// the world bosses standing on the map
			WorldBossController.instance().ReqWorldBossList();
		}

		private void onTilesOk(HashObject result)
		{
			requesting = false;
			if (result == null)
				return;
			HashObject data = result["data"];
			if (data != null && data.Table != null)
			{
				foreach (DictionaryEntry e in data.Table)
				{
					tiles[e.Key] = e.Value;
					HashObject tile = e.Value as HashObject;
					if (tile != null && tile["tileResourceState"] != null)
						tileResourceStates[(string)e.Key] = _Global.INT32(tile["tileResourceState"]);
				}
			}
			repaint(false);
		}

		private void onTilesError(string errorMessage, string errorCode)
		{
			requesting = false;
			_Global.Log("MapController fetch tiles failed: " + errorMessage + " " + errorCode);
		}

		// Redraws the map from the known tiles; with reload, asks the server for them again.
		public void repaint(bool reload)
		{
			if (reload)
			{
				fetchTiles(true);
				return;
			}
			List<string> expired = new List<string>();
			long now = GameMain.unixtime();
			foreach (KeyValuePair<string, long> p in protectedTiles)
			{
				if (p.Value <= now)
					expired.Add(p.Key);
			}
			for (int i = 0; i < expired.Count; i++)
				protectedTiles.Remove(expired[i]);
		}

		public void reqWorldMapOk()
		{
			worldMapReady = true;
			repaint(true);
		}

		public Dictionary<string, int> getTilesResourceStatesInfoDic(bool fromCache)
		{
			if (!fromCache)
				fetchTiles(true);
			return tileResourceStates;
		}

		public void updateTileProtectionCover(int tileId, int tileType, int userId, long protectTime)
		{
			protectedTiles["t" + tileId] = protectTime;
		}

		public void toggleShowTileLevel()
		{
			showTileLevel = !showTileLevel;
		}

		public void showTournamentInfo()
		{
			tournamentInfoShown = true;
			repaint(true);
		}

		public void showAVAMarchLineInfo()
		{
			avaMarchLineInfoShown = !avaMarchLineInfoShown;
		}

		public void setCloudMaskEnabled(bool enabled)
		{
			cloudMaskEnabled = enabled;
		}

		public void moveCityTo(int x, int y)
		{
			MoveCityAni(x, y);
		}

		// The player's city has moved to (x, y): the view follows it.
		public void MoveCityAni(int x, int y)
		{
			search(x, y);
			setSearchedTileToHighlight(x, y);
		}

		public void onGotoAVA()
		{
			tiles.Clear();
			tileResourceStates.Clear();
			worldMapReady = false;
		}

		public void onGotoCampaign()
		{
			if (tileInfoPopUp != null)
			{
				TileInfoPopUp tp = tileInfoPopUp.GetComponent("TileInfoPopUp") as TileInfoPopUp;
				if (tp != null && tp.IsDisplaying())
					tp.dismiss();
			}
		}

		// The tile under the screen point pos (the view centre is the centre of viewRect).
		public void hit(Vector2 pos)
		{
			if (!isFront)
				return;
			float cx = viewRect.x + viewRect.width / 2f;
			float cy = viewRect.y + viewRect.height / 2f;
			int dx = Mathf.RoundToInt((pos.x - cx) / TILE_SCREEN_SIZE);
			int dy = Mathf.RoundToInt((pos.y - cy) / TILE_SCREEN_SIZE);
			hitTile(centerX + dx, centerY + dy, pos);
		}

		// The player touched the tile (x, y): its coordinates and level in the tip bar, its
		// pop-up with what stands there and what the player may do.
		public void hitTile(int x, int y, Vector2 pos)
		{
			selectedX = wrap(x);
			selectedY = wrap(y);
			// a world boss: the chrome's World Boss button opens it
			PBMsgWorldBossSocket.PBMsgWorldBossSocket boss = WorldBossController.instance().GetBossAt(selectedX, selectedY);
			if (boss != null)
			{
				showTip("(" + selectedX + "," + selectedY + ")");
				WorldBossController.instance().SelectBoss(boss);
				return;
			}
			HashObject tile = getTile(selectedX, selectedY);
			string info = "(" + selectedX + "," + selectedY + ")";
			if (tile != null && tile["tileLevel"] != null)
				info += " Lv " + _Global.INT32(tile["tileLevel"]);
			showTip(info);
			if (tileInfoPopUp != null)
			{
				TileInfoPopUp tp = tileInfoPopUp.GetComponent("TileInfoPopUp") as TileInfoPopUp;
				if (tp != null)
					tp.show(selectedX, selectedY, tile);
			}
		}

		public override void toFront()
		{
			isFront = true;
			base.toFront();
			if (!centred)
			{
				// the first look at the map is at the player's city
				centred = true;
				Vector2 city = GameMain.instance().getCurCityCoor(GameMain.instance().getCurCityId());
				if (city.x > 0 && city.y > 0)
				{
					centerX = wrap((int)city.x);
					centerY = wrap((int)city.y);
					setSearchedTileToHighlight(centerX, centerY);
					fetchTiles(false);
					return;
				}
			}
			repaint(true);
		}

		// The tiles around the view centre that fit the tile area: columns and rows each side.
		public int ViewColumns
		{
			get { return (int)(tileArea.width / TILE_SCREEN_SIZE); }
		}

		public int ViewRows
		{
			get { return (int)(tileArea.height / TILE_SCREEN_SIZE); }
		}

		// The screen rect of the tile (dx, dy) away from the view centre.
		public Rect TileRect(int dx, int dy)
		{
			float cx = tileArea.x + tileArea.width / 2f;
			float cy = tileArea.y + tileArea.height / 2f;
			return new Rect(cx + dx * TILE_SCREEN_SIZE - TILE_SCREEN_SIZE / 2f, cy + dy * TILE_SCREEN_SIZE - TILE_SCREEN_SIZE / 2f, TILE_SCREEN_SIZE, TILE_SCREEN_SIZE);
		}

		// What a tile shows: a world boss its name and blood, a city its name (the player's own
		// marked), a wild its kind and level.
		public string TileText(int x, int y)
		{
			PBMsgWorldBossSocket.PBMsgWorldBossSocket boss = WorldBossController.instance().GetBossAt(x, y);
			if (boss != null)
			{
				DataTable.WorldBoss bossType = GameMain.GdsManager.GetGds<GDS_WorldBoss>().GetItemById(boss.bossTypeId);
				return (bossType == null ? Datas.getArString("WorldBoss.Title") : Datas.getArString(bossType.Boss_name)) + " " + boss.blood / 100f + "%";
			}
			HashObject tile = getTile(x, y);
			if (tile == null)
				return string.Empty;
			int type = _Global.INT32(tile["tileType"]);
			if (type == 51 || _Global.INT32(tile["tileUserId"]) != 0)
				return _Global.GetString(tile["cityName"] != null ? tile["cityName"] : tile["userName"]);
			return MapView.instance().TileTypeNames[type.ToString()] + " " + _Global.INT32(tile["tileLevel"]);
		}

		// Moves the view by (dx, dy) tiles and loads what comes into sight.
		public void moveView(int dx, int dy)
		{
			search(centerX + dx, centerY + dy);
		}

		// The world map as the player sees it: one button a tile in the tile area (a click is a
		// hit on that tile: the tile's pop-up), the view's centre coordinates and buttons that
		// move the view. Only while the map is in front and no menu lies over it.
		public virtual void OnGUI()
		{
			if (!isFront || GameMain.instance() == null || GameMain.instance().getScenceLevel() != sceneLevel)
				return;
			if (MenuMgr.getInstance() == null || !MenuMgr.getInstance().CanTouchMap())
				return;
			GUI.depth = guiDepth;
			int cols = ViewColumns / 2;
			int rows = ViewRows / 2;
			for (int dy = -rows; dy <= rows; dy++)
			{
				for (int dx = -cols; dx <= cols; dx++)
				{
					int x = wrap(centerX + dx);
					int y = wrap(centerY + dy);
					Rect r = TileRect(dx, dy);
					if (!tileArea.Contains(new Vector2(r.x + 1, r.y + 1)) || !tileArea.Contains(new Vector2(r.xMax - 1, r.yMax - 1)))
						continue;
					string text = TileText(x, y);
					if (isHighlighted(x, y))
						text = "[" + text + "]";
					if (GUI.Button(r, text))
						hitTile(x, y, new Vector2(r.center.x, r.center.y));
				}
			}
			GUI.Label(new Rect(tileArea.xMax - 140, tileArea.y + 160, 130, 30), "(" + centerX + "," + centerY + ")");
			if (GUI.Button(new Rect(tileArea.x + tileArea.width / 2 - 30, tileArea.y + 160, 60, 30), "^"))
				moveView(0, -BLOCK_SIZE);
			if (GUI.Button(new Rect(tileArea.x + tileArea.width / 2 - 30, tileArea.yMax - 88, 60, 30), "v"))
				moveView(0, BLOCK_SIZE);
			if (GUI.Button(new Rect(tileArea.x, tileArea.y + tileArea.height / 2 - 30, 30, 60), "<"))
				moveView(-BLOCK_SIZE, 0);
			if (GUI.Button(new Rect(tileArea.xMax - 30, tileArea.y + tileArea.height / 2 - 30, 30, 60), ">"))
				moveView(BLOCK_SIZE, 0);
			// the tile's pop-up over the tiles
			if (tileInfoPopUp != null)
			{
				TileInfoPopUp tp = tileInfoPopUp.GetComponent("TileInfoPopUp") as TileInfoPopUp;
				if (tp != null)
					tp.DrawPopup();
			}
		}

		public override void toBack()
		{
			isFront = false;
			WorldBossController.instance().HideBossSelect();
			onGotoCampaign();
			base.toBack();
		}

		public override void Unload()
		{
			tiles.Clear();
			protectedTiles.Clear();
			tileResourceStates.Clear();
			base.Unload();
		}
	}
}
