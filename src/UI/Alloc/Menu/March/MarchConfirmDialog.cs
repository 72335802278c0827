/*
 * Popup that shows a message and an image with confirm and cancel buttons; SetContent stores the
 * text and the callback that a confirm click runs.
 */
using System;
using UnityEngine;

[Serializable]
public class MarchConfirmDialog:PopMenu
{
    public Button btnConfirm;
    public Button btnCancel;
    public Label m_msg;
	
	public Label l_img;
	
	private Boo.Lang.ICallable	func_ok;
	public override void OnPush (object param)
	{
	}
	
	public override void SetContent(string msg,Boo.Lang.ICallable okFunc){
		m_msg.txt = msg;
		func_ok = okFunc;
	}
	private void handlerConfirmClick(object param)
    {
        // The popup closes before the callback runs; with no callback it only closes.
        this.close();
		if(func_ok != null)
			func_ok.Call(new object[0]);
			
    }
	
	public override void DrawItem()
	{
		btnClose.Draw();
		l_img.Draw();
		m_msg.Draw();
		btnConfirm.Draw();
		btnCancel.Draw();
	}	
}
