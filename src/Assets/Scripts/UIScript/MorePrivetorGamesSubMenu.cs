/*
 * Submenu holding a scroll list with a single MorePrivetorGamesItem. The item's Init runs before
 * it is added, so its title and click handler are set first. Update and DrawItem forward to the
 * list, and the back button is drawn over it.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
[Serializable]
public class MorePrivetorGamesSubMenu : SubMenu
{
	public ScrollView GamesList;
	public MorePrivetorGamesItem MoreGamesItem;

	public MorePrivetorGamesSubMenu()
	{
	}
	
	public override  void Init(ComposedMenu parent)
	{
		base.Init(parent);
		MoreGamesItem.Init();
		GamesList.addUIObject(MoreGamesItem);
		title.txt = KBN.Datas.getArString("Settings.MorePrivetorGames");
	}
	
	public override  void Update()
	{
		GamesList.Update();
	}
	
	public override  void DrawItem()
	{
		GamesList.Draw();
		btnBack.Draw();
	}
	
	public override  void OnPush(object param)
	{
	}
}
