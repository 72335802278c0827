/*
 * Shows a foldable side balloon with the current quest: the recommended normal quest while the
 * player is below a level threshold, otherwise the first unclaimed daily quest.
 * RefreshCurrentMission turns the quest into a QuestFacade and compares it with lastQuest. From
 * that comparison it sets flags (lastQuestChanged, startAnimInMainThread, lastCompletedQuestId)
 * that the next Update acts on: it saves to PlayerPrefs, schedules the claim-button animation or
 * sends a BI event. Init restores the last quest and fold status from PlayerPrefs. Claiming plays
 * a sound and an explosion, hides the buttons and folds the panel; OnFolded shows the buttons
 * again and refreshes.
 */
using System;
using UnityEngine;
using Holoville.HOTween;
using KBN;

[Serializable()]
public class MissionBalloon : FoldablePanel {

    /// <summary>
    /// PlayerPrefs keys. Update saves the last quest's id, finished flag and category, and Init
    /// reads them back. OnFolded and OnUnfolded save the fold Status under the balloon key.
    /// </summary>
    [NonSerialized]
    private static string LAST_QUEST_ID = "LASTQUESTID";

    [NonSerialized]
    private static string LAST_QUEST_FINISHED = "LASTQUESTFINISHED";

    [NonSerialized]
    private static string LAST_BALLOON_STATUS = "LASTQUESTBALLOONSTATUS";
	
	[NonSerialized]
	private static string LAST_QUEST_CATEGORY = "LAST_QUEST_CATEGORY";

    private bool inited = false;

    public Button balloon;
    public Button buttonDetail;
    public Button buttonClaim;
    public Button head;
    public Label arrow;
    public Label redDot;
    public AnimationLabel animLabel;
    /// <summary>
    /// Side length in pixels of the square explosion rect, which PlayClaimSuccessAnim centres on
    /// the claim button.
    /// </summary>
    public int animSize = 200;
	
	private Texture leftArrow;
	private Texture rightArrow;
	
	[Serializable()]
	enum QuestCategory
	{
		Normal = 0,
		Daily = 1
	}
	
	[Serializable()]
	private class QuestFacade
	{
		public QuestCategory category;
		public int questId;
		public bool isFinish;
		
		public string desc;
		
		public QuestFacade()
		{
		}

		public QuestFacade(QuestFacade other)
		{
			this.category = other.category;
			this.questId = other.questId;
			this.isFinish = other.isFinish;
			this.desc = other.desc;
		}
		
		public QuestFacade(Quests.QuestItem recommendQuest)
		{
			this.category = QuestCategory.Normal;
			this.questId = recommendQuest.questId;
			this.isFinish = recommendQuest.isFinish;
			// Colour-labelled quests use the text key with a _1 suffix; quest 12 reads
			// questObjectives.q12_1 instead of questObjectives.q12.
			bool getColorLabel = Quests.instance().isColorLabeledQuest(recommendQuest.questId.ToString());
			this.desc = Datas.getArString("questObjectives.q"+recommendQuest.questId.ToString() + (getColorLabel?"_1":""));
		}
		
		public QuestFacade(DailyQuestDataAbstract dailyQuest)
		{
			this.category = QuestCategory.Daily;
			this.questId = dailyQuest.Id;
			// A daily quest counts as finished once its reward can be claimed.
			this.isFinish = dailyQuest.CanClaim;
			// Unfinished daily quests get a red progress suffix; with 3 of 5 done the text is the
			// description followed by a coloured (3/5).
			if (dailyQuest.DoneCount < dailyQuest.RequestedCount) {
				var color = FontMgr.GetColorFromTextColorEnum (FontColor.FONT_RED);
				this.desc = System.String.Format (@"{0} <color={3}>({1}/{2})</color>", dailyQuest.Desc,
				                                  dailyQuest.DoneCount, dailyQuest.RequestedCount, _Global.ColorToString (color));
			} else {
				this.desc = dailyQuest.Desc;
			}
		}
	}
		
    public override object balloonRelative
    {
        set
        {
            // Each relative setter parses a rect string and sets rectUpdated, so the next Update
            // lays out the child buttons again.
            var r = CastStringToTexture.CastToRect(value as string);
            this.balloonRelativeRect = r;
            this.rectUpdated = true;
        }
    }

    public override object buttonDetailRelative
    {
        set {
            var r = CastStringToTexture.CastToRect(value as string);
            this.buttonDetailRelativeRect = r;
            this.rectUpdated = true;
        }
    }

