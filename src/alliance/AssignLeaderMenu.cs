/*
 * A pop-up for choosing a new alliance leader. When pushed, it requests the member names and lists
 * them. A click on an item sends a new-chancellor request for that member, and on success it shows
 * a toast and closes.
 */
using UnityEngine;

[System.Serializable]
public class AssignLeaderMenu : PopMenu, IEventHandler
{
	public Texture2D line_texture;
	public Label l_name;
	public Label l_might;
	public ScrollList scroll_list;
	public AllianceLeaveItem ins_leadItem;
	
	public override void Init()
	{
		base.Init();
		
		btnClose.OnClick = new System.Action<object>(buttonHandler);		
		l_name.txt = Datas.getArString("Common.Name");
		l_might.txt = Datas.getArString("Common.Might");
		title.txt = Datas.getArString("ResignAlliance.Assign_Leader");
		
		scroll_list.Init(ins_leadItem);
		scroll_list.itemDelegate = this;	
	}
	
	public override void DrawTitle()
	{
		title.Draw();
	}
	
	public override void DrawItem()
	{
		l_name.Draw();
		l_might.Draw();
		scroll_list.Draw();
		btnClose.Draw();
	}
	
	public override void Update()
	{
		scroll_list.Update();
	}
	
	public override void OnPush(object param)
	{
		Alliance.getInstance().reqAllianceMemberNames(memberLoaded);
	}
	
	protected override void memberLoaded(object[] list)
	{
		// The array from reqAllianceMemberNames goes straight into the list, one row per element.
		scroll_list.SetData(list);
	}
	
	public override void handleItemAction(string action,object param)
	{
		Alliance alliance = Alliance.getInstance();
		// Any item action triggers the request, whatever the action name. param must be a
		// HashObject holding string userId and displayName values.
		string userId = (string)(param as HashObject)["userId"].Value;
		string displayName = (string)(param as HashObject)["displayName"].Value;
		alliance.reqAllianceNewChancellor(userId, displayName, 6, onLeaved);
	}
	
	private void buttonHandler(object param)
	{
		close();
	}
	
	private void onLeaved()
	{
		MenuMgr.getInstance().PushMessage( Datas.getArString("ToastMsg.Alliance_AssignSucess") );
		close();
	}
	public override void DrawBackground()
	{
		base.DrawBackground();
		// Draws the divider line between the column headers and the list.
		drawTexture(line_texture, 40, 126, 500, 17);
	}
	
	public override void OnPopOver()
	{
		scroll_list.Clear();
	}
}
