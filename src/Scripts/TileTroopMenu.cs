/*
 * Lists the troops on a tile, using a NavigatorController whose root page is the troop list and
 * whose detail page is marchInfo. Init must run before OnPush. OnPush must receive a
 * TileInfoPopUp.TileTroopMenuParam, because Update, DrawItem, popedFunc and OnPopOver all read it.
 * Selecting a row pushes the march details, and popping back removes that troop if it was flagged
 * for removal. In Carmot mode the navigator is cleared, and carmotTroopInfo is updated and drawn
 * instead.
 */
using UnityEngine;

[System.Serializable]
public class TileTroopMenu : PopMenu, IEventHandler
{
    public Label     separateLine1;
    public Label     separateLine2;
	public ComposedUIObj troops;
	public Label troopEmpty;
	public ScrollList list;
	public ListItem listItem;
	public RallyMarchInfo marchInfo;
	public CarmotTileTroopInfo carmotTroopInfo;
	private NavigatorController nc;
	protected TileInfoPopUp.TileTroopMenuParam tileTroopMenuParam;
	public BGMenu bgMenu;
	
	public TileTroopMenu()
	{
		nc = new NavigatorController();
	}
	
	public override void Init()
	{
		base.Init();
		bgMenu.Init();
		bgMenu.m_color = new Color(1, 1, 1, 0.8f);

		// troops groups the list with the empty-state label, and list.itemDelegate = this routes
		// row clicks to handleItemAction.
		troops.component = new UIObject[] { list, troopEmpty };
		troopEmpty.txt = KBN.Datas.getArString("March.NO_MoveMent");
		list.Init(listItem);
		list.itemDelegate = this;
		nc.Init();
		nc.soundOn = false;
		nc.popedFunc = popedFunc;
		nc.pushedFunc = priv_onPushed;
		// troops becomes the navigator's root page, so marchInfo is pushed on top of it and
		// popping returns to the list.
		nc.push(troops);
		marchInfo.Init(nc);
		carmotTroopInfo.Init();
	}
	
	public override void OnPush(object param)
	{
		this.checkIphoneXAdapter();
		tileTroopMenuParam = param as TileInfoPopUp.TileTroopMenuParam;
		if (tileTroopMenuParam.isCarmot)
		{
			// Clearing the navigator removes the troop page, so nc.DrawItems draws nothing
			// alongside carmotTroopInfo.
			nc.clear();
			title.txt = tileTroopMenuParam.title;
			carmotTroopInfo.SetVisible(true);
			carmotTroopInfo.SetData(tileTroopMenuParam.coordX, tileTroopMenuParam.coordY);
			troops.SetVisible(false);
		}
		else
		{
			carmotTroopInfo.SetVisible(false);
			title.txt = tileTroopMenuParam.title;
			if (tileTroopMenuParam.troopList != null && tileTroopMenuParam.troopList.length > 0)
			{
				list.SetData(tileTroopMenuParam.troopList);
				list.SetVisible(true);
				troopEmpty.SetVisible(false);
			}
			else
			{
				list.SetVisible(false);
				troopEmpty.SetVisible(true);
			}
		}
	}
	
	public override void FixedUpdate()
	{
		nc.u_FixedUpdate();
	}
	
	public override void Update()
	{
		nc.u_Update();
		if (tileTroopMenuParam.isCarmot)
			carmotTroopInfo.Update();
	}
	
	public override int Draw()
	{
		bgMenu.Draw();
		base.Draw();
		return 0;
	}
	
	public override void DrawItem()
	{
		if (tileTroopMenuParam.isCarmot)
		{
			carmotTroopInfo.Draw();
		}
		separateLine1.Draw();
		nc.DrawItems();
		separateLine2.Draw();
	}
	
	public override void handleItemAction(string action, object param)
	{
		// Pushes the detail page and then hands it the clicked row's data; priv_onPushed calls
		// didShowed once it is on top.
		nc.push(marchInfo);
		marchInfo.showMarchInfo(param);
	}
	
	protected override void popedFunc(NavigatorController nc, UIObject prevObj)
	{
		Attack.TileTroopInfo param = marchInfo.getTileTroopInfo();
		// The flagged troop is found by reference and removed once, and the list is scrolled back
		// and rebound; the empty label shows if no troops remain.
		if (param != null && param.c_willBeRemoved) {
			for (int i = 0; i < tileTroopMenuParam.troopList.length; i++) {
				if (tileTroopMenuParam.troopList[i] == (object)param) {
					tileTroopMenuParam.troopList.RemoveAt(i);
					list.ResetPos();
					list.SetData(tileTroopMenuParam.troopList);
					break;
				}
			}
			if (tileTroopMenuParam.troopList.length > 0)
			{
				list.SetVisible(true);
				troopEmpty.SetVisible(false);
			}
			else
			{
				list.SetVisible(false);
				troopEmpty.SetVisible(true);
			}
		}
	}
	
	public override void OnPopOver()
	{
		// Carmot data is closed before everything is cleared, so the next OnPush starts with an
		// empty navigator and list.
		if (tileTroopMenuParam.isCarmot)
			carmotTroopInfo.onClose();
		
		nc.clear();
		list.Clear();
		marchInfo.Clear();
		carmotTroopInfo.Clear();
	}
	
	private void priv_onPushed(NavigatorController navCtrl, UIObject uiObj)
	{
		RallyMarchInfo marchInfo = navCtrl.topUI as RallyMarchInfo;
		if (marchInfo == null)
			return;
		
		marchInfo.didShowed();
	}
}
