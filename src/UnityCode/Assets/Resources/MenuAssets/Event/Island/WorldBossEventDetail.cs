/*
 * Shows the world boss event page: a details tab, a paged leaderboard tab, and a score track that
 * marks the reward thresholds. Init() wires the handlers and static text once. The parent menu
 * then calls Init(data, rankData) with the event's hash data, which fills in the player's own
 * rank, the page count, the map button target and the threshold markers. Paging goes through
 * ec_gotoPage, which requests one leaderboard page and feeds the reply back through SetRankList.
 * OnPopOver clears the list rows and the generated markers.
 */
using UnityEngine;
using KBN;

[System.Serializable]
public class WorldBossEventDetail : ComposedUIObj
{
		public ToolBar titleTab;
		public ScrollList rankList;
		public ListItem rankItem;
		public Input2Page ec_Btn4Page;
		public ComposedUIObj detailTip;
		public ComposedUIObj rankTip;
		public ComposedUIObj sourceObj;
		public Button openReWardViewBtn;
		public Button b_hlepBtn;
		public Button b_gotoMap;
		
		//top
		public Label l_eventBg;
		public Label l_time;
		public Label l_des;
		//rank
		public Label l_rank_des;
		public Label l_rank_rank;
		public Label l_rank_name;
		public Label l_rank_source;
		public Label l_rank_time;
		public Label l_rank_meRank;
		public Label l_rank_meName;
		public Label l_rank_meSource;
		/// <summary>
		/// These are shown in the player's own row until Init(data, rankData) reads myScore, with
		/// "-" as the placeholder.
		/// </summary>
		private string meRank = "-";
		private string meName = "-";
		private string meSource = "-";
		//source
		public Label lbl_noresult;
		public Label source_top;
		public Label source_Label;
		public Label sourcelabel_clone;
		public Label sourcelabel_icon_clone;
		public Label sourcelabel_label_clone;
		public Label mySource_label;
		/// <summary>
		/// Map target for GotoMap. It stays at 400,400 until a saved position for the current boss
		/// is found in Init(data, rankData), and after that it keeps the last value found.
		/// </summary>
		private int boss_x = 400;
		private int boss_y = 400;
		
		/// <summary>
		/// Ranking timestamp from the event data, formatted into the rank tab's last-update text.
		/// </summary>
		private long lastUpdateTime;
		public override void Init()
		{
				base.Init();
				lbl_noresult.Init();
				lbl_noresult.txt = Datas.getArString("Alliance.NO_Alliances");
				lbl_noresult.SetVisible(false);
				ec_Btn4Page.Init();
				
				// Page buttons call back into ec_gotoPage, which fetches that page.
				ec_Btn4Page.pageChangedHandler = ec_gotoPage;
				rankList.Init(rankItem);
				// Tab 0 shows the details panel and any other index shows the ranking panel;
				// changeToolBar applies the same rule.
				titleTab.indexChangedFunc = new System.Action(delegate
				{
						if(titleTab.selectedIndex == 0)
						{
								detailTip.SetVisible(true);
								rankTip.SetVisible(false);          
						}
						else
						{
								detailTip.SetVisible(false);
								rankTip.SetVisible(true);
							
						}
				});
				titleTab.toolbarStrings = new string[]{
						Datas.getArString("WorldBoss.Title_Text1"),
						Datas.getArString("WorldBoss.Title_Text2")
				};
				// The page starts on the details tab whatever the prefab had visible.
				detailTip.SetVisible(true);
				rankTip.SetVisible(false);
				
				// eventBg
				l_eventBg.mystyle.normal.background = TextureMgr.instance().LoadTexture("worldboss_img", TextureType.DECORATION);

				openReWardViewBtn.txt = Datas.getArString("WorldBoss.Button_Text1");
				b_gotoMap.txt = Datas.getArString("");
				b_hlepBtn.OnClick = new System.Action(OpenHelp);
				b_gotoMap.OnClick = new System.Action(GotoMap);
				l_time.txt = GameMain.singleton.GetWorldBossTimeTip();
				l_des.txt =  Datas.getArString("WorldBoss.Desc_Text1");

				
				l_rank_des.txt =  Datas.getArString("WorldBoss.Rank_Text4");
				l_rank_rank.txt =  Datas.getArString("WorldBoss.Rank_Text1");
				l_rank_name.txt =  Datas.getArString("WorldBoss.Rank_Text2");
				l_rank_source.txt =  Datas.getArString("WorldBoss.Rank_Text3");
				l_rank_time.txt =  GameMain.singleton.GetWorldBossTimeTip();

				source_Label.txt =  Datas.getArString("WorldBoss.Rank_Text6");
				
		}
	
