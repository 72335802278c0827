/*
 * Drives the gamble menu in two request steps: OnPush clears the settings and asks the server for
 * them, and priv_onSetting fills setting, gemsCost and wheelGameId, after which the buttons can
 * play. The shared waiting flag blocks plays and disables the buttons while either reply is
 * pending. A play reply brings local state in line with the server: paid keys and gems are
 * subtracted, the seed's free-play count is replaced, each prize goes into MyItems, and a nine
 * play opens GambleChestPopMenu with the prize ids.
 */
using System;
using UnityEngine;

namespace KBN
{
	// The gamble (the magical boxes): the prizes the boxes hold (getMagicalBox.php, read by
	// SeniorGambleInfor), the player's Jackpot Keys and free plays, and the plays: one box (a free
	// play, a key or gems), nine boxes, and, while the advanced gamble is on, the advanced play for
	// its keys. The server draws the prizes (magicalboxPick.php); they go into the player's items,
	// one prize shows in the menu, nine open in GambleChestPopMenu. While a wheel game runs, its
	// button opens WheelGameMenu.
	[Serializable]
	public class GambleMenu : Menu
	{
		/// <summary>
		/// Item id of the Jackpot Key: counted for the keys label and the play check, and
		/// subtracted by the server's paid tokens.
		/// </summary>
		public const int TOKEN_ITEM = 599;

		public Label keysLabel;
		public Label freePlayLabel;
		public Label prizesTitle;
		public Label prizeLine;
		/// <summary>
		/// Vertical gap between prize lines; DrawItem moves the i-th line down by i * prizeStep,
		/// e.g. the third prize (i = 2) sits 80 below the base rect with the default 40.
		/// </summary>
		public float prizeStep = 40;
		public Label resultLabel;
		public Label costLabel;
		public Label costNineLabel;
		public Button btnPlay;
		public Button btnPlayNine;
		public Button btnAdvanced;
		public Button btnWheel;

		protected SeniorGambleInfor setting;
		protected int gemsCost;
		protected int wheelGameId;
		/// <summary>
		/// True while a settings or play request is pending; priv_play returns early on it, so a
		/// double tap sends only one request.
		/// </summary>
		protected bool waiting;

		public override void Init()
		{
			base.Init();
			title.txt = Datas.getArString("Common.Gamble");
			prizesTitle.txt = Datas.getArString("Gamble.Prizes");
			btnPlay.txt = Datas.getArString("Gamble.Play");
			btnPlayNine.txt = Datas.getArString("Gamble.PlayNine");
			btnAdvanced.txt = Datas.getArString("Gamble.Advanced");
			btnPlay.OnClick = new Action(delegate { priv_play(false, false); });
			btnPlayNine.OnClick = new Action(delegate { priv_play(false, true); });
			btnAdvanced.OnClick = new Action(delegate { priv_play(true, false); });
			btnWheel.txt = Datas.getArString("WheelGame.PageTitle");
			btnWheel.OnClick = new Action(priv_openWheel);
		}

		public override void OnPush(object param)
		{
			base.OnPush(param);
			setting = null;
			waiting = true;
			resultLabel.txt = string.Empty;
			UnityNet.reqSeniorGambleSetting(new Action<HashObject>(priv_onSetting), null);
		}

		private void priv_onSetting(HashObject result)
		{
			// waiting clears even on a failed reply, but setting stays null, so plays stay blocked
			// and DrawItem stops after the keys and free plays.
			waiting = false;
			if (!_Global.GetBoolean(result["ok"]))
			{
				return;
			}
			setting = new SeniorGambleInfor();
			setting.parser(result["data"]);
			gemsCost = _Global.INT32(result["data"]["gemsCost"]);
			wheelGameId = _Global.INT32(result["data"]["wheelGameId"]);
			MenuMgr.getInstance().MainChrom.setSeniorGambleState(setting.hasActivity);
		}

		private void priv_openWheel()
		{
			MenuMgr.getInstance().PushMenu("WheelGameMenu", wheelGameId);
		}

		protected int prot_freePlays()
		{
			HashObject seed = GameMain.instance().getSeed();
			return seed == null ? 0 : _Global.INT32(seed["hasFreePlay"]);
		}

		private void priv_play(bool advanced, bool nine)
		{
			if (setting == null || waiting)
			{
				return;
			}
			// without a free play or the keys, a play is paid in gems: the game's gems check first
			int plays = nine ? 9 : 1;
			// Example: a single play with no free play and fewer than 1 key needs
			// CheckGems(gemsCost); a nine play ignores free plays and needs 9 keys or
			// CheckGems(gemsCost * 9); an advanced play skips this check.
			if (!advanced && (nine || prot_freePlays() <= 0) && MyItems.instance().GetItemCount(TOKEN_ITEM) < plays && !Payment.instance().CheckGems(gemsCost * plays))
			{
				return;
			}
			waiting = true;
			resultLabel.txt = Datas.getArString("Gamble.Waiting");
			UnityScript.Lang.Array args = new UnityScript.Lang.Array();
			args.Push(advanced ? 1 : 0);
			args.Push(nine ? 1 : 0);
			args.Push(advanced ? setting.needToken : 0);
			UnityNet.reqChooseMmbCard(args, new Action<HashObject>(delegate(HashObject result) { priv_onPlay(result, nine); }), new Action<string, string>(priv_onPlayError));
		}

