/*
 * Shows one email's detail in a pop-up menu by passing each lifecycle call to detailObject. OnPush
 * hands it the parameter, and the close button removes the menu from MenuMgr by its name.
 */
using System;
using UnityEngine;

[Serializable]
public class SubEmailDetail : PopMenu
{
	
	public DetailObj detailObject;
	
  
    public override void Init () {
  	    base.Init ();
  	    this.btnClose.OnClick = handleBack;
	    detailObject.Init();
    }
            
    public override void DrawItem () {
    	detailObject.Draw();
    }
    
    void handleBack()
    {
    	// The name passed here must match the name this menu was pushed under.
    	MenuMgr.getInstance().PopMenu("SubEmailDetail");
    }

    public override void  OnPush (object param)
    {

    	  detailObject.setData(param);   
    }

    public override void OnPopOver()
    {
        base.OnPopOver();
        detailObject.OnPopOver();
    }

    public override void Update ()
    {
  	  detailObject.Update();
    }
	
}
