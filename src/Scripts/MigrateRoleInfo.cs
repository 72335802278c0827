/*
 * Shows the player's own avatar and stats next to what a migration would carry, using the server
 * result passed to OnPush. getRoleInfo rebuilds two lists: list holds the gem and item rows for
 * scroll1, and resList holds one hash per city, which scroll3 shows one page at a time through
 * MigrateRoleResItems. ChangePage is driven by page notifications that MigrateMenu forwards. The
 * next button pushes accountMenu onto the enclosing MigrateMenu.
 */
using UnityEngine;
using System.Collections;
using KBN;
[System.Serializable]
public class MigrateRoleInfo : SubMenu{
	//城自己的信息
	public Button nextButton;
	public Label icon1;
	//top frame
	public Label mframeTop;
	public Label mframeTopTitle;
	public Label mframeBotomTitle;
	public Label mtitle;
	public Button infoButton1;
	public Button infoButton2 ;
	public Label noticeLabel;
	public Label noticeLabel2;
	public Label noRole;
	public Label icon2;
//	中上
	public Label lv1;
	public Label might1;
	public Label gems1;
	public Label city1;
	public Label line;
//	底
	public Label type1;
	public Label bring1;
	public Label own1;

	public ScrollList scroll1;
	public ScrollList scroll3;
	UnityScript.Lang.Array list;
	UnityScript.Lang.Array resList;
	public MigrateResItem resListItem;
	public MigrateRoleResItems migrateRoleResItem;


	public Label fenge1;
	public Label fenge2;
	public MigrateAccount accountMenu;


	/// <summary>
	/// Labels that show player stats are filled here once, so they show the values as of Init.
	/// </summary>
	public override void Init() {
		accountMenu.Init();
		infoButton1.OnClick = new System.Action<object>(OnInfo);
		infoButton2.OnClick = new System.Action<object>(OnInfo);

		scroll1.Init(resListItem);
		scroll3.Init(migrateRoleResItem);

		nextButton.OnClick = new System.Action<object>(OpenAccount);
		nextButton.txt = KBN.Datas.getArString("Migrate.Role_Button");

		mtitle.txt = KBN.Datas.getArString("Migrate.Role_Title");
		noRole.txt = KBN.Datas.getArString("Migrate.Role_NoRole");
		noticeLabel.txt = KBN.Datas.getArString("Migrate.Role_Rule");
		noticeLabel2.txt = KBN.Datas.getArString("Migrate.Role_Rule2");
		mframeTopTitle.txt = KBN.Datas.getArString("Migrate.Role_CurrentWorld");


		// Large resolutions use an 80-pixel avatar instead of 100 and move the first list 3 pixels
		// lower.
		if(_Global.IsLargeResolution())
		{
			icon1.rect = new Rect(61 , 150 , 80, 80);
			scroll1.rect = new Rect(38 , 350 , 530, 80);
		}
		else
		{
			icon1.rect = new Rect(61 , 135 , 100, 100);
			scroll1.rect = new Rect(38 , 347 , 530, 80);
		}


		icon1.useTile = true;
		icon1.tile = TextureMgr.instance().ElseIconSpt().GetTile(AvatarMgr.instance().GetAvatarTextureName(AvatarMgr.instance().PlayerAvatar));

		lv1.txt = GameMain.instance().getPlayerName() + " (" + string.Format(KBN.Datas.getArString("HeroHouse.Collection_Level"), GameMain.instance().getPlayerLevel()) + ")";
		might1.txt = string.Format(KBN.Datas.getArString("MergeServer.ServerData_Might"),GameMain.instance().getPlayerMight());
		gems1.txt = string.Format(KBN.Datas.getArString("Migrate.Role_World_Gem") +" :{0}",GameMain.instance().getPlayerShadowGems());
		city1.txt = string.Format(KBN.Datas.getArString("MergeServer.ServerData_City"),GameMain.instance().getPlayerCityCount());

		type1.txt = KBN.Datas.getArString ("Migrate.Role_Type");
		bring1.txt = KBN.Datas.getArString ("Migrate.Role_Bring");
		own1.txt = KBN.Datas.getArString ("Migrate.Role_You_Own");

		list = new UnityScript.Lang.Array();
		resList = new UnityScript.Lang.Array ();

	}

