using System;
using UnityEngine;

namespace KBN
{
	// The pop-up of the world map that tells what stands on the tile the player touched: a title,
	// up to five lines about the owner, and the buttons of what the player may do there (the AVA
	// map's TileInfoPopUpAVAImp fills them for its tiles).
	[Serializable]
	public class TileInfoPopUp : MonoBehaviour
	{
		// What the pop-up (and the player profile) shows of the tile and its owner.
		public class DetailInfo
		{
			public int x;
			public int y;
			public string tileUserId;
			public string userName;
			public string userLevel;
			public string might;
			public string allianceName;
			public string allianceDip;
			public string avatar;
			public string badge;
			public string desc;
		}

		// What TileTroopMenu shows of a tile: its title, its coordinates, and the troops that stand
		// there (Attack.TileTroopInfo items), or for a Carmot tile the collecting troops it asks for.
		public class TileTroopMenuParam
		{
			public string title;
			public int coordX;
			public int coordY;
			public bool isCarmot;
			public UnityScript.Lang.Array troopList = new UnityScript.Lang.Array();
		}

		/// <summary>
		/// In GUI coordinates; the lines, buttons and close button are placed inside it.
		/// </summary>
		public Rect popupRect = new Rect(20, 430, 600, 300);

		public Label title;
		public Label label1;
		public Label label2;
		public Label label3;
		public Label label4;
		public Label label5;
		public Label l_topRight;
		public Label sharedIcon;
		public Label loadingIndicator;
		public Button label1Btn;
		public Button topRightBtn;
		public Button moveCityIcon;
		public Button shareBtn;
		public Button shareBtn2;
		public Button bottomBtn1;
		public Button bottomBtn2;
		// Bookmarks the tile (Bookmark.setLocation): the coordinate bar's bookmarks list it.
		public Button bookmarkBtn;
		public Button avaBtn1;
		public Button avaBtn2;
		public Button avaBtn3;

		[NonSerialized] public DetailInfo detailInfo = new DetailInfo();
		[NonSerialized] public HashObject tileUserInfo;

		[NonSerialized] protected bool displaying;
		[NonSerialized] protected bool bogTile;
		[NonSerialized] protected bool avaProgressBarShown;
		[NonSerialized] protected int tileX;
		[NonSerialized] protected int tileY;
		[NonSerialized] protected HashObject tileData;
		[NonSerialized] protected NavigatorController myNavigator;

		public int TileX
		{
			get { return tileX; }
		}

		public int TileY
		{
			get { return tileY; }
		}

		public HashObject TileData
		{
			get { return tileData; }
		}

		public bool IsBog
		{
			get { return bogTile; }
		}

		public bool IsAVAProgressBarShown
		{
			get { return avaProgressBarShown; }
		}

		public bool IsDisplaying()
		{
			return displaying;
		}

		public NavigatorController getmyNacigator()
		{
			return myNavigator;
		}

		private UIObject[] allItems()
		{
			// Also the draw order in DrawPopup: later entries draw over earlier ones.
			return new UIObject[] { title, label1, label2, label3, label4, label5, l_topRight, sharedIcon, loadingIndicator,
				label1Btn, topRightBtn, moveCityIcon, shareBtn, shareBtn2, bottomBtn1, bottomBtn2, bookmarkBtn, avaBtn1, avaBtn2, avaBtn3 };
		}

		// Hides every line and button (before the tile's own are shown).
		public void hideAll()
		{
			UIObject[] items = allItems();
			for (int i = 0; i < items.Length; i++)
			{
				if (items[i] != null)
					items[i].SetVisible(false);
			}
			// Cleared here too, so a new tile never inherits the AVA bar of the last one.
			avaProgressBarShown = false;
		}

		// The tile is a bog: nothing stands there, only its name shows.
		public void bog()
		{
			hideAll();
			// Set after hideAll; show resets it to false before deciding whether the tile is a
			// bog.
			bogTile = true;
			if (title != null)
			{
				title.txt = Datas.getArString("Common.Bog");
				title.SetVisible(true);
			}
		}

		// The AVA tile's score bar (TileInfoPopUpAVAImp gives the progress).
		public void showAVAProgressBar()
		{
			// Only raises the flag; hideAll and dismiss clear it.
			avaProgressBarShown = true;
		}

