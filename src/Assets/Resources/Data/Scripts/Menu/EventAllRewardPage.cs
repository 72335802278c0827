/*
 * Shows tournament rewards as a scrollable list of region objects, either the ranking tiers alone
 * (ResetAndShowRanking) or score and ranking tiers switched by a two-tab toolbar
 * (ResetAndShowAll). Init must run first: it stores the navigator and fills the tab labels. Each
 * ResetAndShow call parses the HashObjects into reward lists, moves the EventCenterMenu frame and
 * background, and picks a tab. Selecting a tab rebuilds the list through SetScrollView, which also
 * hooks navigator push and pop callbacks. Those callbacks swap the menu head title while the page
 * is shown, then destroy the regions and restore the layout when it is popped.
 */
#pragma warning disable 109
[System.Serializable]
public class EventAllRewardPage : ComposedUIObj 
{
	[UnityEngine.SerializeField]
	private ScrollView scrollView;

	[UnityEngine.SerializeField]
	private EventAllRewardRegion regionTemplate;

	[UnityEngine.SerializeField]
	private int intervalSize;

	[UnityEngine.SerializeField]
	private float dataOffset = 51f;

	/// <summary>
	/// Tab index 0 is the score rewards and 1 is the ranking rewards, matching the order of
	/// indexToType.
	/// </summary>
	public new ToolBar toolBarTypes;
	private System.Collections.Generic.List<string> indexToType;
	private System.Collections.Generic.Dictionary<string,string> typeToTitleKey;
	private System.Collections.Generic.List<EventAllRewardRegion> regions;
	private NavigatorController nc;
	private EventCenterGroupRewards groupRewards;
	private EventCenterGroupRewards scoreRewards;
	/// <summary>
	/// Holds the title that was showing before the push, so OnPopped can put it back.
	/// </summary>
	private string cachedMenuHeadTitle = string.Empty;
	private MenuHead menuHead;

	public override object MenuHead
	{
		set
		{
			// A value of any other type leaves menuHead null, and OnPushed then has no head to
			// retitle.
			this.menuHead = value as MenuHead;
		}
	}

	public override void Init(NavigatorController nc)
	{
		this.nc = nc;
		Clear();
		toolBarTypes.Init ();
		toolBarTypes.indexChangedFunc = toolBarTypes_SelectedIndex_Changed;
		toolBarTypes.selectedIndex = 0;
		// Must come before InitTypeToolBar, which reads both collections built here.
		InitTypeToTitleKeyDict ();
		InitTypeToolBar ();
	}

	public override void toolBarTypes_SelectedIndex_Changed (int index)
	{
		toolBarTypes.selectedIndex = index;
		// Any index other than 0 or 1 only stores the index and leaves the list unchanged.
		if (index == 0)
			SetScrollView (scoreRewards, EventCenterUtils.RankType.ScoreType);
		else if (index == 1)
			SetScrollView (groupRewards, EventCenterUtils.RankType.RankingType);
	}

	private void InitTypeToTitleKeyDict()
	{
		typeToTitleKey = new System.Collections.Generic.Dictionary<string,string> ();
		typeToTitleKey.Add (EventCenterUtils.RankType.ScoreType, KBN.Datas.getArString("Tournament.ScoreReward"));
		typeToTitleKey.Add (EventCenterUtils.RankType.RankingType, KBN.Datas.getArString("Tournament.RankingReward"));
		indexToType = new System.Collections.Generic.List<string> ();
		indexToType.Add (EventCenterUtils.RankType.ScoreType);
		indexToType.Add (EventCenterUtils.RankType.RankingType);
	}

	private void InitTypeToolBar()
	{
		System.Collections.Generic.List<string> strList = new System.Collections.Generic.List<string>();
		for (int i=0; i<indexToType.Count;i++)
		{
			string keyType = indexToType[i];
			string strTemp = typeToTitleKey[keyType];
			strList.Add(strTemp);
		}
		toolBarTypes.toolbarStrings = strList.ToArray();
	}

	public override void ResetAndShowRanking(HashObject groupRewardsHo)
	{
		// The toolbar is hidden here, so the list starts higher (130 or 103) than in
		// ResetAndShowAll (200 or 150).
		if (KBN._Global.IsLargeResolution()) {
			scrollView.rect = new UnityEngine.Rect(0, 130, 640, 835);
		} else {
			scrollView.rect = new UnityEngine.Rect(0, 103, 640, 835);
		}
		toolBarTypes.SetVisible(false);
		var eventCenterMenu = KBN.MenuMgr.instance.getMenu("EventCenterMenu");
		if (eventCenterMenu != null)
		{
			eventCenterMenu.bgStartY = 68;
		}
		groupRewards = EventCenterGroupRewards.CreateFromHashObject(groupRewardsHo);
		SetScrollView(groupRewards, EventCenterUtils.RankType.RankingType);
	}