		private void GotoMap()
		{
				GameMain.instance().gotoMap(boss_x,boss_y);
				// How many menus get popped depends on the open type: type 0 pops two, type 1 pops
				// one, and any other value pops none.
				if(_Global.OpenWorldBossEventType==0)
				{
						MenuMgr.instance.PopMenu("");
						MenuMgr.instance.PopMenu("");
				}
				else if(_Global.OpenWorldBossEventType == 1)
				{
						MenuMgr.instance.PopMenu("");
				}
		}
		private void OpenHelp()
		{
				MenuMgr.getInstance ().PushMenu ("WorldBossHelpMenu", "bossEvent", "trans_zoomComp");
		}
		private void changeToolBar()
		{
				if(titleTab.selectedIndex == 0)
				{
						detailTip.SetVisible(true);
						rankTip.SetVisible(false);          
				}
				else
				{
						detailTip.SetVisible(false);
						rankTip.SetVisible(true);
            
				}
		}
	
		/// <summary>
		/// data["ranking"] supplies page, total, timestamp and myScore, and data["scoreReward"]
		/// supplies the thresholds for the score track.
		/// </summary>
		public override void Init(HashObject data,HashObject[] rankData)
		{
				// sourceObj
				sourceObj.clearUIObject();

				//rank
				ShowRank(rankData);

				// page
				var curPage = _Global.INT32(data["ranking"]["page"]);
				var total = _Global.INT32(data["ranking"]["total"]);
				lastUpdateTime = _Global.INT64(data["ranking"]["timestamp"]);
				l_rank_time.txt = Datas.getArString("Leaderboard.tipPre")+GameMain.singleton.GetWorldBossRankLastUpdateTime(lastUpdateTime);
				meRank = _Global.GetString(data["ranking"]["myScore"]["rank"]);	
				meName = _Global.GetString(data["ranking"]["myScore"]["name"]);
				meSource = _Global.NumFinancial(_Global.GetString(data["ranking"]["myScore"]["score"]));
				l_rank_meRank.txt = meRank;
				l_rank_meName.txt = meName;
				l_rank_meSource.txt = meSource;
				setPage(curPage, total);
				// 跳转按钮
				PBMsgWorldBossSocket.PBMsgWorldBossSocket curBoss = KBN.WorldBossController.singleton.GetCurBoss();
				if(curBoss != null)
				{
						int bossId = curBoss.bossId;
						// The saved position is read from PlayerPrefs under userId_worldId_bossId
						// and is stored as "x_y"; an empty string means nothing was saved.
						string savedPos = PlayerPrefs.GetString(GameMain.singleton.getUserId() + "_" + Datas.singleton.worldid() + "_" + bossId, "");
						if(savedPos != "")
						{
								// For example, "120_345" splits into x 120 and y 345, is shown as
								// "(120,345)" on the button, and is later used by GotoMap.
								string[] pos = savedPos.Split('_');
								int xx;
								int yy;
								xx = _Global.INT32(pos[0]);
								yy = _Global.INT32(pos[1]);
								b_gotoMap.txt = Datas.getArString("WorldBoss.Button_Text3")+"("+xx+","+yy+")";
								boss_x = xx;
								boss_y = yy;
						}
						else
						{
								b_gotoMap.txt = Datas.getArString("WorldBoss.Button_Text2");
						}
				}
				else
				{
						b_gotoMap.txt = Datas.getArString("WorldBoss.Button_Text2");
				}
				
				// sourceObj
				EventCenterGroupRewards scoreGroupRewards = EventCenterGroupRewards.CreateFromSourceHashObject(data["scoreReward"]);
				// Thresholds are laid out on a 560-pixel track, scaled so that the last entry's
				// FromRank maps to the full width.
				int ListCount = scoreGroupRewards.Count;
				float totalWidth = 560f;
				float starWidth = 15f;
				Label tmpObj = null;
				for(int i = 0;i < ListCount;i++)
				{
						if(sourcelabel_clone != null)
						{
								tmpObj = (GameObject.Instantiate(sourcelabel_clone.gameObject) as GameObject).GetComponent(typeof(Label)) as Label;
								// For example, with a last FromRank of 1000, radio is 0.56, so a
								// threshold of 500 lands at 0.56*500+15+19 = 314, its icon at 304
								// and its number label at 266.
								float radio = totalWidth /_Global.FLOAT(scoreGroupRewards[ListCount-1].FromRank);
								tmpObj.rect.x = radio * _Global.FLOAT(scoreGroupRewards[i].FromRank) + starWidth + 19;
								sourceObj.addUIObject(tmpObj);
								// The player's own marker uses the same scale with a 15-pixel
								// offset. It is recomputed on every pass with the same result.
								mySource_label.rect.x =  radio*_Global.FLOAT(data["ranking"]["myScore"]["score"]) + starWidth + 15;
						}
						if(sourcelabel_icon_clone != null)
						{
								var tmpObj2 = (GameObject.Instantiate(sourcelabel_icon_clone.gameObject) as GameObject).GetComponent(typeof(Label)) as Label;
								tmpObj2.rect.x = tmpObj.rect.x-10;
								sourceObj.addUIObject(tmpObj2);
						}
						if(sourcelabel_label_clone != null)
						{
								var tmpObj1 = (GameObject.Instantiate(sourcelabel_label_clone.gameObject) as GameObject).GetComponent(typeof(Label)) as Label;
								tmpObj1.rect.x = tmpObj.rect.x - 48;
								tmpObj1.txt = _Global.NumSimlify(_Global.INT64(scoreGroupRewards[i].FromRank),3,false);
								
								sourceObj.addUIObject(tmpObj1);
						}
						// On the last threshold the filled bar is sized: a score at or above it
						// gives 557 pixels, and a lower score gives a proportional width, e.g. 250
						// of 1000 gives 560*250/1000 = 140.
						if(i == ListCount-1)
						{
								if(_Global.FLOAT(data["ranking"]["myScore"]["score"]) >= _Global.FLOAT(scoreGroupRewards[i].FromRank))
										source_top.rect.width = 557f;
								else
										source_top.rect.width = totalWidth * _Global.INT32(data["ranking"]["myScore"]["score"])/_Global.INT32(scoreGroupRewards[i].FromRank);
						}
				}
				
		}
		/// <summary>
		/// Drops the list rows and the generated markers so that a later Init starts empty.
		/// </summary>
		public override void OnPopOver()
		{
				rankList.Clear();
				sourceObj.clearUIObject();
		}
		public override void ShowRank(UnityScript.Lang.Array listData)
		{				
				// A null list clears the rows and shows the "no results" label. Any non-null list
				// replaces the rows and resets the list position.
				if(listData != null && listData.length >= 0)
				{   
						lbl_noresult.SetVisible(false);
						rankList.SetData(listData);
						rankList.ResetPos();
				}
				else 
				{       
						rankList.ClearData(); 
						lbl_noresult.SetVisible(true);
				}            
		}
		