		// Rects for the lines and buttons the prefab gave none (inside popupRect).
		private void layoutDefaults()
		{
			// Creates the widgets the later code writes to without a null check. label5, label1Btn
			// and the others may stay null, and the loops skip them.
			if (title == null) title = new Label();
			if (label1 == null) label1 = new Label();
			if (label2 == null) label2 = new Label();
			if (label3 == null) label3 = new Label();
			if (label4 == null) label4 = new Label();
			if (bottomBtn1 == null) bottomBtn1 = new Button();
			if (bottomBtn2 == null) bottomBtn2 = new Button();
			if (bookmarkBtn == null) bookmarkBtn = new Button();
			Label[] lines = new Label[] { title, label1, label2, label3, label4, label5 };
			for (int i = 0; i < lines.Length; i++)
			{
				if (lines[i] != null && lines[i].rect.width <= 0f)
					lines[i].rect = new Rect(20, 20 + i * 36, popupRect.width - 140, 34);
			}
			// A width of 0 or less marks a rect the prefab left unset; a set rect is kept.
			if (bottomBtn1 != null && bottomBtn1.rect.width <= 0f)
				bottomBtn1.rect = new Rect(20, popupRect.height - 70, 180, 56);
			if (bottomBtn2 != null && bottomBtn2.rect.width <= 0f)
				bottomBtn2.rect = new Rect(210, popupRect.height - 70, 180, 56);
			// Three buttons 180 wide at x 20, 210 and 400, 10 apart, ending at 580 inside the
			// 600-wide pop-up. bookmarkBtn was created above, so it needs no null check.
			if (bookmarkBtn.rect.width <= 0f)
				bookmarkBtn.rect = new Rect(400, popupRect.height - 70, 180, 56);
			if (topRightBtn == null) topRightBtn = new Button();
			if (topRightBtn.rect.width <= 0f)
				topRightBtn.rect = new Rect(popupRect.width - 170, 80, 150, 56);
		}

		// What the player may do at a tile that is not the player's own: attack it, scout it
		// (each opens the march menu for the tile with that march type).
		private void showMarchButtons()
		{
			if (bottomBtn1 != null)
			{
				bottomBtn1.txt = Datas.getArString("Common.Attack");
				bottomBtn1.clickParam = MarchType.MARCH_TYPE_ATTACK;
				bottomBtn1.OnClick = new Action<object>(onMarch);
				bottomBtn1.SetVisible(true);
			}
			if (bottomBtn2 != null)
			{
				bottomBtn2.txt = Datas.getArString("Common.Scout");
				bottomBtn2.clickParam = MarchType.MARCH_TYPE_SCOUT;
				bottomBtn2.OnClick = new Action<object>(onMarch);
				bottomBtn2.SetVisible(true);
			}
		}

		// A rally on another lord's city (the march menu's rally time, MarchType.MARCH_TYPE_RALLY_ATTACK):
		// for a member of an alliance whose city has a war hall (building type 24).
		private void showRallyButton()
		{
			// An alliance id of 0 means no alliance; a max war hall level of 0 or less means none
			// is built. Either way the button stays hidden.
			if (_Global.INT32(GameMain.instance().getSeed()["player"]["allianceId"]) == 0 || Building.instance().getMaxLevelForType(BuildingType.WAR_HALL) <= 0)
				return;
			topRightBtn.txt = Datas.getArString("WarHall.Rally");
			topRightBtn.clickParam = MarchType.MARCH_TYPE_RALLY_ATTACK;
			topRightBtn.OnClick = new Action<object>(onMarch);
			topRightBtn.SetVisible(true);
		}

		private void showBookmarkButton()
		{
			bookmarkBtn.txt = Datas.getArString("Common.Bookmark");
			bookmarkBtn.OnClick = new Action<object>(onBookmark);
			bookmarkBtn.SetVisible(true);
		}

		// The tile joins the bookmarks under the name of what stands there.
		private void onBookmark(object param)
		{
			if (tileData == null)
				return;
			// Taken now, along with the id and coordinates, because the callbacks run after the
			// server replies, when tileData may be cleared or another tile shown.
			string name = tileData["cityName"] != null ? _Global.GetString(tileData["cityName"]) : MapView.instance().TileTypeNames[_Global.INT32(tileData["tileType"]).ToString()];
			UnityScript.Lang.Array types = new UnityScript.Lang.Array();
			types.Add(0);
			types.Add(0);
			types.Add(0);
			string tileId = _Global.GetString(tileData["tileId"]);
			string bx = tileX.ToString();
			string by = tileY.ToString();
			// The server's bookmarks are loaded first; the tile is saved only in that callback,
			// and the message shows once the save returns.
			Bookmark.instance().reqServerBookmarks(new global::CallableAction(new Action(delegate()
			{
				Bookmark.instance().setLocation(tileId, name, bx, by, types, new global::CallableAction(new Action(delegate()
				{
					MenuMgr.getInstance().PushMessage(Datas.getArString("bookmark.BookmarkSaved"));
				})));
			})));
		}

