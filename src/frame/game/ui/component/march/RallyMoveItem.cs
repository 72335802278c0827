/*
 * Draws one row of the rally march list from a MarchVO. SetRowData picks the icon, action, status
 * and coordinates, and Draw paints them inside the row rect each frame. For any status other than
 * 2, Draw appends the remaining time to the status text. Clicking the row or its view button hands
 * the march to the list's handlerDelegate as "RALLY_ITEM_NEXT".
 */
using System;

using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;
using KBN.DataTable;


[Serializable]
public class RallyMoveItem : FullClickItem
{

	public Label l_img;
	public Label l_status;
	public Label l_action;
	public Label l_corxy;
	
	public Button btn_view;
	 
	public Texture2D bg_line;
	public float bgY;
	
	
	protected MarchVO rmVO;
	


	public RallyMoveItem()
	{
		
		bgY = 120;
	}
	
	
	public override void Awake(){
		
		base.Awake();
		
	}
	
	public override void Init(){
		
		base.Init();
		
		// Both the row and the view button carry "view", so either click opens the march details.
		btnDefault.OnClick = buttonHandler;
		btn_view.OnClick = new Action<object>(buttonHandler);
		
		
		btnDefault.clickParam= btn_view.clickParam= "view";
	}
	
	public override int Draw()
	{
		GUI.BeginGroup(rect);
		
				
		DrawDefaultBtn();
		
		line.Draw();
		
		if(rmVO != null){
	       // In status 2 the text set by SetRowData stays as it is; in every other status the
	       // countdown is added in parentheses on each draw.
	       if( rmVO.marchStatus != 2 )
		   {
			   string status;
		        
		        if(rmVO.marchType == 9 && rmVO.marchStatus == 1)
		        {
		        	status = KBN.Datas.getArString("Common.Surveying");
					
		        }else
				if(rmVO.marchType == 20 && rmVO.marchStatus == 2)
				{
					status = KBN.Datas.getArString("Newresource.march_gathering_Nolevel");
				}else if(rmVO.marchType == 23 && rmVO.marchStatus == 2)
				{
					status = KBN.Datas.getArString("Newresource.march_gathering_Nolevel1");
				}else
				{
					status = rmVO.marchStatusStr;
				}
				
				l_status.txt = status + "("+ KBN._Global.timeFormatStr(rmVO.timeRemaining) +")";
		    }
			
	    }

		l_img.Draw();
		
		l_action.Draw();
		l_status.Draw();
		l_corxy.Draw();		
		btn_view.Draw();

		GUI.EndGroup();
		return 0;
	}
	
	public override void SetRowData(object data) {
        // Init runs on every data change, so reused rows get their handlers and click parameters
        // wired again.
        Init();
        rmVO = data as MarchVO;
        
        // Types 1 and 5 use the transport icon; any other type uses the general portrait for the
        // current city.
        if(rmVO.marchType == 1 || rmVO.marchType == 5){
        	l_img.useTile=true;
        	l_img.tile=TextureMgr.instance().ElseIconSpt().GetTile("icon_transport");
        	
        }else{
        	l_img.useTile=true;
	        l_img.tile=TextureMgr.instance().GeneralSpt().GetTile(KBN.General.getGeneralTextureName(rmVO.knightName, GameMain.instance().getCurCityOrder())); 
        }
		
		l_action.txt = rmVO.marchTypeStr;
		
		if(rmVO.marchType == 9 && rmVO.marchStatus == 1)
		{
			l_status.txt = KBN.Datas.getArString("Common.Surveying");
		}else
		if(rmVO.marchType == 20 && rmVO.marchStatus == 2)
		{
			l_status.txt = KBN.Datas.getArString("Newresource.march_gathering_Nolevel");
		}else if(rmVO.marchType == 23 && rmVO.marchStatus == 2)
		{
			l_status.txt = KBN.Datas.getArString("Newresource.march_gathering_Nolevel1");
		}else
		{
			l_status.txt  = rmVO.marchStatusStr;
		}
		
		// The coordinates are cleared when either coordinate is negative, so a reused row keeps no
		// stale text.
		if((rmVO.toXCoord >= 0 && rmVO.toYCoord >= 0))
		     l_corxy.txt = "("+ rmVO.toXCoord + "," + rmVO.toYCoord + ")";
		else
		{
			l_corxy.txt = String.Empty;
		}
		
    }

	
	/// <summary>
	/// Only "view" is assigned by Init; it forwards the march only when a handlerDelegate exists.
	/// </summary>
	protected virtual void buttonHandler(object clickParam)
	{
		switch (Convert.ToString(clickParam)) 
		{
            case "view": // 明明是点击细节
                if (handlerDelegate != null) {
                    handlerDelegate.handleItemAction("RALLY_ITEM_NEXT", rmVO);
                }
                break;
			case "recall":
				
				RallyPoint.instance().recall(rmVO.marchId, rmVO.marchType, rmVO.cityId, null);
				
				MenuMgr.getInstance().PopMenu("");
				break;
				
			case "speed":
				MenuMgr.getInstance().PushMenu("SpeedUpMenu", rmVO, "trans_zoomComp");
				
				break;
		}
	}

}
