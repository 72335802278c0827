/*
 * Shows a leaderboard entry menu: a header with a back button, a top banner with a tip, and a
 * scroll list of five rows, one for each ranking type. Init prepares the row template, the header
 * (cloned from a prefab when one is set), default banner textures and the row data, then loads the
 * list. OnPush resizes the header and sets its title, and Update forwards to the header and the
 * list. OnPopOver destroys any cloned header and clears the list, and the back button pops the
 * menu.
 */
using System.Collections;
using UnityEngine;
using KBN;

	/// <summary>
	/// 排行榜菜单
	/// </summary>
	[System.Serializable]
	public class LeaderBoardFrontMenu : Menu
	{
		[SerializeField]
		private SimpleLabel topImage;
		[SerializeField]
		private SimpleLabel topDesc;
		[SerializeField]
		private SimpleLabel topLine;
		[SerializeField]
		private MenuHead menuHead;
		[SerializeField]
		private MenuHead clone_menuHead;
		[SerializeField]
		private ScrollList rankList;
		[SerializeField]
		private ListItem rankItem;
		
		/// <summary>
		/// One HashObject per list row, filled by InitData; its order is the display order.
		/// </summary>
		ArrayList	arrayData;

		public override void Init()
		{
			base.Init();
			
			// The template has to be initialised before the list takes it.
			rankItem.Init();
			rankList.Init(rankItem);
			
			// A cloned header replaces the serialized one and is owned by this menu until
			// OnPopOver destroys it.
			if (clone_menuHead != null)
				menuHead =  (MenuHead)Instantiate(clone_menuHead);
			
			if (menuHead != null)
			{
				menuHead.Init();
	            menuHead.setTitle(Datas.getArString("Campaign.CampaignTitle"));
				menuHead.btn_back.setNorAndActBG("button_home_normal", "button_home_down");
			}
			
			
			// menuHead has to exist here, either serialized or cloned above.
			menuHead.btn_back.OnClick = handleClick;
			// Defaults are loaded only when no texture is already assigned, so textures set in the
			// inspector are kept.
			if (topImage.mystyle.normal.background == null)
				topImage.mystyle.normal.background = TextureMgr.instance().LoadTexture("level_up_bg", TextureType.DECORATION);
			
			if (topLine.mystyle.normal.background == null)
				topLine.mystyle.normal.background = TextureMgr.instance().LoadTexture("frame_metal_top", TextureType.DECORATION);
			
			topDesc.txt = Datas.getArString("Rank.Tip");
			
			InitData();
			
			rankList.SetData(arrayData.ToArray());
			rankList.UpdateData();
			rankList.ResetPos();
		}

	
		public override void OnPopOver()
		{
			base.OnPopOver();
			
			// Only the instance created from clone_menuHead is destroyed; a serialized header is
			// left in place.
			if (clone_menuHead != null &&  menuHead != null)
			{
				UIObject.TryDestroy(menuHead);
				menuHead = null;
			}
			
			rankList.Clear();
		}
		

		public override void Update()
		{
			base.Update();

            // A Unity object tests false once it is null or destroyed.
            if (menuHead)
			    menuHead.Update();
			rankList.Update();
		}

		public override void DrawBackground()
		{
			menuHead.Draw();
            DrawMiddleBg();
		}

		public override void DrawItem()
		{
            topLine.Draw();
            topImage.Draw();
            topDesc.Draw();
			
			rankList.Draw();
		}

        public override void OnPop()
        {
            base.OnPop();
        }

        public override void OnPush(object param)
        {
            base.OnPush(param);
            // This sets the title to Rank.Title while Init sets Campaign.CampaignTitle, so
            // whichever runs last decides what is shown.
            menuHead.rect.height = 90;
            int backtileHeight =135;
            // Rect is a value type, so the height is changed on a local copy and then written
            // back.
            var tRect = menuHead.backTile.rect;
            tRect.height = backtileHeight;
            menuHead.backTile.rect = tRect;
            menuHead.setTitle( Datas.getArString("Rank.Title") );

        }

		public override void handleClick()
		{
			MenuMgr.getInstance().PopMenu("LeaderBoardFrontMenu");
		}

		/// <summary>
		/// 初始化排行信息
		/// </summary>
		void InitData()
		{
			// Each row holds an icon name, the sprite set it comes from, a localized text, and a
			// Function_Type that tells LeaderBoardItem which handler a click runs. Only the
			// campaign row takes its icon from the BUTTON set.
			HashObject hashMightRank = new HashObject(new Hashtable()
			{
				{"icon", "trophy"},
				{"iconType", "ElseIconSpt"},
				{"desc", Datas.getArString("Rank.MightRank_Text")},
				{"function", LeaderBoardItem.Function_Type.Function_Type_OnMightClick}
			});
			HashObject hashLeagueRank = new HashObject(new Hashtable()
			{
				{"icon", "league_entrance"},
				{"iconType", "ElseIconSpt"},
				{"desc", Datas.getArString("AVA.LeagueLeaderboard_Title")},
				{"function", LeaderBoardItem.Function_Type.Function_Type_OnLeagueClick}
			}) ;
			HashObject hashCitySiegeRank = new HashObject(new Hashtable()
			{
				{"icon", "rank_icon_citysiege"},
				{"iconType", "ElseIconSpt"},
				{"desc", Datas.getArString("Rank.CitySiegeRank_Text")},
				{"function", LeaderBoardItem.Function_Type.Function_Type_OnDefenseClick}
			}) ;
			HashObject hashCampaignRank = new HashObject(new Hashtable()
			{
				{"icon", "button_icon_campaign"},
				{"iconType", "BUTTON"},
				{"desc", Datas.getArString("Rank.CampaignRank_Text")},
				{"function", LeaderBoardItem.Function_Type.Function_Type_OnPveClick}
			}) ;

            HashObject hashAVARank = new HashObject(new Hashtable()
            {
                {"icon", "Rank_AVA"},
				{"iconType", "ElseIconSpt"},
                {"desc", Datas.getArString("AVA.leaderboard_title")},
                {"function", LeaderBoardItem.Function_Type.Function_Type_OnAvaEventClick}
            });
			
			
			// A new list is made on each call, so calling again does not duplicate rows. The add
			// order gives might, league, city siege, campaign, then AVA.
			arrayData  =	new ArrayList();
			arrayData.Add(hashMightRank);
			arrayData.Add(hashLeagueRank);
			arrayData.Add(hashCitySiegeRank);
			arrayData.Add(hashCampaignRank);
            arrayData.Add(hashAVARank);
		}
	}
