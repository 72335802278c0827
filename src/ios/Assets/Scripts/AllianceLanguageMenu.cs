/*
 * Lists the alliance languages as single-choice rows. Each row registers the menu as its
 * handlerDelegate; selecting a row calls SetSelected(true), which reports
 * "Alliance_Language_toggle" to the menu, and the menu deselects the previous row and stores the
 * new id in selectId. The int passed to OnPush sets the OK button's behaviour: 0 saves the choice
 * locally and refreshes AllianceMenu, 1 sends it to the server and applies the returned id, and 2
 * hides OK. When the menu is popped it broadcasts "AllianceLanguage" with selectId.
 */
using System;
using UnityEngine;
using KBN.DataTable;
using KBN;

[Serializable]
public class AllianceLanguageItem : ListItem {
	public ToggleButton toggleBtn;
	public Label l_icon;
	public Label l_name;
	public Button defultBtn;
	
	public bool _selected = false;
	public int id;
	public AllianceLanguage data;

	public AllianceLanguageItem()
	{
	}
		
	public override void Init()
	{
		base.Init();
		toggleBtn.Init();
		l_icon.Init();
		l_name.Init();
		defultBtn.Init();
		
		// If AllianceLanguageMenu is not registered with MenuMgr, handlerDelegate stays unset and
		// selections are never reported.
		AllianceLanguageMenu menu = MenuMgr.getInstance().getMenu("AllianceLanguageMenu") as AllianceLanguageMenu;
		if(menu != null)
			handlerDelegate = menu;
		
		toggleBtn.selected = false;
		_selected = false;
		defultBtn.OnClick = selectClick;
	}

	public override void SetRowData (object data)
	{
		// Rows are reused for new data, so the previous highlight is cleared before the new
		// language is shown.
		SetSelected(false);
		this.data = data as AllianceLanguage;
		this.id = this.data.LanguageId;
		l_icon.mystyle.normal.background = TextureMgr.instance().LoadTexture(this.data.flagicon, TextureType.ALLIANCELANGUAGE);
		l_name.txt = Datas.getArString(this.data.LanguageName);
	}

	protected override void selectClick (object clickParam)
	{
		// Clicking a row that is already selected does nothing, so a row cannot be deselected by
		// clicking it.
		if( !_selected )		
			SetSelected(true);
	}
	
	public override void SetSelected(bool b)
	{
		_selected = b;
		toggleBtn.selected = b;
		if( b )
		{
			defultBtn.mystyle.normal.background = TextureMgr.instance().LoadTexture("paymentSelectBack", TextureType.DECORATION);
			l_name.SetNormalTxtColor(FontColor.Orange_FF);
		}		
		else
		{
			l_name.SetNormalTxtColor(FontColor.Blue_Link);
			defultBtn.mystyle.normal.background = TextureMgr.instance().LoadTexture("paymentBack", TextureType.DECORATION);
		}	
		// Only selection is reported. Deselection stays silent, which keeps the menu's
		// SetSelected(false) call on the old row from calling back into the menu.
		if( b && handlerDelegate != null)
			handlerDelegate.handleItemAction("Alliance_Language_toggle",this);
	}

	public override void DrawItem ()
	{		
			defultBtn.Draw();
			l_icon.Draw();
			l_name.Draw();
			toggleBtn.Draw();
	}
}

[Serializable]
public class AllianceLanguageMenu : PopMenu,IEventHandler{
	
	public ScrollList scroll;
	public AllianceLanguageItem item;
	public Button backbtn1,backbtn2;
	public AllianceLanguageItem selectItem;
	/// <summary>
	/// 0 means nothing chosen; ClickSelect ignores 0 for both types.
	/// </summary>
	public int selectId = 0;
	public Button btn;
	public int type;
	
	public AllianceLanguageMenu()
	{}
	
	public override void Init ()
	{
		base.Init ();
		selectId = 0;
		item.Init();
		scroll.Init(item);
		
		backbtn1.Init();
		backbtn1.OnClick = ReturnBack;
		backbtn2.Init();
		backbtn2.OnClick = ReturnBack;
		
		btn.txt = KBN.Datas.getArString("paymentLabel.ok");
		btn.Init();
		btn.OnClick = ClickSelect;
		
		title.txt = KBN.Datas.getArString("Alliance.Language_Title");
	}
	
	private void ClickSelect()
	{
		if(type == 0){
			AllianceMenu menu = MenuMgr.getInstance().getMenu("AllianceMenu") as AllianceMenu;
			if(menu != null)
			{
				if (selectId != 0){
					KBN.Alliance.languageSet = selectId;
					menu.info1.RefreshLanguage(selectId);
				}
			}
			// The menu closes for type 0 even when no language was picked.
			ReturnBack();
		} 
		else if (type == 1){
			if(selectId != 0) {
				// The menu closes only when the server reply contains "ok"; otherwise it stays
				// open.
				AnotherCallBack a =  delegate(HashObject result){
					if(result["ok"] != null){
						int languageId = KBN._Global.INT32(result["languageId"]);
						Alliance.getInstance().SetMyAllianceLanguage(languageId);	
						ReturnBack();
					}
				};
				UnityNet.SetAllianceLanguage( selectId, a, null);
			}
		}
	}

	public override void OnPush (object param)
	{
		base.OnPush (param);
		type = KBN._Global.INT32(param);
		scroll.SetData(KBN.GameMain.GdsManager.GetGds<GDS_Alliancelanguage>().GetItems());
		// Type 2 is a view-only mode with no OK button.
		btn.SetVisible( !(type == 2));
	}

	public override void handleItemAction (string action, object data)
	{
		if( action == "Alliance_Language_toggle")
		{
			// Unselects the row chosen earlier before the new one takes over, unless the same row
			// is reported again.
			if( selectItem && selectItem != data)
				selectItem.SetSelected(false);
			selectItem = data as AllianceLanguageItem;
			selectId = selectItem.id;
		}		
	}

    public override void DrawItem()
    {
		scroll.Draw();
		backbtn1.Draw();
		backbtn2.Draw();
		btn.Draw();
	}

	public override void OnPopOver ()
	{
		scroll.Clear();
		// Sends 0 when no language was selected.
		MenuMgr.getInstance().sendNotification("AllianceLanguage",selectId);
	}
	
	public override void Update ()
	{
		scroll.Update();
		// Restores the highlight when the row still holds selectId but its state was cleared, for
		// example by SetRowData resetting a reused row.
		if(selectItem != null && selectId == selectItem.id && selectItem._selected == false)
		{
			selectItem.SetSelected(true);
		}
	}

	public override void ReturnBack()
	{
		KBN.MenuMgr.instance.PopMenu(string.Empty);
	}
}
