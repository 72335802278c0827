/*
 * Shows one row of the resource list from the Hashtable that the list hands to SetRowData. The row
 * fills production, owned, capacity and upkeep labels, colors the upkeep figure, and sets the
 * Boost button to open the "BoostResource" pop-up with the row's id and data. InitBuff reads the
 * boost end for the row's id from the seed. Update recounts the remaining time each frame and
 * hides the countdown once it reaches zero, and UpdateData re-reads the seed.
 */
using System;
using UnityEngine;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using KBN;

[System.Serializable()]
public class ResItem :ListItem
{
	//**************************************
	//components
	//**************************************
	public Label product;
	public Label owned;	
	public Label cap;
	public Label boostTime;
	public PercentBar percent;
	public SimpleLabel upkeep;
	public SimpleLabel upkeepContent;
	public Label seperateLine;
	
	/// <summary>
	/// Boost end time for this row's resource, read from the seed in InitBuff.
	/// </summary>
	long buffEndTime ;
	
	Hashtable m_data;
	
	public override void Init()
	{
		seperateLine.setBackground(("between line_list_small"), TextureType.DECORATION);
		title.Init();
		product.Init();
		owned.Init();
		cap.Init();
		boostTime.Init();
		upkeep.Init();
		upkeepContent.Init();
		btnSelect.txt = Datas.getArString("Common.Boost");
	}
	
	
	public override int Draw()
	{
		GUI.BeginGroup(rect);
		title.Draw();
		icon.Draw();
		
		// Only ids 0 and 1 show an upkeep line, and id 0 hides capacity.
		if(ID == 1 ||ID == 0)
		{
			upkeep.Draw();
			upkeepContent.Draw();
		}
		
		owned.Draw();
		if(ID!= 0)
			cap.Draw();
		product.Draw();
		boostTime.Draw();
		btnSelect.Draw();
		seperateLine.Draw();
		GUI.EndGroup();
		return -1;
	}
	
	public override void SetRowData(object data)
	{
		m_data = data as Hashtable;
		ID = RuntimeServices.UnboxInt32(m_data["ID"]);
		string strHr = "/"+Datas.getArString("TimeStr.timeHr");
		owned.txt = Datas.getArString("Common.youOwn")+": "+
			_Global.NumFormat(RuntimeServices.UnboxInt64(m_data["owned"]));
		cap.txt = Datas.getArString("Common.Capacity")+": "+
			_Global.NumFormat(RuntimeServices.UnboxInt64(m_data["cap"]));
		
		// Id 1 shows gross production, product plus upkeep. A boost on upkeep turns the figure
		// light green, and otherwise it turns red when upkeep exceeds that gross value: product
		// -400 with upkeep 500 gives 100, and 500 > 100 shows red.
		if(ID == 1)
		{
				upkeep.txt = Datas.getArString("Common.UpKeep")+": ";
				long prod = _Global.INT64(m_data["product"])+
						_Global.INT64(m_data["upkeep"]);
				product.txt = Datas.getArString("Common.Production")+": "
					+ _Global.NumFormat(prod)+strHr;
				if(_Global.GetBoolean(m_data["upkeepBuff"]))
				{
					upkeepContent.SetNormalTxtColor(FontColor.Green_Light);
				}
				else if(_Global.INT64(m_data["upkeep"]) > prod)
					upkeepContent.SetNormalTxtColor(FontColor.RED);					
				else
					upkeepContent.SetNormalTxtColor(FontColor.WHITE);					
		}
		else if(ID == 0)
		{
			upkeep.txt = Datas.getArString("Generals.salary")+": ";
			product.txt = Datas.getArString("Common.Production")+": "
					+ _Global.NumFormat(RuntimeServices.UnboxInt64(m_data["product"]))+strHr;
				if(_Global.INT64(m_data["upkeep"]) > _Global.INT64(m_data["product"]))
					upkeepContent.SetNormalTxtColor(FontColor.RED);					
				else
					upkeepContent.SetNormalTxtColor(FontColor.WHITE);
		}
		else
		{
				upkeep.txt = Datas.getArString("Common.UpKeep")+": ";
				product.txt = Datas.getArString("Common.Production")+": "
					+ _Global.NumFormat(RuntimeServices.UnboxInt64(m_data["product"]))+strHr;
		}
		
		upkeep.SetFont(FontSize.FONT_SIZE_18,FontType.BOLD);
		// The upkeep figure is placed after the upkeep label's width, measured once its text and
		// font are set.
		upkeepContent.rect.x = upkeep.Region.x+upkeep.GetWidth()+10;
		upkeepContent.txt = string.Empty+
				_Global.NumFormat(RuntimeServices.UnboxInt64(m_data["upkeep"]))+strHr;
		
		icon.useTile = true;
		icon.tile = TextureMgr.instance().ElseIconSpt().
										GetTile("icon_rec"+ID);
		// Each call replaces the click handler. The handler captures this row's id and data, in
		// the shape BoostResource.OnPush reads.
		btnSelect.OnClick = new Action<object>(delegate(object param){
			object param1 = new Hashtable(){{"recType",ID},{"data",m_data}};
			MenuMgr.getInstance().PushMenu("BoostResource",param1,"trans_zoomComp");
		});
		
		title.SetFont(FontSize.FONT_SIZE_20,FontType.BOLD);
		title.txt = Datas.getArString("ResourceName."+"a"+ID);
		// The countdown sits right of the title, measured after its font and text are set.
		boostTime.rect.x = title.rect.x+title.GetWidth()+10;
		InitBuff();
	}
	
	void InitBuff()
	{
		var tmpSeed = GameMain.instance().getSeed();
		if(ID == 0)
			buffEndTime = _Global.INT64(tmpSeed["bonus"]["bC1000"]["bT1001"]);
		else if(ID == 1)
			buffEndTime = _Global.INT64(tmpSeed["bonus"]["bC1100"]["bT1101"]);
		else if(ID == 2)
			buffEndTime = _Global.INT64(tmpSeed["bonus"]["bC1200"]["bT1201"]);	
		else if(ID == 3)
			buffEndTime = _Global.INT64(tmpSeed["bonus"]["bC1300"]["bT1301"]);
		else if(ID == 4)
			buffEndTime = _Global.INT64(tmpSeed["bonus"]["bC1400"]["bT1401"]);
		
		// A zero or negative remaining time hides the countdown, which also covers a seed value of
		// zero.
		long remainTime = buffEndTime - GameMain.unixtime();
		if(remainTime >0)
		{
			if(ID == 0)
				boostTime.txt = "(+100% "+_Global.timeFormatStr(remainTime)+")";
			else
				boostTime.txt = "(+25% "+_Global.timeFormatStr(remainTime)+")";
			boostTime.SetVisible(true);
		}
		else
		{
			boostTime.SetVisible(false);
		}
	}
	
	public override void Update()
	{	
		long remainTime = buffEndTime - GameMain.unixtime();
		if(remainTime >0)
		{
			if(ID == 0)
				boostTime.txt = "(+100% "+_Global.timeFormatStr(remainTime)+")";
			else
				boostTime.txt = "(+25% "+_Global.timeFormatStr(remainTime)+")";
			boostTime.SetVisible(true);
		}
		else
		{
			boostTime.SetVisible(false);
		}
	}
	
	public override void UpdateData()
	{
		InitBuff();
	}
}
