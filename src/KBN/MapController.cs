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

		public override void Awake()
		{
			base.Awake();
			avaImp = new MapControllerAVAImp(this);
			if (GameMain.instance().getSeed() != null && GameMain.instance().getSeed()["mapSize"] != null)
				mapSize = _Global.INT32(GameMain.instance().getSeed()["mapSize"]);
			StartCoroutine(GameMain.instance().onLevelLoaded(sceneLevel, this));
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

		public bool isTileProtected(int tileId)
		{
			long t;
			return protectedTiles.TryGetValue("t" + tileId, out t) && t > GameMain.unixtime();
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
			selectedX = wrap(centerX + dx);
			selectedY = wrap(centerY + dy);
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
			repaint(true);
		}

		public override void toBack()
		{
			isFront = false;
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