		private void priv_onPlayError(string errorMsg, string errorCode)
		{
			waiting = false;
			resultLabel.txt = string.Empty;
			ErrorMgr.instance().PushError(string.Empty, errorMsg);
		}

		// What the play cost comes off the player's keys, gems or free plays; the prizes go to the items.
		private void priv_onPlay(HashObject result, bool nine)
		{
			waiting = false;
			resultLabel.txt = string.Empty;
			if (!_Global.GetBoolean(result["ok"]))
			{
				return;
			}
			// The local deduction follows the server's paid counts rather than what priv_play
			// checked, so a play reported with neither tokens nor gems changes neither.
			HashObject paid = result["paid"];
			MyItems items = MyItems.instance();
			if (paid["tokens"] != null)
			{
				items.subtractItem(TOKEN_ITEM, _Global.INT32(paid["tokens"]));
			}
			if (paid["gems"] != null)
			{
				Payment.instance().SubtractGems(_Global.INT32(paid["gems"]));
			}
			HashObject seed = GameMain.instance().getSeed();
			// The seed's free-play count is overwritten with the server's value, so prot_freePlays
			// and the main chrome show the same count after the play.
			seed["hasFreePlay"] = new HashObject(_Global.INT32(result["hasFreePlay"]));
			MenuMgr.getInstance().MainChrom.UpdateGambleInfo(_Global.INT32(result["hasFreePlay"]));
			object[] prizes = _Global.GetObjectValues(result["prizes"]);
			UnityScript.Lang.Array ids = new UnityScript.Lang.Array();
			string names = string.Empty;
			for (int i = 0; i < prizes.Length; i++)
			{
				int id = _Global.INT32(prizes[i]);
				items.AddItem(id);
				ids.Push(id);
				names += (i > 0 ? ", " : string.Empty) + MyItems.GetItemName(id);
			}
			resultLabel.txt = string.Format(Datas.getArString("Gamble.YouWon"), names);
			if (nine)
			{
				GambleChestPopMenu.GambleParam param = new GambleChestPopMenu.GambleParam();
				param.from = btnPlayNine.rect;
				param.ids = ids;
				param.gameType = 1;
				MenuMgr.getInstance().PushMenu("GambleChestPopMenu", param, "trans_immediate");
			}
		}

		public override void DrawTitle()
		{
			base.DrawTitle();
			title.Draw();
			btnClose.Draw();
		}

		public override void DrawItem()
		{
			keysLabel.txt = string.Format(Datas.getArString("Gamble.KeysOwned"), MyItems.instance().GetItemCount(TOKEN_ITEM));
			keysLabel.Draw();
			int freePlays = prot_freePlays();
			if (freePlays > 0)
			{
				freePlayLabel.txt = string.Format(Datas.getArString("Gamble.FreePlays"), freePlays);
				freePlayLabel.Draw();
			}
			if (setting == null)
			{
				return;
			}
			prizesTitle.Draw();
			// The base rect is saved and put back after the loop, since every prize line moves the
			// one shared prizeLine label; without the restore the offsets would pile up each
			// frame.
			Rect line = prizeLine.rect;
			for (int i = 0; i < setting.rewardsArr.length; i++)
			{
				GambleReward reward = setting.rewardsArr[i] as GambleReward;
				prizeLine.rect = new Rect(line.x, line.y + i * prizeStep, line.width, line.height);
				prizeLine.txt = MyItems.GetItemName(reward.id);
				prizeLine.Draw();
			}
			prizeLine.rect = line;
			// With a free play the single cost label shows the free-play count instead of the gem
			// price.
			costLabel.txt = freePlays > 0 ? string.Format(Datas.getArString("Gamble.FreePlays"), freePlays) : string.Format(Datas.getArString("Gamble.CostKey"), gemsCost);
			costNineLabel.txt = string.Format(Datas.getArString("Gamble.CostNine"), gemsCost * 9);
			costLabel.Draw();
			costNineLabel.Draw();
			btnPlay.SetDisabled(waiting);
			btnPlayNine.SetDisabled(waiting);
			btnPlay.Draw();
			btnPlayNine.Draw();
			if (setting.hasActivity)
			{
				btnAdvanced.txt = Datas.getArString("Gamble.Advanced") + " (" + string.Format(Datas.getArString("Gamble.CostAdvanced"), setting.needToken) + ")";
				btnAdvanced.SetDisabled(waiting);
				btnAdvanced.Draw();
			}
			// Shown only when the settings named a wheel game and the main chrome reports time
			// left on it.
			if (wheelGameId > 0 && MenuMgr.getInstance().MainChrom.WheelGameLeftTotalSecond > 0)
			{
				btnWheel.Draw();
			}
			resultLabel.Draw();
		}
	}
}
