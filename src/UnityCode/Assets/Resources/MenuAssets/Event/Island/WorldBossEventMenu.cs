/*
 * Hosts the world boss event screen inside a navigator stack. Init pushes the detail page first,
 * and a click on the detail's reward button pushes the reward overview page on top. OnPush takes
 * the event HashObject and passes it, together with the current leaderboard page, to the detail.
 * The header's left button pops one page at a time and closes the whole menu once only the detail
 * page remains.
 */
using UnityEngine;
using KBN;

[System.Serializable]
public class WorldBossEventMenu : Menu
{
		[UnityEngine.SerializeField]
		EventAllRewardPage eventAllReward;
		protected NavigatorController nc;
		public MenuHead clone_menuHead;
		public MenuHead menuHead;
		public WorldBossEventDetail detail;

		/// <summary>
		/// Event data from the last non-null push param; it is reused if a later push passes null.
		/// </summary>
		private HashObject m_detailInfo;
		
		public override void Init()
		{
				base.Init();
				detail.Init();
				nc = new NavigatorController();

				eventAllReward.Init(nc);
				
				menuHead = (MenuHead)GameObject.Instantiate(clone_menuHead);
				menuHead.Init();
				menuHead.setTitle(Datas.getArString("WorldBoss.Event_Title"));
				menuHead.leftHandler = new System.Action(menuLeft);
				
				// The reward button lives on the detail page, but the page it opens belongs to
				// this menu's navigator.
				detail.openReWardViewBtn.OnClick = new System.Action(openReWardView);
				frameTop.rect.y= 130;
				nc.push(detail);
		}
		public override void OnPush(object param)
		{
				base.OnPush(param);
				if(param != null)
				{
						m_detailInfo = param as HashObject;
				}
				menuHead.rect.height= 90;
				
				var bgTexBottom = TextureMgr.instance().LoadTexture("ui_bg_wood", TextureType.BACKGROUND);
				Rect backRect = menuHead.backTile.rect;
				backRect.height = 130;
				menuHead.backTile.rect = backRect;
				bgMiddleBodyPic  = TileSprite.CreateTile (bgTexBottom, "ui_paper_bottom");
				detail.Init(m_detailInfo,EventCenter.getInstance().getCurBossEventCurPageList());
				
				MenuMgr.instance.forceFinishSceneMessage ();
		}

		/// <summary>
		/// Each reward set prefers the event's own config key and falls back to rewards derived
		/// from the player's group info when that key is absent. Rank rewards come from
		/// "rankReward" and score rewards from "scoreReward".
		/// </summary>
		public override void openReWardView()
		{
				HashObject source = null;

				if(null != m_detailInfo["rankReward"])
				{
						// From Reward
						source = EventCenterUtils.GetGroupRewardsFromRewardConfig(m_detailInfo["rankReward"]);
				}
				else
				{
						// From Self Info
						var userInfo = EventCenterUtils.GetUserGroupInfoFromEvent(m_detailInfo);
						source = EventCenterUtils.GetGroupRewardsFromGroupInfo(userInfo);
				}
	
				HashObject achi;
				if(null != m_detailInfo["scoreReward"])
				{
						// From Reward
						achi = EventCenterUtils.GetGroupRewardsFromScoreRewards(m_detailInfo["scoreReward"]);

				}
				else
				{
						// From Self Info
						var userInfo = EventCenterUtils.GetUserGroupInfoFromEvent(m_detailInfo);
						achi = EventCenterUtils.GetGroupRewardsFromGroupInfo(userInfo);
				}
				eventAllReward.MenuHead = menuHead;
				eventAllReward.ResetAndShowAll(source,achi,EventCenterUtils.RankType.ScoreType);
				nc.push(eventAllReward);
		}
		protected override void menuLeft()
		{
				// A uiNumbers of 1 or less means only the detail page is on the stack, so the
				// whole menu is popped instead.
				if(nc.uiNumbers <= 1)
				{		
						KBN.MenuMgr.instance.PopMenu("");
				}
				else
				{
						// Restores the frame offset set in Init when going back to an earlier
						// page.
						frameTop.rect.y = 130;
						nc.pop();
				}
		}
		
		public override void DrawBackground()
		{
				menuHead.Draw();
				DrawMiddleBg();
		}
		public override void DrawItem()
		{
				frameTop.Draw();
				nc.DrawItems();
		}
		
		public override void FixedUpdate()
		{
				nc.u_FixedUpdate ();
		}
		
		public override void Update()
		{
				menuHead.Update();
				nc.u_Update();
		}
		
		public override void OnPopOver()
		{
				// The header was instantiated from a prefab in Init, so it is destroyed here, and
				// the detail's generated markers are cleared.
				UIObject.TryDestroy(menuHead);
				menuHead = null;
				detail.OnPopOver();
		}
}
