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

		public Rect popupRect = new Rect(20, 560, 600, 300);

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

		public void setNavigator(NavigatorController navigator)
		{
			myNavigator = navigator;
		}

		private UIObject[] allItems()
		{
			return new UIObject[] { title, label1, label2, label3, label4, label5, l_topRight, sharedIcon, loadingIndicator,
				label1Btn, topRightBtn, moveCityIcon, shareBtn, shareBtn2, bottomBtn1, bottomBtn2, avaBtn1, avaBtn2, avaBtn3 };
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
			avaProgressBarShown = false;
		}

		// The tile is a bog: nothing stands there, only its name shows.
		public void bog()
		{
			hideAll();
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
			avaProgressBarShown = true;
		}

		public void show(int x, int y, HashObject tile)
		{
			tileX = x;
			tileY = y;
			tileData = tile;
			detailInfo = new DetailInfo();
			detailInfo.x = x;
			detailInfo.y = y;
			bogTile = false;
			tileUserInfo = tile == null ? null : tile["userInfo"];
			hideAll();
			if (tile != null && _Global.INT32(tile["tileType"]) == 0)
			{
				bog();
			}
			else
			{
				if (title != null)
				{
					int level = tile == null ? 0 : _Global.INT32(tile["tileLevel"]);
					title.txt = "(" + x + "," + y + ")" + (level > 0 ? " Lv " + level : string.Empty);
					title.SetVisible(true);
				}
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
			}
			displaying = true;
		}

		public void dismiss()
		{
			displaying = false;
			tileData = null;
			avaProgressBarShown = false;
		}

		public void OnGUI()
		{
			if (!displaying)
				return;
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
			if (!drewTitle)
				GUI.Label(new Rect(20, 20, popupRect.width - 140, 40), "(" + tileX + "," + tileY + ")");
			if (GUI.Button(new Rect(popupRect.width - 110, 20, 90, 50), Datas.getArString("Common.Close")))
				dismiss();
			GUI.EndGroup();
		}
	}
}