		private void onMarch(object marchType)
		{
			// Read before dismiss, which clears tileData. A null tileData counts like a type-51
			// tile and gets no limit on march types.
			int x = tileX;
			int y = tileY;
			bool city = tileData == null || _Global.INT32(tileData["tileType"]) == 51;
			dismiss();
			System.Collections.Hashtable param = new System.Collections.Hashtable();
			param["x"] = x;
			param["y"] = y;
			param["type"] = marchType;
			// a wild tile takes only an attack (a transport and a reinforcement go to a city)
			if (!city)
				param["types"] = new int[] { MarchType.MARCH_TYPE_ATTACK };
			MenuMgr.getInstance().PushMenu("MarchMenu", param, "trans_zoomComp");
		}

		public void show(int x, int y, HashObject tile)
		{
			layoutDefaults();
			tileX = x;
			tileY = y;
			tileData = tile;
			// A fresh DetailInfo, so fields of the previous tile's owner never carry over.
			detailInfo = new DetailInfo();
			detailInfo.x = x;
			detailInfo.y = y;
			bogTile = false;
			tileUserInfo = tile == null ? null : tile["userInfo"];
			// Runs after layoutDefaults, so every widget it hides exists. Each branch below then
			// shows only its own.
			hideAll();
			// Type 0 is a bog. A null tile is not: it shows its coordinates and "unoccupied" but
			// gets no buttons.
			if (tile != null && _Global.INT32(tile["tileType"]) == 0)
			{
				bog();
			}
			else
			{
				if (title != null)
				{
					int level = tile == null ? 0 : _Global.INT32(tile["tileLevel"]);
					// E.g. "(12,34) Lv 5", or just "(12,34)" when the level is 0.
					title.txt = "(" + x + "," + y + ")" + (level > 0 ? " Lv " + level : string.Empty);
					title.SetVisible(true);
				}
				// A tileUserId of 0 means no owner.
				if (tile != null && _Global.INT32(tile["tileUserId"]) != 0)
				{
					detailInfo.tileUserId = _Global.GetString(tile["tileUserId"]);
					detailInfo.userName = _Global.GetString(tile["userName"]);
					detailInfo.might = _Global.GetString(tile["might"]);
					detailInfo.allianceName = _Global.GetString(tile["allianceName"]);
					if (label1 != null)
					{
						label1.txt = detailInfo.userName;
						label1.SetVisible(true);
					}
					if (label2 != null)
					{
						label2.txt = Datas.getArString("Common.Might") + ": " + detailInfo.might;
						label2.SetVisible(true);
					}
					if (label3 != null)
					{
						label3.txt = Datas.getArString("Common.Alliance") + ": " + detailInfo.allianceName;
						label3.SetVisible(true);
					}
				}
				else if (label1 != null)
				{
					label1.txt = Datas.getArString("Common.Unoccupied");
					label1.SetVisible(true);
				}
				if (tile != null && label4 != null)
				{
					label4.txt = MapView.instance().TileTypeNames[_Global.INT32(tile["tileType"]).ToString()];
					label4.SetVisible(true);
				}
				// No march buttons on the player's own tile.
				if (tile != null && _Global.INT32(tile["tileUserId"]) != GameMain.instance().getUserId())
					showMarchButtons();
				// A rally only on an owned type-51 tile of another player.
				if (tile != null && _Global.INT32(tile["tileType"]) == 51 && _Global.INT32(tile["tileUserId"]) != 0 && _Global.INT32(tile["tileUserId"]) != GameMain.instance().getUserId())
					showRallyButton();
				if (tile != null)
					showBookmarkButton();
			}
			// Set for a bog too, so DrawPopup draws its name.
			displaying = true;
		}

		public void dismiss()
		{
			displaying = false;
			// The labels keep their text; the next show hides them before filling them in.
			tileData = null;
			avaProgressBarShown = false;
		}

		// The world map draws the pop-up over its tiles (MapController.OnGUI), in front of them.
		public void DrawPopup()
		{
			if (!displaying)
				return;
			// GUI.depth orders only between OnGUI scripts; a lower value draws on top.
			GUI.depth = 5;
			GUI.BeginGroup(popupRect);
			bool drewTitle = false;
			UIObject[] items = allItems();
			for (int i = 0; i < items.Length; i++)
			{
				if (items[i] != null && items[i].isVisible())
				{
					items[i].Draw();
					if (items[i] == title)
						drewTitle = true;
				}
			}
			// Falls back to the coordinates whenever the title was not drawn.
			if (!drewTitle)
				GUI.Label(new Rect(20, 20, popupRect.width - 140, 40), "(" + tileX + "," + tileY + ")");
			// GUI.Button is true on the frame of the click. The pop-up is still drawn to the end
			// of this frame, and EndGroup still runs to pair with BeginGroup.
			if (GUI.Button(new Rect(popupRect.width - 110, 20, 90, 50), Datas.getArString("Common.Close")))
				dismiss();
			GUI.EndGroup();
		}
	}
}
