/*
 * Shows the current city's conquered wilds, along with the survey count and the
 * owned-versus-maximum wild count. setData resets the texts and the layout and clears
 * g_hasConquer. It then asks Castle for the city's wilds, and its callback resetDisplay fills
 * wildArr and the scroll list. Draw shows the list only once that callback has found at least one
 * wild; otherwise it shows the tip label. updateConquerItem later refreshes one row's cooldown
 * from the game seed and rebuilds the list.
 */
using System;
using UnityEngine;
using KBN;

[Serializable]
public class ConquerContent : UIObject
{
	public Label labelTip;
	public ScrollList scrolList;
	public ConquertItem listItem;
	public Label maxNumWilds;

	public Label surveyLabel;
	public Label surveyDes;
	public Label surveynum;

	public Label devideLine;
	public Tile bottomDec;
	
	public Button btnHelp;
	
	[NonSerialized]
	public static string CONQUESTHELP = "Conquests";

	public override void Init()
	{
		maxNumWilds.Init();

		bottomDec = TextureMgr.instance().BackgroundSpt().GetTile ("tool bar_bottom");
		// Anchors the 105-pixel bar to the panel's bottom edge: with a rect height of 900, the bar
		// spans y 795 to 900.
		bottomDec.rect = new Rect(0, rect.height - 105, 640, 105);
		
		surveyLabel.Init ();
		surveyDes.Init ();
		surveynum.Init ();

		devideLine.Init ();
		devideLine.setBackground ("between line", TextureType.DECORATION);

		labelTip.Init();
		labelTip.setBackground("square_black",TextureType.DECORATION);
		listItem.Init();
		// The list is initialised with listItem as its row template, so listItem must be
		// initialised first.
		scrolList.Init(listItem);
		
		btnHelp.OnClick = new System.Action<object>((param) =>
		{
			InGameHelpSetting setting = new InGameHelpSetting();
			setting.type = "building";
			setting.key = CONQUESTHELP;
			setting.name = Datas.getArString("Common.Conquests");
			MenuMgr.getInstance().PushMenu("InGameHelp",setting,"trans_horiz");
		});
	}
	
	
	/// <summary>
	/// Every entry whose id matches targetId gets its cooldown reread from the seed path
	/// wilderness, city&lt;current city id&gt;, t&lt;targetId&gt;, freezeEndTime. The list is then
	/// re-fed and scrolled back to its start.
	/// </summary>
	public override void updateConquerItem (int targetId)
	{
		Castle.ConquerItem item = null;
		HashObject seedData = GameMain.instance ().getSeed ();
		int cityId = GameMain.instance ().getCurCityId ();
		for (int i=0; i<wildArr.length; i++) {
			item = wildArr [i] as Castle.ConquerItem;
			if (item.id == targetId) {
				item.coldDownTime = _Global.INT64(seedData ["wilderness"] ["city" + cityId] ["t" + targetId] ["freezeEndTime"].Value);
			}
		}
		scrolList.SetData (wildArr);
		scrolList.ResetPos ();
	}

	public override int Draw()
	{			
		surveyLabel.Draw ();
		surveyDes.Draw ();
		surveynum.Draw ();
		
		devideLine.Draw ();
			
		// g_hasConquer is false from setData until resetDisplay receives a non-empty array, so an
		// empty result keeps the tip on screen.
		if (g_hasConquer) {
			scrolList.Draw ();
		} else
			labelTip.Draw ();
		
		btnHelp.Draw ();
		bottomDec.Draw();
		maxNumWilds.Draw();
		return 0;
	}
	
	public override void Update()
	{
		scrolList.Update();
	}
	
	/// <summary>
	/// Callback for Castle.getCityWilds. When no wilds come back, g_hasConquer stays false and the
	/// list and maximum text are left as setData set them.
	/// </summary>
	private void resetDisplay (object data)
	{
		this.wildArr = data as UnityScript.Lang.Array;
		surveynum.txt = Castle.instance().SurveyCount + "/" + Castle.instance().SurveyLimit;
		if (wildArr.length > 0) {
			if(buildInfor != null)
			{
				// The building effect with key "3" for the building's type and current level gives
				// the wild limit shown beside the owned count.
				int maxAmount = GameMain.GdsManager.GetGds<GDS_Building>().getBuildingEffect(buildInfor.typeId, buildInfor.curLevel, "3");
				maxNumWilds.txt = Datas.getArString("Common.youOwn") + ": "+ wildArr.length +" ("+Datas.getArString("Common.Maximum") +" "+maxAmount+")";
			}
			
			g_hasConquer = true;
			scrolList.SetData (wildArr); 
			scrolList.ResetPos ();
		}
	}
	private Building.BuildingInfo buildInfor;
	/// <summary>
	/// A null argument keeps the previously stored building info; ConquertItem relies on this when
	/// it refreshes after an abandon.
	/// </summary>
	public override void setData(object _infor)
	{
		if(_infor != null) buildInfor =  _infor as Building.BuildingInfo;
		surveyLabel.txt = Datas.getArString("OpenPalace.SuveryLimit") + ": ";
		surveyDes.txt = Datas.getArString("OpenPalace.SurveyLimitDesc");
		surveynum.txt =  string.Empty;

		
		// The description height is measured from its wrapped text, and the divider and list are
		// stacked below it with 10-pixel gaps. For example, if the description has y 100 and
		// height 40, the divider goes to y 150; with a divider height of 4, the list starts at
		// 164.
		float surveyDesHeight = surveyDes.mystyle.CalcHeight (new GUIContent (surveyDes.txt), surveyDes.rect.width);
		
		surveyDes.rect.height = surveyDesHeight;
		
		devideLine.rect.y = surveyDes.rect.y + surveyDes.rect.height + 10;
		scrolList.rect.y = devideLine.rect.y + devideLine.rect.height + 10;
			
		// The survey count sits 15 pixels to the right of the label's measured text width.
		Vector2 surveySize = surveyLabel.mystyle.CalcSize(new GUIContent(surveyLabel.txt));
		surveyLabel.rect.width = surveySize.x;
		surveynum.rect.x = surveyLabel.rect.x + surveyLabel.rect.width + 15;
		
		labelTip.txt = Datas.getArString("ShowMyWilderness.ConquestDes");
		g_hasConquer = false;		 
		// Resets the owned count to 0; resetDisplay replaces it with the real count when wilds are
		// returned.
		Castle.instance ().getCityWilds (new CallableAction(d => resetDisplay(d)));

		if(buildInfor != null){		
			int maxAmount = GameMain.GdsManager.GetGds<GDS_Building>().getBuildingEffect(buildInfor.typeId, buildInfor.curLevel, "3");
			maxNumWilds.txt = Datas.getArString("Common.youOwn") + ": "+ 0 +" ("+Datas.getArString("Common.Maximum") +" "+maxAmount+")";
		}
		
	}

	public override void Clear()
	{
		scrolList.Clear();
	}
	bool g_hasConquer;
	
	public UnityScript.Lang.Array wildArr;
}
