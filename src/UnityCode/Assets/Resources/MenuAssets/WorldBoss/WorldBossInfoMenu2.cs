/*
 * Popup that wraps WorldBossInfoMenu and adds a scrollable list of the boss type's drop rewards.
 * OnPush forwards the boss message to the inner panel, then reads the same boss type's show_reward
 * string, splits it with GetStringListByString, and fills the list.
 */
using PBMsgWorldBossSocket;
using KBN;
using KBN.DataTable;

[System.Serializable]
public class WorldBossInfoMenu2 : PopMenu
{
		
		public WorldBossInfoMenu worldBossInfo;
		public WorldBossDropItem item;
		
		public ScrollList scroll;
		
		
		public KBN.DataTable.WorldBoss gds_worldboss; 
		
		public override void Init()
		{
				base.Init();
				// Clears the inherited middle body picture.
				bgMiddleBodyPic = null;
				worldBossInfo.Init();
				
				scroll.Init(item);
		}
		
		
		public override void  OnPush(object param)
		{
				worldBossInfo.OnShow(param);
				
				PBMsgWorldBossSocket.PBMsgWorldBossSocket info = param as PBMsgWorldBossSocket.PBMsgWorldBossSocket;
				gds_worldboss = GameMain.GdsManager.GetGds<GDS_WorldBoss>().GetItemById(info.bossTypeId);
				
				
				var list = _Global.GetStringListByString(gds_worldboss.show_reward);
				scroll.SetData(list);
				
				
		}
		
		public override void OnPopOver()
		{
				// Popping clears both the inner panel and the reward rows.
				worldBossInfo.OnPopOver();
				scroll.Clear();
		}
		
		public override void DrawItem()
		{
				worldBossInfo.Draw();
				scroll.Draw();
		}
		
		public override void Update()
		{
				scroll.Update();
		}
}
