using System;
using System.Collections;
using UnityEngine;

namespace KBN
{
	// The body of the museum's exchange popup (MuseumEventListMenu): the item an exchange
	// (event or artifact) gives, the pieces it takes with the player's count of each, the claims
	// made of its limit and the claim button. A claim goes to the server (claimEventReward.php);
	// the museum's event page (eventHandler) then shows the new counts.
	public class MuseumEventListItem : ListItem
	{
		public ItemPic itemPic;
		public Label l_name;
		public Label l_desc;
		public Label l_time;
		public Label l_claimed;
		public ScrollList scroll;
		public MuseumIconItem pieceItem;
		public Button btnClaim;

		public IEventHandler eventHandler;

		private EventEntity data;
		private long lastTick;

		public override void Init()
		{
			base.Init();
			itemPic.Init();
			l_name.Init();
			l_desc.Init();
			l_time.Init();
			l_claimed.Init();
			pieceItem.Init();
			scroll.Init(pieceItem);
			btnClaim.Init();
			btnClaim.txt = Datas.getArString("fortuna_gamble.win_claimButton");
			btnClaim.OnClick = new Action(Claim);
		}

		private bool IsArt()
		{
			return data != null && (data.tab > 10 || data.endTime == 0);
		}

		public override void SetRowData(object param)
		{
			data = param as EventEntity;
			if (data == null)
				return;
			itemPic.SetId(data.itemId);
			l_name.txt = Datas.getArString("itemName.i" + data.itemId) + "  x" + data.itemNum;
			l_desc.txt = Datas.getArString("itemDesc.i" + data.itemId);
			scroll.Clear();
			scroll.SetData(data.pieces);
			l_time.SetVisible(!IsArt());
			updateTime();
			if (data.limitQuantity != 0)
				l_claimed.txt = Datas.getArString("fortuna_gamble.win_claimButton") + ":" + data.changedQuantity + "/" + data.limitQuantity;
			else
				l_claimed.txt = string.Empty;
			btnClaim.SetDisabled(!data.canClaim);
		}

		private void updateTime()
		{
			if (data == null || IsArt())
				return;
			long left = data.endTime - GameMain.unixtime();
			l_time.txt = Datas.getArString("Common.End") + ": " + _Global.timeFormatStr(left > 0 ? left : 0);
		}

		public override void DrawItem()
		{
			itemPic.Draw();
			l_name.Draw();
			l_desc.Draw();
			l_time.Draw();
			l_claimed.Draw();
			scroll.Draw();
			btnClaim.Draw();
		}

		public override void Update()
		{
			scroll.Update();
			long now = GameMain.unixtime();
			if (now != lastTick)
			{
				lastTick = now;
				updateTime();
			}
		}

		// One exchange: the server takes the pieces and gives the reward ({reward: {itemId: count}}).
		private void Claim()
		{
			if (data == null || !data.canClaim)
				return;
			EventEntity claimed = data;
			bool isArt = IsArt();
			WWWForm form = new WWWForm();
			form.AddField("type", isArt ? "artifact" : "event");
			form.AddField("eventId", claimed.id);
			UnityNet.shortRequest("claimEventReward.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				object[] keys = _Global.GetObjectKeys(result["reward"]);
				for (int i = 0; i < keys.Length; i++)
				{
					string key = keys[i].ToString();
					MyItems.instance().AddItem(_Global.INT32(key), _Global.INT32(result["reward"][key]));
				}
				takePieces(claimed);
				Museum.instance().RecountPieces();
				claimed.changedQuantity++;
				if (eventHandler != null)
					eventHandler.handleItemAction(EventDetail.RESET_EVENT_DISPLAY, isArt ? 1 : 0);
				MenuMgr.getInstance().sendNotification("OnMutiClaimOK", null);
				MenuMgr.getInstance().PushMessage(Datas.getArString("Common.actionSucess"));
			}), null);
		}

		// The pieces one exchange takes (of an "or" group, the first one owned in full).
		private void takePieces(EventEntity e)
		{
			bool orTaken = false;
			for (int i = 0; i < e.pieces.Count; i++)
			{
				EventEntity.EventPiece p = e.pieces[i];
				bool inOr = p.IsOrLogic || (i > 0 && e.pieces[i - 1].IsOrLogic);
				if (inOr)
				{
					if (!orTaken && p.ownNum >= p.needNum)
					{
						MyItems.instance().AddItem(p.id, (int)-p.needNum);
						p.ownNum -= p.needNum;
						orTaken = true;
					}
					if (!p.IsOrLogic)
						orTaken = false;
					continue;
				}
				MyItems.instance().AddItem(p.id, (int)-p.needNum);
				p.ownNum -= p.needNum;
			}
		}
	}
}
