/*
 * Lists each troop type's migration limit against the player's total, then confirms before moving
 * on to role info. OnPush captures the enclosing MigrateMenu and builds rows from the "data" hash.
 * The next button opens a confirmation dialog whose callback requests role info for the selected
 * server, and the result is pushed as the roleInfo sub-menu on that MigrateMenu.
 */
using UnityEngine;
using KBN;

[System.Serializable]
public class MigrateTroopLimit : SubMenu{
	//行军的界面
	public Label titleBackGroung;
	public Label smallBackground;
	public Label smallTitleBack;
	public Label noticeLabel;
	public Button nextButton;

	public Label type;
	public Label bring;
	public Label own;
	public Label fenge1;
	public Label fenge2;

	public ScrollList scroll;
	public Label decLabel;
	public MigrateResItem resListItem;
	UnityScript.Lang.Array list;
	public MigrateRoleInfo roleInfo; // next page


	/// <summary>
	/// Set in OnPush and used later by the role-info success callback.
	/// </summary>
	MigrateMenu migrateMenu;
	public override void Init(){
		roleInfo.Init();


		title.txt = KBN.Datas.getArString("Migrant.MercenaryLimit_Text1");



		type.txt = KBN.Datas.getArString("Migrant.MercenaryLimit_Text3");
		bring.txt = KBN.Datas.getArString("Migrant.MercenaryLimit_Text4");
		own.txt = KBN.Datas.getArString("Migrant.MercenaryLimit_Text5");

		noticeLabel.txt = KBN.Datas.getArString("Migrant.MercenaryLimit_Text6");
		decLabel.txt = KBN.Datas.getArString("Migrant.MercenaryLimit_Text2");
		nextButton.txt = KBN.Datas.getArString("Migrant.MercenaryLimit_Text7");
		nextButton.OnClick = new System.Action<object>(OnNextBtnClick);



		scroll.Init(resListItem);

		list = new UnityScript.Lang.Array ();
	}
	/// <summary>
	/// Nothing is requested until the dialog invokes its callback.
	/// </summary>
	void OnNextBtnClick(object param)
	{
		ComparedData cdata = new ComparedData();
		cdata.callBack = new System.Action(delegate() {
			GetMigrateRoleInfo();
		});
		cdata.msgTxt = KBN.Datas.getArString("Migrant.MercenaryLimit_Text8");
		MenuMgr.getInstance().PushMenu("MigrateComparedDialog", cdata, "trans_zoomComp");
	}
	void GetMigrateRoleInfo()
	{
		Boo.Lang.ICallable callBack = new MigrateCallable(delegate(HashObject result)
		{
			migrateMenu.PushSubMenu(roleInfo, result);
		});
		Boo.Lang.ICallable errorCallBack = new MigrateCallable(delegate(string errorMsg,string errorCode)
		{
			ErrorMgr.instance().PushError("", KBN.Datas.getArString("Error.err_" + errorCode));
		});
		// The server id is read from the current MigrateMenu found again, not from the one
		// captured in OnPush.
		PopMenuComponent popup = MenuMgr.getInstance().GetCurMenu() as PopMenuComponent; 
		MigrateMenu mmenu = popup.GetPopMenu() as MigrateMenu;

		int serverId = mmenu.getSelectServeId();
		global::UnityNet.GetMigrateRoleInfo(serverId, callBack, errorCallBack);
	}
	public override void OnPush(System.Object param)
	{
		PopMenuComponent popup = MenuMgr.getInstance().GetCurMenu() as PopMenuComponent; 
		migrateMenu = popup.GetPopMenu() as MigrateMenu;


		// Each key of "data" is a unit name that maps to a total and a limit; for example, total
		// 500 and limit 200 give a row with bring 200 and own 500.
		HashObject result = param as HashObject;
		HashObject data = result["data"] as HashObject;


		list = new UnityScript.Lang.Array ();
		UnityScript.Lang.Array keys = (UnityScript.Lang.Array)KBN._Global.GetObjectKeys(data);
		for(int i =0 ;i < keys.length ; i++){
			long total = KBN._Global.INT64( data[(string)keys[i]]["total"]);
			long limit = KBN._Global.INT64( data[(string)keys[i]]["limit"]);

            MigrateRoleInfo.BringResData cellData = new MigrateRoleInfo.BringResData();
			cellData.typeName = KBN.Datas.getArString("unitName."+keys[i]);
			cellData.bring = limit;
			cellData.isResource = false;
			cellData.own = total;
			list.push(cellData);
		}
		scroll.Clear();
		scroll.SetData(list);
		scroll.ResetPos();

	}
	
	
	
	public override void DrawItem(){
		smallBackground.Draw();
		smallTitleBack.Draw();

		type.Draw();
		bring.Draw();
		own.Draw();
		fenge1.Draw();
		fenge2.Draw();

		decLabel.Draw();
		noticeLabel.Draw();
		nextButton.Draw();
		scroll.Draw();
	}
	
	public override void DrawBackground() {
		titleBackGroung.Draw();
	}
	
	
	public override void Update()
	{
		
		scroll.Update();
	}
}