	[System.Serializable]
	public class BringResData{
		public string typeName;
		public long bring;
		public long own;
		public int resourceType;
		public bool isResource;
	}
	/// <summary>
	/// Appends each city hash from resourceInfo, keyed "a0" up to "a(Count-1)", to resList; missing
	/// or non-hash entries are skipped, and nothing is cleared here.
	/// </summary>
	public override void parseResource(HashObject resData)
	{

		System.Collections.Hashtable reshash = resData["resourceInfo"].Table ;
		
		HashObject resourceData = null;
		
		for (int i = 0; i < reshash.Count; i++)
		{
			resourceData = reshash["a" + i] as HashObject;

			if (resourceData == null)
			{
				continue;
			}

			resList.push(resourceData);
		}
	}
	public override void ChangePage(int changePage) {
		// Bounds the target page to 0 through resList.Count - 1; for example, -1 from page 0 gives
		// -1 and is ignored.
		int page = scroll3.CurrentPage() + changePage;
		if(page < 0 || page >= this.resList.Count) return;
		scroll3.SetToPage(page);
	}

	/// <summary>
	/// Adds two fixed rows: the bring amounts come from the server hash, while the own amounts come
	/// from local player data.
	/// </summary>
	public override void parseOtherData(HashObject resData) {


		BringResData gems =new BringResData ();
		gems.typeName=KBN.Datas.getArString("Migrate.Role_World_Gem");
		gems.bring=KBN._Global.INT64( resData ["shadowGems"]);
		gems.isResource = false;
		gems.own = GameMain.instance().getPlayerShadowGems();

		BringResData heart =new BringResData ();
		heart.typeName =KBN.Datas.getArString("Migrate.Role_Item1");

		heart.bring = KBN._Global.INT64( resData ["braveHeart"]);
		heart.isResource = false;
		heart.own=MyItems.instance ().countForItem (2416);

		list.push (gems);
		list.push (heart);
	}

	public override void OnPush(System.Object param)
	{
		getRoleInfo (param);
	}
	
	#region implement Imigrate
	
	public override void getRoleInfo(System.Object param)
	{
		HashObject result = param as HashObject;
		// Both lists are rebuilt only when the result's "ok" is true; otherwise the scrolls keep
		// their earlier rows.
		if(Boo.Lang.Runtime.RuntimeServices.ToBool(result["ok"].Value))
		{
			
			list = new UnityScript.Lang.Array();
			resList = new UnityScript.Lang.Array();
			parseResource(result["migrateResource"]);
			
			
			parseOtherData (result["migrateResource"]);
			scroll1.Clear();
			scroll3.Clear();
			scroll1.SetData(list);
			scroll1.ResetPos();
			scroll3.SetData (resList);
			scroll3.ResetPos ();
		}
	}
	#endregion implement Imigrate
	
	void OpenAccount(System.Object param)
	{

		// Expects the current menu to be a PopMenuComponent that wraps MigrateMenu, so that
		// PushSubMenu applies its clip offset.
		PopMenuComponent popup = MenuMgr.getInstance().GetCurMenu() as PopMenuComponent; 
		MigrateMenu mmenu = popup.GetPopMenu() as MigrateMenu;
		mmenu.PushSubMenu(accountMenu,param);
	}
	void OnInfo(System.Object param){

		MenuMgr.getInstance().PushMenu("CarmotHelpMenu","migrate","trans_zoomComp");
	}

	public override void Update()
	{
		scroll3.Update();
	}
	
	public override void DrawItem(){
		// Draws each registered component in order and skips null slots.
		for(int i = 0; i < componetList.Count; i++)
			if(componetList[i] != null)
				componetList[i].Draw();
	}
	
	public override void DrawBackground() {
	}



}
