/*
 * Panel for a single world boss on the map. OnShow reads a boss socket message, stores its id and
 * coordinates, and shows remaining health as a percentage and a bar. It looks up the boss type's
 * names and texts, and sets the image and attack button by status. It also picks a direction text
 * from the boss position relative to the current city. Attack opens the march menu only while the
 * current city's boss marches are below the allowed count, and MarchShare sends the boss name and
 * coordinates to chat.
 */
using System.Collections;
using UnityEngine;
using PBMsgWorldBossSocket;
using KBN;
using KBN.DataTable;

[System.Serializable]
public class WorldBossInfoMenu : ComposedUIObj
{
		
		public Label bg;
		public Label bossName;
		public Label currentBlood;
		public Label img;
		public Button attackBtn;
		public Button helpBtn;
		
		/// <summary>
		/// Boss coordinates from the last OnShow, used by Attack, MarchShare and the position
		/// label.
		/// </summary>
		int x;
		int y;
		public Label point;
		public Label endTime;
		public Label des;
		public Button closeBtn;
		public KBN.DataTable.WorldBoss gds_worldboss; 
		public Label sliderTop;
		public Label dropTip;
		public Label direction;
		public Button marchShareBtn;
		private int bossId;
		
		public override void Init()
		{
				base.Init();
				bg.Init();
				bossName.Init();
				currentBlood.Init();
				img.Init();
				attackBtn.Init();
				helpBtn.Init();
				attackBtn.OnClick = new System.Action(Attack);
				helpBtn.OnClick = new System.Action(OpenHelp);
				point.Init();
				endTime.Init();
				des.Init();
				direction.Init ();
				closeBtn.OnClick = new System.Action(close);
				dropTip.txt=Datas.getArString("WorldBoss.AttackBoss_Text1");
				
				marchShareBtn.OnClick = new System.Action(MarchShare);
		}
		
		public override void  UpdateItems()
		{
				
		}
		
		private void MarchShare()
		{
				var menuName = "ChatMenu";
				Hashtable param = null;
				// For example, a boss at 120,345 gives "<name>-(120,345)", passed to the chat
				// menu's normal tab.
				string data = bossName.txt + "-("+ x + "," + y +")";
				param = new Hashtable();
				param.Add("tabName", "normal");
				param.Add("marchShare", data);
				MenuMgr.getInstance().PushMenu(menuName, param);
		}
		public override void close()
		{
				MenuMgr.getInstance().PopMenu("WorldBossInfoMenu");
		}
		
		public override void OnShow (object param)
		{
				if (param == null)
						return;
				if(param != null)Debug.Log("WorldBossInfoMenu:info: "+param);
				PBMsgWorldBossSocket.PBMsgWorldBossSocket info = param as PBMsgWorldBossSocket.PBMsgWorldBossSocket;
				bossId = info.bossId;
				x = info.xCoord;
				y = info.yCoord;
				// blood is in hundredths of a percent: 7550 shows "75.5%" and sets the bar to
				// 0.755*320 = 241.6 pixels.
				currentBlood.txt = info.blood/100f + "%";
				sliderTop.rect.width = (info.blood/10000f)*320;
				// Name, description texts and rewards come from the GDS row for the boss type, not
				// from the individual boss.
				gds_worldboss = GameMain.GdsManager.GetGds<GDS_WorldBoss>().GetItemById(info.bossTypeId);
				bossName.txt = Datas.getArString(gds_worldboss.Boss_name);
				point.txt =  "(" + x +"," + y +")";
				SetBossState(info.status);	
				var gameMain = ((GameMain)GameMain.singleton);
				var cityInfo = gameMain.GetCityInfo(gameMain.getCurCityId());
				// City coordinates are read from the city info keys "a2" and "a3" and passed with
				// the boss position to IsFrontAttack, which picks between two direction texts.
				int onecityX = _Global.INT32(cityInfo["a"+2]);
				int onecityY = _Global.INT32(cityInfo["a"+3]);
				Debug.LogWarning("x=" + onecityX + "  y=" + onecityY);
				if(KBN.WorldBossController.singleton.IsFrontAttack(info.xCoord, info.yCoord,onecityX,onecityY))
					direction.txt = Datas.getArString("WorldBoss.AttackBoss_Text8");
				else
					direction.txt = Datas.getArString("WorldBoss.AttackBoss_Text9");
		}
		
