/*
 * A modal menu listing an event's prizes. OnPush builds up to two reward regions, ranking first
 * and then score, each only when its list has entries. Each region goes into a scroll view, which
 * is laid out and scrolled to the top. Clear destroys the region clones when the menu is pushed
 * again and when it is popped. Closing pops the menu and may open the rater prompt, depending on
 * the current event's details.
 */
#pragma warning disable 109
[System.Serializable]
public class EventAwardMenu : Menu 
{
	public Label labelFrame;
	public Label bg_Flower;
	public Label bg_Line;
	public Label bg_Title;

	public Label titleText;
	public Label lCongrats;
	public SimpleLabel mask;
	public Button btn_OK;
	private UnityEngine.Rect bgTitlePos;

	[UnityEngine.SerializeField]
	private ScrollView scrollView;

	[UnityEngine.SerializeField]
	private EventAllRewardRegion regionTemplate;
	private System.Collections.Generic.List<EventAllRewardRegion> regions;

	public override void Init()
	{
		repeatTimes = 6;
		bgStartY = 165;

		UnityEngine.Texture2D texture = TextureMgr.instance().LoadTexture("ui_paper_bottomSystem", TextureType.BACKGROUND);
		bgMiddleBodyPic = TileSprite.CreateTile(texture, "ui_paper_bottomSystem");
		// The middle background tile is made 30 narrower than the menu rect.
		var width1 = rect.width - 30;
		var rect1 = bgMiddleBodyPic.rect;
		rect1.width = width1;
		bgMiddleBodyPic.rect = rect1;

		// The mask texture is loaded only when the style has none, so an existing one is kept.
		if(mask.mystyle.normal.background == null)
			mask.mystyle.normal.background = TextureMgr.instance().LoadTexture("square_black", TextureType.BACKGROUND);

		titleText.txt = KBN.Datas.getArString("EventCenter.PrizesPage");
		lCongrats.txt = KBN.Datas.getArString("EventCenter.PrizesPageDesc");
		btn_OK.OnClick = new System.Action(CloseMenu);
	}
	
	public override void DrawItem()
	{
		labelFrame.Draw();
		bg_Flower.Draw();
		bg_Line.Draw();
		btn_OK.Draw();
		bg_Title.Draw();
		titleText.Draw();
		lCongrats.Draw();

		scrollView.Draw();
	}

	public override void OnPush(object param)
	{
		var data = param as EventCenterAwardInfo;
		// Destroys the regions left from an earlier push before a new list is built.
		Clear();
		regions = new System.Collections.Generic.List<EventAllRewardRegion>();
		scrollView.Init();
		// data comes from an "as" cast and is read directly, so the parameter has to be an
		// EventCenterAwardInfo.
		if (data.rankRewardList.Count > 0)
		{
			var region = UnityEngine.Object.Instantiate(regionTemplate) as EventAllRewardRegion;
			regions.Add(region);
			region.InitAward(data.rankRewardList, KBN.Datas.getArString("Tournament.RankingReward"));
			scrollView.SetItemAutoScale(region);
			scrollView.addUIObject(region);
		}
		if (data.scoreRewardList.Count > 0)
		{
			var region = UnityEngine.Object.Instantiate(regionTemplate) as EventAllRewardRegion;
			regions.Add(region);
			region.InitAward(data.scoreRewardList, KBN.Datas.getArString("Tournament.ScoreReward"));
			scrollView.SetItemAutoScale(region);
			scrollView.addUIObject(region);
		}
		// Layout runs once, after all regions are added, and then the view is scrolled to the top.
		scrollView.AutoLayout();
		scrollView.MoveToTop();
	}

	public override void OnPopOver()
	{
		Clear();
	}
	
	public override void Update()
	{
		scrollView.Update();
	}


	public override void DrawMask()
	{
		var color = UnityEngine.GUI.color;
		// The mask is drawn half-transparent black, and the previous GUI color is restored so
		// later drawing is not tinted.
		UnityEngine.GUI.color = new UnityEngine.Color (0, 0, 0, 0.5f);
		mask.Draw();
		UnityEngine.GUI.color = color;
	}

	public override void DrawBackground()
	{
		// The background is painted only during Repaint events and is skipped for layout and input
		// events.
		if (UnityEngine.Event.current.type != UnityEngine.EventType.Repaint) return;
			DrawMiddleBg(570, 36);
	}

	public override void CloseMenu()
	{
		MenuMgr.getInstance().PopMenu(string.Empty);
		var curEventDetailInfo = EventCenter.getInstance().getCurEventDetailInfo();
		// popUpRate stays 0 unless ranking.rater.popUp exists; the rater alert opens only when it
		// equals 1.
		if (curEventDetailInfo == null) return;
		int popUpRate = 0;
		if (curEventDetailInfo["ranking"] != null && curEventDetailInfo["ranking"]["rater"] != null && curEventDetailInfo["ranking"]["rater"]["popUp"] != null)
			popUpRate = KBN._Global.INT32(curEventDetailInfo["ranking"]["rater"]["popUp"]);
		if (popUpRate == 1)
			GameMain.instance().CheckAndOpenRaterAlert("eventcenter");
	}

	private void Clear()
	{
		// Nothing to clear before the first push; afterwards the list is emptied but kept.
		if (regions == null) return;
		
		foreach (EventAllRewardRegion o in regions) {
			if (o == null) continue;
			UnityEngine.Object.Destroy (o.gameObject);
		}
		regions.Clear();
	}
}
