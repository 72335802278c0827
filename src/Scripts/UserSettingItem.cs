/*
 * One row of the user settings list, showing a user's name and a remove button. The button removes
 * the user from the blocked or the ignored list, depending on the menu's list type. On success it
 * shows a toast and refreshes the menu.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class UserSettingItem : ListItem {
	public Button removeBtn;
	public Label userName;
	public Label divideLine;
	
	private int userId;
	private int listType;
	
	public override void SetRowData(object data)
	{
		UserSettingMenu userSettingMenu = MenuMgr.getInstance().getMenu("UserSettingMenu") as UserSettingMenu;
		// The list type is read when the row is filled, so the row keeps the type it was built
		// for; the data needs uid and name.
		listType = userSettingMenu.getListType();
		userId = KBN._Global.INT32((data as System.Collections.Hashtable)["uid"]);
		userName.txt = (data as System.Collections.Hashtable)["name"] as string;
	}
	
	public override int Draw() {
		GUI.BeginGroup(rect);
    	userName.Draw();
    	removeBtn.Draw();
    	divideLine.Draw();
    	GUI.EndGroup();
    	
    	return 0;
	}
	
	private void handleClick()
	{		
		// Type 0 removes a blocked user and type 1 an ignored user; any other type does nothing.
		if(listType == 0) {
			UserSetting.getInstance().removeBlockUser(userId, new CallableAction(successFunc));
		}
		else if(listType == 1) {
			UserSetting.getInstance().removeIgnoreUser(userId, new CallableAction(successFunc));
		}
	}
	
	private void successFunc(object data)
	{
		MenuMgr.getInstance().PushMessage(KBN.Datas.getArString("Settings.UserToast"));
		UserSettingMenu userSettingMenu = MenuMgr.getInstance().getMenu("UserSettingMenu") as UserSettingMenu;
		userSettingMenu.displayInfor();
	}
	
	public override void Init()
	{
		userName.Init();
		divideLine.Init();
		
		removeBtn.Init();
		removeBtn.OnClick = new System.Action(handleClick);
		removeBtn.txt = KBN.Datas.getArString("Settings.UserRemove");		
	}
}
