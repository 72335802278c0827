/*
 * Pages through a list with four buttons and shows the current page against the total. The owner
 * loads the counts with setData and registers a callback with setFunction. Each successful move
 * changes the current page, then calls that callback with the new page and the total so the owner
 * can reload its list.
 */
using UnityEngine;
using System;

[Serializable]
public class ChangePageObj : UIObject {
	public		Button		btnNext;
	public		Button		btnPre;
	public		Button		btnLast; 
	public		Button		btnFirst;
	public		Label		labelOF;
	public		Label		pageBg;
		
		private	int	g_curPage;
		private	int	g_totalPage;
		private	int	g_type;
		
		/// <summary>
		/// Must be set through setFunction before any button press or GoToNextPage, since every
		/// successful move calls it with (current page, total).
		/// </summary>
		private Boo.Lang.ICallable	g_setListFunc;
		
	public override void Init()
	{
		btnNext.Init();
		btnPre.Init();
		btnLast.Init();
		btnFirst.Init();
		btnNext.OnClick = new Func<int>(handleBtnNext);
		btnPre.OnClick = new Func<int>(handleBtnPre);
		btnLast.OnClick = new Func<int>(handleBtnLast);
		btnFirst.OnClick = new Func<int>(handleBtnFirst);
		
		pageBg.Init();
		labelOF.Init();
		
		g_curPage = 1;
		g_totalPage = 1;
	}
	
	
	public override void setFunction(Boo.Lang.ICallable _setListFunc)
	{
		g_setListFunc = _setListFunc;
	}
	
	/// <summary>
	/// Returns -1 without calling the callback when already on the last page; otherwise, for
	/// example, page 2 of 3 becomes 3 and the callback gets (3, 3).
	/// </summary>
	private int handleBtnNext() 
	{
		if( g_curPage >= g_totalPage)
			return -1;
		g_curPage++;
		g_setListFunc.Call(new object[] { g_curPage, g_totalPage });
		return 0;
	}
	/// <summary>
	/// Same step as the Next button, but callable from outside, and it pushes a localized toast
	/// when there is no next page.
	/// </summary>
	public	override int GoToNextPage()
	{
		if( g_curPage >= g_totalPage)
		{
			MenuMgr.getInstance().PushMessage(KBN.Datas.getArString("Mail.Content_text1"));
			return -1;
		}
		g_curPage++;
		g_setListFunc.Call(new object[] { g_curPage, g_totalPage });
		return 0;
	}
	
	private int handleBtnPre() 
	{
		if( g_curPage <= 1)
			return -1;
		g_curPage--;			
		g_setListFunc.Call(new object[] { g_curPage, g_totalPage });		
		return 0;
	}
	
	private int handleBtnLast() 
	{
		if( g_curPage == g_totalPage)
			return -1;
		g_curPage = g_totalPage;						
		g_setListFunc.Call(new object[] { g_curPage, g_totalPage });
		return 0;
	}
	
	private int handleBtnFirst() 
	{
		if( g_curPage == 1)
			return -1;
		g_curPage = 1;	
		g_setListFunc.Call(new object[] { g_curPage, g_totalPage });		
		return 0;
	}
	
	
	/// <summary>
	/// Stores the counts as given, with no range check, and fires no callback.
	/// </summary>
	public override void setData(int _curPage, int _totalPage)
	{
		g_curPage = _curPage;
		g_totalPage = _totalPage;
	}
	
	
	
	public override int Draw()
	{
		GUI.BeginGroup(rect);
		
		btnNext.Draw();
		btnPre.Draw();
		btnLast.Draw();
		btnFirst.Draw();
		// If the current page exceeds the total, neither branch runs and Next and Last keep their
		// earlier disabled state.
		if (g_curPage == g_totalPage)
		{
			btnNext.SetDisabled(true);
			btnLast.SetDisabled(true);
		}else if(g_curPage < g_totalPage){
			btnNext.SetDisabled(false);
			btnLast.SetDisabled(false);
		}
		if (g_curPage == 1)
		{
			btnPre.SetDisabled(true);
			btnFirst.SetDisabled(true);
		}else{
			btnPre.SetDisabled(false);
			btnFirst.SetDisabled(false);
		}
				
		pageBg.Draw();
		labelOF.Draw();
		GUI.EndGroup();
		
		// The text is assigned after labelOF.Draw, so a changed page shows on the following Draw.
		labelOF.txt = global::Datas.getArString("Common.PagesOf2", new UnityScript.Lang.Array(new object[] { g_curPage, g_totalPage }));
		
		return 0;
	}
}