    public override object buttonClaimRelative
    {
        set {
        var r = CastStringToTexture.CastToRect(value as string);
            this.buttonClaimRelativeRect = r;
            this.rectUpdated = true;
        }
    }

    /// <summary>
    /// Places a child button inside this panel's rect. With ratioPosition, x and y are fractions of
    /// the panel size. Otherwise non-negative values are offsets from the left or top and negative
    /// ones from the right or bottom; x = -60 on a 300-wide panel gives 240. With ratioSize, width
    /// and height are also fractions; otherwise they are pixels.
    /// </summary>
    private void setRelativePosition(Button obj, Rect relPos, bool ratioPosition, bool ratioSize)
    {
        var originalWidth = this.rect.width;
        var originalHeight = this.rect.height;
        float posWidth;
        float posHeight;
        float sizeWidth;
        float sizeHeight;
        if (ratioPosition)
        {
            posWidth = originalWidth * relPos.x;
            posHeight = originalHeight * relPos.y;
        }
        else
        {
            if (relPos.x >= 0)
                posWidth = relPos.x;
            else
                posWidth = originalWidth + relPos.x;

            if (relPos.y >= 0)
                posHeight = relPos.y;
            else
                posHeight = originalHeight + relPos.y;
        }

        if (ratioSize)
        {
            sizeWidth = originalWidth * relPos.width;
            sizeHeight = originalHeight * relPos.height;
        }
        else
        {
            sizeWidth = relPos.width;
            sizeHeight = relPos.height;
        }

        Rect r = new Rect(posWidth, posHeight, sizeWidth, sizeHeight);
        obj.rect = r;
    }

	/// <summary>
	/// Scales the claim button about its centre relative to initialRect, and the getter reports the
	/// width ratio that HOTween tweens. Example: value 1.2 on an initial 100x50 rect at (10,10)
	/// gives sizeDiff 0.1, position (0,5) and size 120x60.
	/// </summary>
	public override float buttonScaler
    {
        get {
            return this.buttonClaim.rect.width / this.initialRect.width;
        }
        set {
            var sizeDiff = (value - 1) * 0.5f;
            this.buttonClaim.rect.x = this.initialRect.x - sizeDiff * this.initialRect.width;
            this.buttonClaim.rect.y = this.initialRect.y - sizeDiff * this.initialRect.height;
            this.buttonClaim.rect.width = value * this.initialRect.width;
            this.buttonClaim.rect.height = value * this.initialRect.height;
        }
    }

    public override void Init()
    {
        base.Init();
        this.balloon.OnClick = new Action<object>(OnBalloonClick);
        this.buttonDetail.OnClick = new Action<object>(OnButtonDetailClick);
        this.buttonClaim.OnClick = new Action<object>(OnButtonClaimClick);
        this.head.OnClick = new Action<object>(OnHeadClick);
        // When the explosion finishes, OnExplosionAnimComplete folds the panel.
        this.animLabel.OnAnimationOver = this.OnExplosionAnimComplete;
        var res = "tongyongbaopo000";
        this.animLabel.Init(res, 6, AnimationLabel.LABEL_STATE.ONCE);

        this.rightArrow = TextureMgr.instance().LoadTexture("quest_Arrow1", TextureType.DECORATION);
        this.leftArrow = TextureMgr.instance().LoadTexture("quest_Arrow2", TextureType.DECORATION);
        // The arrow is chosen from the status held before the saved status is restored further
        // down.
        this.arrow.mystyle.normal.background = (Texture2D)(this.status == Status.Folded ? this.leftArrow : this.rightArrow);
        this.head.SetVisible(false);
        this.balloon.SetVisible(false);
        this.buttonClaim.SetVisible(false);
        this.buttonDetail.SetVisible(false);
        this.redDot.SetVisible(false);
        this.arrow.SetVisible(false);
        this.lastQuest = new QuestFacade();
        // An id of -1 means no quest was saved; the buttons then stay hidden, and detail and claim
        // clicks are ignored.
        var lastQuestId = PlayerPrefs.GetInt(LAST_QUEST_ID, -1);
        var lastQuestFinished = PlayerPrefs.GetInt(LAST_QUEST_FINISHED, 0) == 1;
        this.lastQuest.questId = lastQuestId;
        this.lastQuest.isFinish = lastQuestFinished;
		this.lastQuest.category = (QuestCategory)PlayerPrefs.GetInt(LAST_QUEST_CATEGORY, (int)QuestCategory.Normal);
        if (lastQuestId != -1)
        {
            this.updateBalloonButton(lastQuestFinished);
        }
        var lastBalloonStatus = PlayerPrefs.GetInt(LAST_BALLOON_STATUS, 0);
        this.status = (Status)lastBalloonStatus;
        // The BI event reports 0 for Unfolded and 1 for any other status.
        var foldStatus = (this.status == Status.Unfolded) ? 0 : 1;
        UnityNet.SendQuestBalloonStatusBI(foldStatus);

        this.timeElapsed = 0;
        this.RefreshCurrentMission();

        // Until this is set, RefreshCurrentMission returns without doing anything; the restart
        // callback clears it again.
        this.inited = true;
        GameMain.instance().resgisterRestartFunc(new Action(delegate (){
            this.inited = false;
        }));
    }