	public override void ResetAndShowAll(HashObject groupRewardsHo, HashObject scoreRewardsHo, string prizeType)
	{
		var eventCenterMenu = KBN.MenuMgr.instance.getMenu("EventCenterMenu");
		if (eventCenterMenu != null)
		{
			eventCenterMenu.frameTop.rect = new UnityEngine.Rect(0, 128, eventCenterMenu.frameTop.rect.width, eventCenterMenu.frameTop.rect.height);
			eventCenterMenu.bgStartY = 125;
		}

		if (KBN._Global.IsLargeResolution()) {
			scrollView.rect = new UnityEngine.Rect(0, 200, 640, 835);
		} else {
			scrollView.rect = new UnityEngine.Rect(0, 150, 640, 835);
		}
		toolBarTypes.SetVisible(true);
		scoreRewards = EventCenterGroupRewards.CreateFromHashObject(scoreRewardsHo);
		groupRewards = EventCenterGroupRewards.CreateFromHashObject(groupRewardsHo);
		// Any prizeType other than the score type opens the ranking tab.
		if (prizeType == EventCenterUtils.RankType.ScoreType) {
			toolBarTypes_SelectedIndex_Changed(0);
		} else {
			toolBarTypes_SelectedIndex_Changed(1);
		}
	}
	
	private void SetScrollView(EventCenterGroupRewards rewardsTemp, string prizeType)
	{
		Clear();
		regions = new System.Collections.Generic.List<EventAllRewardRegion>();
		scrollView.Init();
		scrollView.IntervalSize = intervalSize;
		// delta is the height change applied per row of difference between neighbouring regions.
		// For example, dataOffset 51 with a vertical scale of 0.8 gives 51 × 0.2 = 10.2.
		float delta = 0;
		if(KBN._Global.isIphoneX()){
			delta = 12;
		}else{
			var scale = scrollView.GetScrollViewScale();
			delta = dataOffset*(1 - scale.y);
		}

		if (prizeType == EventCenterUtils.RankType.RankingType)
		{
			for(int i = 0; i < rewardsTemp.Count; i++)
			{
				EventAllRewardRegion region = UnityEngine.Object.Instantiate(regionTemplate) as EventAllRewardRegion;
				regions.Add(region);
				region.Init(rewardsTemp[i], i, prizeType);
				scrollView.addUIObject(region);
				scrollView.SetItemAutoScale(region);
				// Rewards are laid out two per row, so 5 rewards give (5+1)/2 = 3 rows. The last
				// region has no successor and keeps its template height.
				int rowNum = (rewardsTemp[i].Count+1)/2;
				if (i + 1 <= (rewardsTemp.Count  - 1))
				{
					int nextRowNum = (rewardsTemp[i+1].Count+1)/2;
					if (nextRowNum >= rowNum)
					{
						// For example, 1 row here and 3 rows next, with delta 10.2, shrinks this
						// region by 20.4.
						region.rect.height = region.rect.height - (nextRowNum - rowNum)*delta;
					}
					else
					{
						region.rect.height = region.rect.height + (rowNum - nextRowNum)*delta;
					}
				}
			}
		}
		else
		{
			// Score tiers are shown in reverse order. j walks the list down from the end, while i
			// counts display positions from 0. Each region is compared with j-1, the entry
			// displayed right after it.
			for (int i = 0, j = rewardsTemp.Count - 1; j >= 0; j--)
			{
				EventAllRewardRegion region = UnityEngine.Object.Instantiate(regionTemplate) as EventAllRewardRegion;
				regions.Add(region);
				region.Init(rewardsTemp[j], i, prizeType);
				scrollView.addUIObject(region);
				scrollView.SetItemAutoScale(region);
				int rowNum = (rewardsTemp[j].Count+1)/2;
				int preRowNum;
				if (j - 1 >= 0)
				{
					preRowNum = (rewardsTemp[j-1].Count+1)/2;
					if (preRowNum >= rowNum)
					{
						region.rect.height = region.rect.height - (preRowNum - rowNum)*delta;
					}
					else
					{
						region.rect.height = region.rect.height + (rowNum - preRowNum)*delta;
					}
				}
				++i;
			}
		}
		// Runs after the height adjustments so that item positions use the adjusted heights.
		scrollView.AutoLayout();
		scrollView.MoveToTop();
		// Reassigned on every rebuild, replacing the previous handlers. OnPopped clears them.
		nc.pushedFunc = (c, u) => OnPushed();
		nc.popedFunc = (c, u) => OnPopped();
	}

	private void OnPushed()
	{
		cachedMenuHeadTitle = menuHead.getTitle ();
		menuHead.setTitle (KBN.Datas.getArString ("Tournament.Rewardpagetitle"));
	}
	
	private void OnPopped()
	{
		Clear();
		menuHead.setTitle (cachedMenuHeadTitle);
		nc.pushedFunc = null;
		nc.popedFunc = null;
		var eventCenterMenu = KBN.MenuMgr.instance.getMenu("EventCenterMenu");
		if (eventCenterMenu != null)
		{
			eventCenterMenu.frameTop.rect = new UnityEngine.Rect(0, EventCenterUtils.EventCenterMenuRankFrameTopY, eventCenterMenu.frameTop.rect.width, eventCenterMenu.frameTop.rect.height);
			eventCenterMenu.bgStartY = 68;
		}
	}
	
	private void Clear()
	{
		// Nothing has been built before the first SetScrollView. Null entries are skipped so the
		// rest are still destroyed.
		if (regions == null) return;
		foreach (EventAllRewardRegion o in regions) {
			if (o == null) continue;
			UnityEngine.Object.Destroy (o.gameObject);
		}
		regions.Clear();
	}
}
