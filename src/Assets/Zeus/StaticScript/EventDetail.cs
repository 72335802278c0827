/*
 * Shows museum events or artifacts in a tab strip with six scroll views, one per subtab. Only the
 * view matching the selected tab is visible. setDisplay rebuilds every view from a list: it first
 * applies TAB_TYPE through ResetFunc, then places each entity by its tab number. resetDisplay
 * later refreshes existing rows in place by matching ids. showDescription and hideSelf stop
 * scroll-view drawing until setDisplay or a tab change turns it back on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class EventDetail : UIObject, IEventHandler
{
	public Label desLabel;
	
	public ScrollView scrollView;
	
	public MuseumListItem scrollItem;
	
	public ToolBar tabBarClone;

	private ToolBar tabBar;
	
	public ScrollView toolBarView;

	private ScrollView[] scrollViewArray;

	private bool drawScrollView;

	/// <summary>
	/// 0 gives the four artifact subtabs and 1 gives the six event subtabs; callers set it before
	/// setDisplay.
	/// </summary>
	public int TAB_TYPE = 1;
	
	public Button leftIcon;
	
	public Button rightIcon;

    /// <summary>
    /// Action name that handleItemAction routes to resetDisplay.
    /// </summary>
    [NonSerialized]
	public static string RESET_EVENT_DISPLAY = "resetDis";
	
	public override void Init()
	{
        EventDetail me = this;

		base.Init();
		
		// The strip used here is a cloned instance, so changes to its strings and width do not
		// touch tabBarClone.
		tabBar = (ToolBar)UnityEngine.Object.Instantiate(tabBarClone) as ToolBar;
		
		desLabel.Init();
		
		scrollView.Init();

		scrollItem.Init();
		
		toolBarView.Init();
		tabBar.Init();
		
		leftIcon.Init();
		
		rightIcon.Init();
		
		leftIcon.OnClick = new Action(moveToTop);
		
		rightIcon.OnClick = new Action(moveToButtom);

		// Six views match the six event subtabs; artifact mode labels only the first four.
		scrollViewArray = new ScrollView[6];
		
		for (var i = 0; i < 6; i++)
		{
			scrollViewArray[i] = (ScrollView)UnityEngine.Object.Instantiate(scrollView) as ScrollView;
			scrollViewArray[i].Init();
		}
        // ResetFunc runs before AutoLayout so the strip already has its width and labels when it
        // is laid out.
        me.ResetFunc();
		toolBarView.addUIObject(tabBar);

		toolBarView.AutoLayout();
		
		tabBar.indexChangedFunc = indexChangedFunc;

		drawScrollView = true;
		
		desLabel.txt = KBN.Museum.singleton.getNoEventDes;
	}
	
	private void ResetFunc()
	{
		// The artifact strip is 560 wide and has no arrows; the event strip is 750 wide and shows
		// arrow buttons that scroll toolBarView.
		if(TAB_TYPE == 0)
		{
			tabBar.toolbarStrings = new string[]{ 
													KBN.Datas.getArString("Museum.ArtifactSubtab1"),
													KBN.Datas.getArString("Museum.ArtifactSubtab2"),		
													KBN.Datas.getArString("Museum.ArtifactSubtab3"),
													KBN.Datas.getArString("Museum.ArtifactSubtab4")
													
												 };
			tabBar.rect.width = 560;
			leftIcon.SetVisible(false);
			rightIcon.SetVisible(false);
		}
		else if(TAB_TYPE == 1)
		{
			tabBar.toolbarStrings = new string[]{ 
													KBN.Datas.getArString("Museum.EventSubtab1"),
													KBN.Datas.getArString("Museum.EventSubtab2"),		
													KBN.Datas.getArString("Museum.EventSubtab3"),
													KBN.Datas.getArString("Museum.EventSubtab4"),											
													KBN.Datas.getArString("Museum.EventSubtab5"),
													KBN.Datas.getArString("Museum.EventSubtab6"),
												 };
			tabBar.rect.width = 750;
			leftIcon.SetVisible(true);
			rightIcon.SetVisible(true);
		}
	}
	
	public override int Draw()
	{
		// Draws only a valid selected view, and shows the description label when that view has no
		// rows.
		if (drawScrollView && tabBar.selectedIndex >= 0 && tabBar.selectedIndex < scrollViewArray.Length)
		{
			scrollViewArray[tabBar.selectedIndex].Draw();
			
			desLabel.SetVisible((scrollViewArray[tabBar.selectedIndex].numUIObject == 0));
		}
		
		toolBarView.Draw();
		
		desLabel.Draw();
		
		leftIcon.Draw();
		
		rightIcon.Draw();
		
		return 0;	
	}
	
	private void clearAllItems()
	{
		if (scrollViewArray == null) return;

		for(var i = 0 ; i < scrollViewArray.Length; i++)
		if (scrollViewArray[i] != null) scrollViewArray[i].clearUIObject();
	}
	/// <summary>
	/// Empties every view and shows the description text alone.
	/// </summary>
	public override void showDescription ()
	{
        EventDetail me = this;
		me.clearAllItems();
		
		drawScrollView = false;
				
		desLabel.SetVisible(true);
	}
	/// <summary>
	/// Empties every view and hides the description too, leaving a blank area while new data loads.
	/// </summary>
	public override void hideSelf ()
	{
        EventDetail me = this;
		me.clearAllItems();
		
		drawScrollView = false;
				
		desLabel.SetVisible(false);
	}
	
	public override void setDisplay (List<KBN.EventEntity> arr)
	{
        EventDetail me = this;
		// After Clear, scrollViewArray is null, so this returns without doing anything.
		if (scrollViewArray == null || arr == null) return;
		
		List<KBN.EventEntity> arrCopy = arr;

		me.clearAllItems();

        me.ResetFunc();

		toolBarView.AutoLayout();

		drawScrollView = true;
		
		desLabel.SetVisible(false);

		MuseumListItem item = null;

		for(var i = 0; i < arrCopy.Count; i ++)
		{
			KBN.EventEntity eEntity = arrCopy[i] as KBN.EventEntity;

			item = (MuseumListItem)UnityEngine.Object.Instantiate(scrollItem);
			
			item.Init();
			
			item.SetRowData(eEntity);
			
			// Artifact tabs are numbered from 11 and event tabs from 1. Tab 12 goes to view 1, and
			// tab 3 goes to view 2.
			if(eEntity.tab > 10)
			{
				if (scrollViewArray[eEntity.tab - 11] != null) scrollViewArray[eEntity.tab - 11].addUIObject(item);
			}
			else
			{
				if (scrollViewArray[eEntity.tab - 1] != null) scrollViewArray[eEntity.tab - 1].addUIObject(item);
			}
		}
		
		// Every view is laid out and scrolled back to its start after the rebuild.
		for (var i = 0; i < scrollViewArray.Length; i++)
		{
			scrollViewArray[i].AutoLayout();

			scrollViewArray[i].MoveToTop();
		}

		// Selects the first subtab and makes view 0 the only visible view.
		tabBar.SelectTab(0);

        indexChangedFunc(0);
	}
	
	/// <summary>
	/// Also turns scroll-view drawing back on after showDescription or hideSelf.
	/// </summary>
	public override void indexChangedFunc (int index)
	{
		drawScrollView = true;

		for (var i = 0; i < scrollViewArray.Length; i++) scrollViewArray[i].SetVisible(i == index);
	}
	
	public override void handleItemAction (string action, object param)
	{
		if (action == RESET_EVENT_DISPLAY) resetDisplay(param);
	}
	
	/// <summary>
	/// The arrow buttons scroll the tab strip itself, not the list.
	/// </summary>
	public override void moveToTop ()
	{
		toolBarView.MoveToTop();
	}
	
	public override void moveToButtom ()
	{
		toolBarView.MoveToBottom();
	}

    public override void resetDisplay(object param)
    {
        // A param of 1 means the artifact list; any other value means the ordered event list.
        bool isArt = KBN._Global.INT32(param) == 1;

        if (scrollViewArray == null) return;

        UnityScript.Lang.Array[] uis = new UnityScript.Lang.Array[scrollViewArray.Length];

        for (var i = 0; i < scrollViewArray.Length; i++) uis[i] = (UnityScript.Lang.Array)scrollViewArray[i].getUIObject();

        UnityScript.Lang.Array viewlies = null;

        List<KBN.EventEntity> eventArr = isArt ? Museum.instance().getArtiFacts : Museum.instance().getOrderedEvents;

        KBN.EventEntity ee = null;

        MuseumListItem li = null;

        for (var i = 0; i < eventArr.Count; i++)
        {
            ee = eventArr[i];
			
			Debug.Log("isArt:" + isArt + " event.id:" + ee.id + "  event.tab:" + ee.tab);
			
			// Uses the same tab-to-view mapping as setDisplay, chosen by the list type rather than
			// the tab value.
			viewlies = uis[isArt ? ee.tab - 11 : ee.tab - 1];
			
			for (var j = 0; j < viewlies.length; j++)
            {
                li = viewlies[j] as MuseumListItem;

                // Rows are matched by id and given fresh data without being rebuilt.
                if (li.getId == ee.id) li.SetRowData(ee);
            }
        }
    }
	public override void Update()
	{
		// Only the selected view is updated each frame.
		scrollViewArray[tabBar.selectedIndex].Update();
		
		toolBarView.Update();
	}
	
	/// <summary>
	/// Destroys the cloned views and drops the array.
	/// </summary>
	public override void Clear ()
	{
		for(var i = 0 ; i < scrollViewArray.Length ; i++)
		{
			scrollViewArray[i].clearUIObject();
			
			TryDestroy(scrollViewArray[i]);
			
			scrollViewArray[i] = null;
		}
		
		scrollViewArray = null;
		
		toolBarView.clearUIObject();
	}
}