    /// <summary>
    /// The balloon uses fractional position and size, while the two buttons use pixel offsets.
    /// initialRect is captured after the claim button is placed, so buttonScaler works from the new
    /// layout.
    /// </summary>
    private void updateRelativePosition()
    {
        this.setRelativePosition(this.balloon, this.balloonRelativeRect, true, true);
        this.setRelativePosition(this.buttonDetail, this.buttonDetailRelativeRect, false, false);
        this.setRelativePosition(this.buttonClaim, this.buttonClaimRelativeRect, false, false);
        this.rectUpdated = false;
        if (this.status == Status.Unfolded)
            this.innerTrans = new Vector2(-this.rect.width, 0);
        else if (this.status == Status.Folded)
            this.innerTrans = Vector2.zero;
        this.initialRect = this.buttonClaim.rect;
    }

    public override void Update()
    {
        base.Update();
        // Lays the buttons out again when a relative rect changed or the panel width differs from
        // the previous frame.
        if (this.rectUpdated || this.lastRectWidth != this.rect.width)
        {
            this.updateRelativePosition();
            this.lastRectWidth = this.rect.width;
        }
        this.redDot.SetVisible(this.head.isVisible() && this.status == Status.Unfolded && this.buttonClaim.isVisible());
        // Persists the quest snapshot at most once per change, then clears the flag.
        if (this.lastQuestChanged)
        {
            PlayerPrefs.SetInt(LAST_QUEST_ID, this.lastQuest.questId);
            PlayerPrefs.SetInt(LAST_QUEST_FINISHED, this.lastQuest.isFinish ? 1 : 0);
            PlayerPrefs.SetInt(LAST_QUEST_CATEGORY, (int)this.lastQuest.category);
            this.lastQuestChanged = false;
        }

        if (this.startAnimInMainThread)
        {
            // Invoke delays the button expand animation by 0.5 seconds; clearing the flag
            // schedules it only once per request.
            this.Invoke("PlayButtonExpandAnim", 0.5f);
            this.startAnimInMainThread = false;
        }

        this.timeElapsed += Time.deltaTime;
        // While folded with the claim button shown, the button pulses between 0.9 and 1.1 of its
        // size. With noticeAnimRate 5 that is about 0.8 pulses per second.
        if (this.noticeClaimButton && this.status == Status.Folded && this.buttonClaim.isVisible())
            this.buttonScaler = 1.0f + 0.1f * Mathf.Sin(this.timeElapsed * this.noticeAnimRate);

        // -1 means there is no completed quest to report; resetting it sends each completion once.
        if (this.lastCompletedQuestId != -1)
        {
            UnityNet.SendQuestCompleteBI(this.lastCompletedQuestId);
            this.lastCompletedQuestId = -1;
        }
    }

    public override int Draw()
    {
        base.Draw();
        animLabel.Draw();
        return 0;
    }

    protected override void OnFold()
    {
        base.OnFold();
        this.arrow.SetVisible(false);
    }

    protected override void OnUnfold()
    {
        base.OnUnfold();
        this.arrow.SetVisible(false);
        this.unfoldAfterQuestUpdated = false;
    }

    protected override void OnFolded()
    {
        base.OnFolded();
        // hideButtons, set by the claim animation, is cleared here before the refresh, so the next
        // quest's buttons can appear.
        PlayerPrefs.SetInt(LAST_BALLOON_STATUS, (int)this.status);
        this.arrow.SetVisible(true);

        this.arrow.mystyle.normal.background = (Texture2D)this.rightArrow;
        this.buttonForbiden = false;
        this.hideButtons = false;
        this.RefreshCurrentMission();
    }

    protected override void OnUnfolded()
    {
        base.OnUnfolded();
        PlayerPrefs.SetInt(LAST_BALLOON_STATUS, (int)this.status);
        this.arrow.SetVisible(true);

        this.arrow.mystyle.normal.background = (Texture2D)(this.leftArrow);
        this.buttonForbiden = false;
    }