		public override void setPage(int cur, int total)
		{
				ec_Btn4Page.setPages(cur,total);
		}
		
		
		public override void Update()
		{
				base.Update();
				// The event time text is refreshed every frame from GetWorldBossTimeTip.
				l_time.txt =GameMain.singleton.GetWorldBossTimeTip();
				rankList.Update();
		}

		private void ec_gotoPage(int page)
		{
				// The current boss event id is sent as a string along with the requested page, and
				// the reply arrives in setRankListWithBuiltinArray.
				var curBossId = GameMain.singleton.GetCurBossEventId();
				EventCenter.getInstance().reqGetBossPageOfRanking(page,_Global.GetString(curBossId),new System.Action<int, int, HashObject[]>(setRankListWithBuiltinArray));
		}

		/// <summary>
		/// Adapter that matches the callback signature the request expects and forwards to
		/// SetRankList.
		/// </summary>
		private void setRankListWithBuiltinArray(int cur,int total,HashObject [] listData)
		{
				SetRankList(cur,total,listData);
		}
		
		/// <summary>
		/// The page buttons are updated first; a null list leaves the existing rows in place.
		/// </summary>
		public override void SetRankList(int cur, int total, UnityScript.Lang.Array listData )
		{
				setPage(cur, total);
				if(listData != null)
				{
						rankList.SetData(listData);
						rankList.ResetPos();
				}
		}

}
