using System;
using UnityEngine;

namespace KBN
{
	// The head bar of a full-screen menu: background tile, back button (left), title, and the
	// player's gems with a "get more" button (right).
	[Serializable]
	public class MenuHead : UIObject
	{
		public const int BACK_BUTTON_MOTIF_ARROW = 0;
		public const int BACK_BUTTON_MOTIF_HOME = 1;
		public const int BACK_BUTTON_MOTIF_OUTPOST = 2;

		public Tile backTile;
		public Button btn_back;
		public Button btn_left;
		public Button btn_getmore;
		public Label l_title;
		public Label l_gem;

		// When set, the back button calls it instead of leaving the menu.
		[NonSerialized]
		public Action leftHandler;

		protected int backMotif = BACK_BUTTON_MOTIF_HOME;
		protected bool paymentContentsVisible = true;
		protected bool rolling;

		public override void Init()
		{
			base.Init();
			if (rect.width <= 0)
			{
				rect = new Rect(0, 0, 640, 150);
			}
			// the head's background picture, across the head (menus stretch it to their width)
			if (backTile == null)
			{
				backTile = TileSprite.CreateTile(TextureMgr.instance().LoadTexture("title_colour", TextureType.DECORATION), "title_colour");
				backTile.rect = new Rect(0, 0, rect.width, rect.height);
			}
			// a head whose prefab gave no layout: the back button at the top left, the title beside it
			if (btn_back != null && btn_back.rect.width <= 0)
			{
				btn_back.rect = new Rect(10, 10, 80, 80);
			}
			if (l_title != null && l_title.rect.width <= 0)
			{
				l_title.rect = new Rect(100, 20, 440, 60);
			}
			if (btn_back != null)
			{
				btn_back.OnClick = new OnClickHandle(priv_onBack);
			}
			if (btn_left != null)
			{
				btn_left.OnClick = new OnClickHandle(priv_onBack);
			}
			if (btn_getmore != null)
			{
				btn_getmore.OnClick = new OnClickHandle(priv_onGetMore);
			}
			leftHandler = null;
			paymentContentsVisible = true;
			rolling = false;
			setBackButtonMotif(BACK_BUTTON_MOTIF_HOME);
		}

		private void priv_onBack(object param)
		{
			if (rolling)
			{
				return;
			}
			if (leftHandler != null)
			{
				leftHandler();
				return;
			}
			KBN.MenuMgr menuMgr = KBN.MenuMgr.instance;
			if (menuMgr == null)
			{
				return;
			}
			if (backMotif == BACK_BUTTON_MOTIF_HOME)
			{
				// home is the chrome of the scene: the campaign's over the main chrome while a campaign level is loaded
				menuMgr.SwitchMenu(menuMgr.hasMenuByName("PveMainChromMenu") ? "PveMainChromMenu" : "MainChrom", null);
			}
			else
			{
				menuMgr.PopMenu(string.Empty);
			}
		}

		private void priv_onGetMore(object param)
		{
			if (KBN.MenuMgr.instance != null)
			{
				KBN.MenuMgr.instance.PushPaymentMenu();
			}
		}

		public void setTitle(string title)
		{
			if (l_title != null)
			{
				l_title.txt = title;
			}
		}

		// Building menus: name, level and prestige.
		public void setTitle(string title, int level, int prestige)
		{
			string text = title + " " + KBN.Datas.getArString("Common.Lv") + level;
			if (prestige > 0)
			{
				text += " " + KBN.Datas.getArString("Common.Prestige") + " " + prestige;
			}
			setTitle(text);
		}

		public string getTitle()
		{
			return l_title != null ? l_title.txt : string.Empty;
		}

		public void setBackButtonMotif(int motif)
		{
			backMotif = motif;
			if (btn_back == null)
			{
				return;
			}
			if (motif == BACK_BUTTON_MOTIF_HOME)
			{
				btn_back.setNorAndActBG("button_home_normal", "button_home_down");
			}
			else if (motif == BACK_BUTTON_MOTIF_OUTPOST)
			{
				btn_back.setNorAndActBG("button_outpost_normal", "button_outpost_down");
			}
			else
			{
				btn_back.setNorAndActBG("button_back2_normal", "button_back2_down");
			}
		}

		public void setBackBtnDisabled(bool isDisabled)
		{
			if (btn_back != null)
			{
				btn_back.SetDisabled(isDisabled);
			}
		}

		public void setPaymentContentsVisible(bool isVisible)
		{
			paymentContentsVisible = isVisible;
		}

		// Shows the player's gems.
		public void offerGemsDataSet()
		{
			if (l_gem != null)
			{
				l_gem.txt = KBN.Payment.singleton.DisplayGems.ToString();
			}
		}

		// The wheel game locks the back button while the wheel turns.
		public void wheelGameRollStart()
		{
			rolling = true;
			setBackBtnDisabled(true);
		}

		public void wheelGameRollEnd()
		{
			rolling = false;
			setBackBtnDisabled(false);
		}

		public override int Draw()
		{
			if (!visible)
			{
				return -1;
			}
			GUI.BeginGroup(rect);
			if (backTile != null)
			{
				backTile.Draw();
			}
			if (btn_back != null)
			{
				btn_back.Draw();
			}
			if (btn_left != null)
			{
				btn_left.Draw();
			}
			if (l_title != null)
			{
				l_title.Draw();
			}
			if (paymentContentsVisible)
			{
				if (l_gem != null)
				{
					l_gem.Draw();
				}
				if (btn_getmore != null)
				{
					btn_getmore.Draw();
				}
			}
			GUI.EndGroup();
			return 0;
		}
	}
}