    /// <summary>
    /// Shows the claim button for a finished quest and the detail button otherwise; neither is
    /// shown while hideButtons is set.
    /// </summary>
    public override void updateBalloonButton(bool questFinished)
    {
        this.buttonClaim.SetVisible(questFinished && !this.hideButtons);
        this.buttonDetail.SetVisible(!questFinished && !this.hideButtons);
    }

    /// <summary>
    /// Returns the recommended normal quest while the player level is below the main recommend
    /// level. Otherwise it returns the first unclaimed daily quest, or null when there is none.
    /// </summary>
    private QuestFacade GetCurrentQuestFacade()
    {
		Quests.QuestItem currentQuestItem = Quests.instance().recommandQuest;
		if (currentQuestItem != null && GameMain.instance().getPlayerLevel() < Quests.instance().GetMainRecommendLevel()) {
			return new QuestFacade(currentQuestItem);
		}
        else
        {
			DailyQuestDataAbstract[] d = DailyQuestManager.Instance.UnclaimedQuests;
			if(d != null && d.Length > 0){
				return new QuestFacade(d[0]);
			}
			else{
				return null;
			}
        }
    }

    public override void RefreshCurrentMission()
    {
        if (this.hideButtons || !this.inited)
            return;

        var quest = this.GetCurrentQuestFacade();
		// The balloon is shown only when a quest exists, FTEMgr.isFTERuning() is false and
		// attackNum is zero or below; otherwise every component is hidden.
		if (quest != null && !FTEMgr.isFTERuning() && BuffAndAlert.instance().attackNum <= 0)
        {
            this.balloon.txt = quest.desc;
            this.SetVisible(this.status != Status.Unfolded);
            this.head.SetVisible(true);
            this.balloon.SetVisible(true);

			// A different quest (by id or by category) resets the buttons, and a finished one
			// queues the expand animation.
			if (null == this.lastQuest || this.lastQuest.questId != quest.questId || this.lastQuest.category != quest.category)
            {
                this.updateBalloonButton(quest.isFinish);
                if (this.status == Status.Unfolded && this.unfoldAfterQuestUpdated)
                {
                    this.buttonForbiden = true;
                    this.Unfold(0.3f);
                }
                this.lastQuestChanged = true;
                this.startAnimInMainThread = quest.isFinish;
            }
            else if (!this.lastQuest.isFinish && quest.isFinish)
            {
                if (this.status == Status.Unfolded)
                    this.updateBalloonButton(true);
                else
                    this.startAnimInMainThread = true;
                this.lastQuestChanged = true;
				if (quest.category == QuestCategory.Normal)
					this.lastCompletedQuestId = quest.questId;
            }
            else if (this.lastQuest.isFinish && !quest.isFinish)
            {
                this.updateBalloonButton(false);
                this.startAnimInMainThread = false;
                this.lastQuestChanged = true;
            }
            // A copy is stored so the next refresh can compare against it.
            this.lastQuest = new QuestFacade(quest);
        }

		else this.SetAllComponentInvisible();

        // The arrow follows the head's visibility, including when everything was just hidden.
        this.arrow.SetVisible(this.head.isVisible());
    }

    private void SetAllComponentInvisible()
    {
        this.SetVisible(false);
        this.head.SetVisible(false);
        this.balloon.SetVisible(false);
        this.buttonClaim.SetVisible(false);
        this.buttonDetail.SetVisible(false);
        this.redDot.SetVisible(false);
    }

    private void OnHeadClick(object param)
    {
        if (this.buttonForbiden)
            return;
        this.Toggle(FoldingDirection.Left);
    }

    private void OnBalloonClick(object param)
    {
        // A balloon click acts like whichever of claim or detail is currently shown.
        if (this.buttonClaim.isVisible())
            this.OnButtonClaimClick(param);
        else
            this.OnButtonDetailClick(param);
    }

    private void OnButtonDetailClick(object param)
    {
        if (this.buttonForbiden || null == this.lastQuest || this.lastQuest.questId == -1)
            return;
        
		// Daily quests open the Mission menu on the daily tab, and normal quests on the
		// recommended one.
		MenuMgr.getInstance().PushMenu("Mission", this.lastQuest.category != QuestCategory.Normal ? "daily" : "recommand");
    }

