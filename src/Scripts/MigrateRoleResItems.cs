/*
 * Shows one city's carry-over table as a page of scroll3 in MigrateRoleInfo. SetRowData turns a
 * city hash into BringResData rows for the inner scroll2. The page buttons do not scroll anything
 * here: they broadcast notifications, and MigrateMenu routes them to MigrateRoleInfo.ChangePage.
 */
using System;
using UnityEngine;
[System.Serializable]
public class MigrateRoleResItems : ListItem
{


	
	public Label type2;
	public Label bring2;
	public Label own2;
	public Label line2;
	public Label mframeBotom;
	public ScrollList scroll2;
	public MigrateResItem resListItem;
	
	UnityScript.Lang.Array resList;

	public Button l_pageLeft ;
	public Button l_pageRight;

	public Label cityName ;
	public Label houseLv;
	public Label topBack;
	public Label fenge1;
	public Label fenge2;

	
	#region implement overrides
	
	public override void Init() {
		base.Init();
		
		l_pageLeft.OnClick = new System.Action(OnPageLeft);
		l_pageRight.OnClick = new System.Action(OnPageRight);
		type2.txt=KBN.Datas.getArString ("Migrate.Role_Type");
		bring2.txt=KBN.Datas.getArString ("Migrate.Role_Bring");
		own2.txt=KBN.Datas.getArString ("Migrate.Role_You_Own");

		scroll2.Init(resListItem);

		resList = new UnityScript.Lang.Array ();
	}
	public override void OnPageLeft(){
		MenuMgr.getInstance().sendNotification("MigrateLeftPage", null);

	}
	public override void OnPageRight(){
		MenuMgr.getInstance().sendNotification("MigrateRightPage", null);
	}

	public override void Update () {
		scroll2.Update();
	}
	
	
	public override void DrawItem(){
		mframeBotom.Draw();
		line2.Draw();
		topBack.Draw();
		l_pageLeft.Draw();
		l_pageRight.Draw();
		cityName.Draw();
		houseLv.Draw();
		scroll2.Draw();

		fenge1.Draw();
		fenge2.Draw();

		type2.Draw();
		bring2.Draw();
		own2.Draw();
	}
	





	
	public override void SetRowData(object data) {

		// The item is reused for other cities, so rows from the previous call are dropped first.
		resList.Clear ();




		HashObject dataHash =  data as HashObject;
		cityName.txt = dataHash ["cityName"].Value.ToString();
		houseLv.txt = KBN.Datas.getArString ("buildingName.b9")+"(Lv."+dataHash["houseLv"].Value.ToString()+")";

		// Indexes 5 and 6 are skipped, leaving six rows: 0 through 4, then 7.
		for(int i=0;i<8;i++){
			if(i>4 && i< 7){
				continue;
			}
			MigrateRoleInfo.BringResData resData = new MigrateRoleInfo.BringResData ();
			resData.isResource= true;
			resData.resourceType=i;
			resData.typeName=KBN.Datas.getArString("ResourceName.a"+i);
			int key = KBN._Global.INT32( dataHash["cityId"]);
			// The own column comes from the local resource count for this city's id.
			resData.own=(long)Resource.instance().getCountForTypeInSeed(i,key);
			if(i==0){

				// Type 0 reads "gold" directly; the other types read "resource{i}x3600Migrate" and
				// divide by 3600 with integer division, so 7200 gives 2.
				resData.bring= KBN._Global.INT64( dataHash ["gold"]);
			}else{

				resData.bring= KBN._Global.INT64( dataHash ["resource"+i +"x3600Migrate"])/3600;
			}
			resList.push(resData);
		}


		scroll2.Clear();
		scroll2.SetData(resList);
		scroll2.ResetPos();
	}
	



	#endregion implement overrides
}