		private void SetBossState(int state)
		{
				// Per the case comments, status 0 is dead, 1 normal, 2 enraged, 3 weak and 4
				// hidden. Each case sets the description, the image and the buff background behind
				// endTime, except 4, which only resets the buff background and leaves the earlier
				// text and image.
				switch(state)
				{
				//dead
				case 0:
						des.txt = Datas.getArString(gds_worldboss.drama_normal);
						img.mystyle.normal.background = TextureMgr.instance().LoadTexture("boss_dead", TextureType.WORLDBOSS);
						endTime.mystyle.normal.background = TextureMgr.instance().LoadTexture("none", TextureType.WORLDBOSS);
						break;
						//common
				case 1:
						des.txt = Datas.getArString(gds_worldboss.drama_normal);
						img.mystyle.normal.background = TextureMgr.instance().LoadTexture("boss_normal", TextureType.WORLDBOSS);
						endTime.mystyle.normal.background = TextureMgr.instance().LoadTexture("none", TextureType.WORLDBOSS);
						break;
						//enrage
				case 2:
						des.txt = Datas.getArString(gds_worldboss.drama_angry);
						img.mystyle.normal.background = TextureMgr.instance().LoadTexture("boss_mad", TextureType.WORLDBOSS);
						endTime.mystyle.normal.background = TextureMgr.instance().LoadTexture("buff_fanu", TextureType.WORLDBOSS);
						break;
						//weak
				case 3:
						des.txt = Datas.getArString(gds_worldboss.drama_weak);
						img.mystyle.normal.background = TextureMgr.instance().LoadTexture("boss_awake", TextureType.WORLDBOSS);
						endTime.mystyle.normal.background = TextureMgr.instance().LoadTexture("buff_xuruo", TextureType.WORLDBOSS);
						break;
						//hide
				case 4:
						endTime.mystyle.normal.background = TextureMgr.instance().LoadTexture("none", TextureType.WORLDBOSS);
						break;
				}
				
				// Dead and hidden bosses can't be attacked, so the handler is removed and the
				// button hidden; the other states restore both.
				if(state == 0 || state == 4)
				{
						attackBtn.OnClick = null;
						attackBtn.SetVisible(false);
				}			
				else
				{
						attackBtn.SetVisible(true);
						attackBtn.OnClick = new System.Action(Attack);
				}
		}
		
		
		private void Attack()
		{
				// Under the limit, this panel is closed before the march menu is pushed with type
				// 4 and the boss selection is hidden.
				if(checkWorldBossOverMarch() )			
				{
						close();
						MenuMgr.getInstance().PushMenu("MarchMenu", new Hashtable{{"x",x},{"y",y},{"type",4}}, "trans_zoomComp");
						KBN.WorldBossController.singleton.HideBossSelect();
				}
				else
				{
						ErrorMgr.instance().PushError("", Datas.getArString("Error.err_1553"));
				}
		}
		
		/// <summary>
		/// Returns true while the current city's boss marches number fewer than GetWorldBossCount;
		/// for example, 2 active marches with a limit of 3 allow an attack.
		/// </summary>
		public override bool checkWorldBossOverMarch()
		{
				var checkArray = March.instance().getMarchListByFilter(new MarchFilter(GameMain.instance().getCurCityId()));
				var checkLen = checkArray.length;
				var maxLen = KBN.GameMain.singleton.GetWorldBossCount();
				return (checkLen < maxLen);
		}
		
		private void OpenHelp()
		{
				MenuMgr.getInstance().PushMenu("WorldBossHelpMenu", "bossInfo", "trans_zoomComp");
		}
		
		public override void DrawItem()
		{
				bossName.Draw();
				currentBlood.Draw();		
				img.Draw();
				attackBtn.Draw();
				point.Draw();
				endTime.Draw();
				des.Draw();
				helpBtn.Draw();
				direction.Draw();
		}
		public override void OnPopOver()
		{
				base.OnPopOver();
		}
		
		/// <summary>
		/// Filter called by getMarchListByFilter with the march as the first argument. It counts a
		/// march only when the march belongs to the given city, its status is neither -1 nor 0, and
		/// its worldBossId is nonzero.
		/// </summary>
		private class MarchFilter : Boo.Lang.ICallable
		{
				private int cityId;
				
				public MarchFilter(int cityId)
				{
						this.cityId = cityId;
				}
				
				public object Call(object[] args)
				{
						var march = args[0] as MarchVO;
						var status = march.marchStatus;
						return cityId == march.cityId && status != -1 && status != 0 && march.worldBossId != 0;
				}
		}
}