    private void OnButtonClaimClick(object param)
    {
        if (this.buttonForbiden || null == this.lastQuest || this.lastQuest.questId == -1 || !this.lastQuest.isFinish)
            return;
		// Normal and daily quests are claimed through different managers, each with its own
		// success callback.
		if (this.lastQuest.category == QuestCategory.Normal)
			Quests.instance().getReward(this.lastQuest.questId, true, OnClaimSuccess);
		else
			DailyQuestManager.Instance.ReqClaimQuestReward(this.lastQuest.questId, OnClaimDailyQuestSuccess);
    }

	private void OnClaimDailyQuestSuccess (HashObject ho, DailyQuestDataAbstract quest)
	{

		PlayClaimSuccessSound();
		PlayClaimSuccessAnim();
		
		//刷新
		RefreshCurrentMission();
	}
	
    /// <summary>
    /// Builds the reward text two entries per line; with three rewards it reads "A: 1  B: 2  ", a
    /// newline, then "C: 3  ".
    /// </summary>
    private void OnClaimSuccess(HashObject data)
    {
        this.PlayClaimSuccessSound();
        this.PlayClaimSuccessAnim();

        string text = Datas.getArString("QuestsModal.ClaimReward");
        text += "\n";
        var rewards = Quests.instance().rewards(this.lastQuest.questId);

        int index = 0;

        Quests.DataReward d = null;
        for (int i = 0; i < rewards.length; ++i)
        {
            d = rewards[i] as Quests.DataReward;
            text += d.name + ": " + d.count + "  ";
            index ++;

            if (index == 2)
            {
                index = 0;
                text += "\n";
            }
        }

        MenuMgr.getInstance().PushQuestRewardMessage(text, this.lastQuest.questId);
        Quests.instance().createDisplayInfor();
    }

    private void PlayClaimSuccessSound()
    {
        SoundMgr.instance().PlayEffect("quest_complete", TextureType.AUDIO);
    }

    private void PlayClaimSuccessAnim()
    {
        this.hideButtons = true;
        this.buttonDetail.SetVisible(false);
        this.buttonClaim.SetVisible(false);
        Rect r = this.buttonClaim.rect;
        // The button rect is relative to the panel, so the panel origin is added to centre the
        // animation on screen.
        this.animLabel.rect = new Rect(r.x + (r.width - this.animSize) * 0.5f + this.rect.x, r.y + (r.height - this.animSize) * 0.5f + this.rect.y, this.animSize, this.animSize);
        this.animLabel.Start();
    }

    private void OnExplosionAnimComplete()
    {
        this.Fold(FoldingDirection.Left);
        // Asks for the panel to unfold again once RefreshCurrentMission detects the next quest.
        this.unfoldAfterQuestUpdated = true;
    }

    private void PlayButtonExpandAnim()
    {
        this.updateBalloonButton(true);
        this.buttonScaler = 1;
        // The pulse is paused during the tween and turned back on when the tween completes.
        this.noticeClaimButton = false;
        HOTween.To(this, 0.7f, new TweenParms().
                   Prop("buttonScaler", 1.0f).
                   Ease(EaseType.EaseOutElastic, 3, 0.5f).
                   OnComplete( () => this.noticeClaimButton = true ));
    }

	
	

    /// <summary>
    /// Blocks head, detail and claim clicks after a quest update starts an unfold; OnFolded and
    /// OnUnfolded clear it.
    /// </summary>
    private bool buttonForbiden;
    /// <summary>
    /// Set from the claim animation until the panel folds, so updateBalloonButton and
    /// RefreshCurrentMission keep the buttons hidden.
    /// </summary>
    private bool hideButtons;
    /// <summary>
    /// Set by RefreshCurrentMission and consumed by Update to schedule PlayButtonExpandAnim.
    /// </summary>
    private bool startAnimInMainThread;
    private bool unfoldAfterQuestUpdated;
    private bool noticeClaimButton = true;
	
	private bool rectUpdated;

    private Rect balloonRelativeRect;
    private Rect buttonDetailRelativeRect;
    private Rect buttonClaimRelativeRect;

    public float noticeAnimRate = 5;
    private float timeElapsed;

    private QuestFacade lastQuest;
    private bool lastQuestChanged;
    /// <summary>
    /// Id of a normal quest that has just been completed and not yet reported, or -1.
    /// </summary>
    private int lastCompletedQuestId = -1;
	
	/// <summary>
	/// Panel width at the last layout; a change triggers a new layout.
	/// </summary>
	private float lastRectWidth;
	/// <summary>
	/// Claim button rect from the last layout, which buttonScaler scales from.
	/// </summary>
	private Rect initialRect;


}
