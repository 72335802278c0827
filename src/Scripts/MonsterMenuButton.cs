using KBN;

// A button of the monster event's NGUI prefab (UGUIMonsterMenu): its label takes NGUI's OnClick
// and hands it to the monster menu: "Attack" attacks the boss of the chosen kind, "GetDummy" opens
// the monster shop, "GetHelp" the event's help.
[System.Serializable]
public class MonsterMenuButton : UILabel
{
	public string action;

	public void OnClick()
	{
		MonsterMenu menu = MenuMgr.getInstance().getMenu("MonsterMenu", false) as MonsterMenu;
		if (menu == null)
		{
			return;
		}
		switch (action)
		{
			case "Attack":
				menu.Attack();
				break;
			case "GetDummy":
				menu.GetDummy();
				break;
			case "GetHelp":
				menu.GetHelp();
				break;
		}
	}
}
