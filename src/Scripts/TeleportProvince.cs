/*
 * A popup for choosing a province to teleport to. Init builds the province list once from the
 * province name table. OnPush fills the scroll list, shows the province of the current city and
 * selects the first entry if nothing is selected yet. Row clicks arrive through handleItemAction,
 * which keeps at most one Province marked selected. Submit asks for confirmation, and on OK it
 * uses item 911 with the selected province's id.
 */
using UnityEngine;

[System.Serializable]
public class TeleportProvince : PopMenu, IEventHandler
{
	[System.Serializable]
	public class Province
	{
		public int id;
		public string name;
		/// <summary>
		/// Set on the chosen row; handleItemAction clears the previous one before setting the new
		/// one.
		/// </summary>
		public bool selected;
	}
	
	private UnityScript.Lang.Array provinceData;
	public ScrollList provinceList;
	public ProvinceItem provinceTemplate;
	public Button btnSubmit;
	public Button btnCancel;
	public Label icon;
	public SimpleLabel curProvince;
	public SimpleLabel newProvince;
		
	/// <summary>
	/// Not cleared in OnPopOver, so a reopened menu keeps the last choice.
	/// </summary>
	private Province selectedProvince = null;
	
	//	########################################################################################################################################
	//  Menu Function
	
	public override void Init()
	{
		base.Init();
    	
    	provinceData = new UnityScript.Lang.Array();
    	InitProvinceData();    		
		
    	provinceList.Init(provinceTemplate);
    	// Row actions are routed to handleItemAction on this menu.
    	provinceList.itemDelegate = this;
    	btnCancel.OnClick = new System.Action<object>((object param) => {
    		MenuMgr.getInstance().PopMenu("");
    	});
    	btnSubmit.OnClick = new System.Action<object>((object param) => {
			string confirmText = KBN.Datas.getArString("Teleport.TeleportConfirm");
			// selectedProvince is set in OnPush, so submitting relies on the menu having been
			// pushed first.
			confirmText += "\n" + selectedProvince.name;    			
			ConfirmDialog cDialog = MenuMgr.getInstance().getConfirmDialog();
			cDialog.setButtonText(KBN.Datas.getArString("Common.OK_Button"), KBN.Datas.getArString("Common.Cancel"));
			cDialog.setLayout(600, 380);
			cDialog.setTitleY(120);
			// The shared confirm dialog is set up first and then pushed; its OK callback starts
			// the teleport.
			MenuMgr.getInstance().PushConfirmDialog(confirmText, "", new System.Action<object>((object result) => StartTeleport()), null);			
    	});
    	
    	btnSubmit.txt = KBN.Datas.getArString("Common.Submit");
    	btnCancel.txt = KBN.Datas.getArString("Common.Cancel_Button");
    	
    	title.txt = KBN.Datas.getArString("itemName.i911");
    	newProvince.txt = KBN.Datas.getArString("Common.NewProvince");
    	
    	icon.useTile = true;
    	icon.tile = TextureMgr.instance().ItemSpt().GetTile("i911");    	
    	icon.drawTileByGraphics = true;
	}
	
	public override void OnPopOver()
	{				
		provinceList.Clear();
	}
	
	public override void OnPush(object param)
	{					
		int castleId = GameMain.instance().getCurCityId();
     	HashObject castle = GameMain.instance().GetCityInfo(castleId);
						
		provinceList.SetData(provinceData);
		provinceList.ResetPos();
		
		curProvince.txt = KBN.Datas.getArString("Common.CurrentProvince") + ": ";
		// The province number comes from the city's "a4" field and is looked up as
		// "provinceName.p" plus that value.
		curProvince.txt += KBN.Datas.getArString("provinceName." + "p" + castle["a" + 4].Value);
		
		if(selectedProvince == null)
		{	
			selectedProvince = provinceData[0] as Province;
			selectedProvince.selected = true;
		}		
	}
	
	public override void InitProvinceData()
	{
		UnityScript.Lang.Array provinceNameData = KBN._Global.GetObjectKeys(Datas.instance().provinceNames());
		for(int i = 0;i < provinceNameData.length;i++)
		{
			Province province = new Province();
			// Keys have the form "p" plus a number, so splitting on 'p' leaves the number in slot
			// 1: "p12" splits into "" and "12", giving id 12.
			province.id = KBN._Global.INT32((provinceNameData[i] as string).Split("p"[0])[1]);
			province.name = KBN.Datas.getArString("provinceName." + provinceNameData[i]);	
			provinceData.Push(province);
		}
	}
	
	public override void handleItemAction(string action, object param)
    {
        switch(action) {
            case "province_select":
            	if(selectedProvince != null)
            		selectedProvince.selected = false;
            	selectedProvince = param as Province;
            	// The param must be a Province; anything else becomes null and fails here.
            	selectedProvince.selected = true;        		              

                break;

        }
    }
	
    //	#####################################################################################################################################
    //  Draw Function

	public override void DrawItem() {    	
		icon.Draw();
    	curProvince.Draw();
    	newProvince.Draw();
		provinceList.Draw();
    	btnSubmit.Draw();
    	btnCancel.Draw();    	
    }
	
	public override void StartTeleport()
	{
		MyItems itemUsingScript = MyItems.instance();		      
        // Uses the same item id as the menu's title and icon, with the chosen province id.
        itemUsingScript.useTeleportProvinceDo(911, selectedProvince.id);
	}
	
	//  #####################################################################################################################################
	//  Logic Function
	
	public override void Update() {
		provinceList.Update();
    }
}
