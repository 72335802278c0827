/*
 * Drives an NGUI boss screen. Refresh takes a boss type (1 or 2), the event data and a refresh
 * type, then updates the name, health slider, textures, attack button, goddess 3D scene, notices
 * and crit effects. Repeating timers run alongside it: NewPoolTween moves the shown pool number
 * toward the target set by SetPool every 0.2 seconds, InvokeTweenEvent takes one queued event from
 * MonsterController every 22.5 seconds for the marquee, and Zhayan shows the eyes every 5 seconds.
 * LateUpdate re-projects effect objects every frame. isDeadFinsh links Refresh to the death or
 * escape fade: while the fade runs, Refresh leaves the slider and textures alone, and
 * DeadTAShowFinsh later restores them from the data the last Refresh stored.
 */
using UnityEngine;

[System.Serializable]
/// <summary>
/// UGUI兩界的主介面類
/// </summary>
public class UGUIMonsterMenu : MonoBehaviour {

    public UILabel bossName;
    public UISlider blood;
    public UITexture backGround;
    public UITexture bossIcon;
    /// <summary>
    /// 攻擊按鈕文本
    /// </summary>
    public UILabel attackBtnText;
    public UILabel attackCostText;
    public UILabel pool;
    public UILabel timeLabel;
    public UILabel myItemsCount;
    public GameObject eventObject;
    public UILabel eventLabel;
    public GameObject[] particles;
    public GameObject GetRewardTip;
    public TweenScale TweenP;
    public UILabel getRewardTitle;
    public UILabel getRewardDes;
    public UILabel priceCount;
    public GameObject getRewardPartic;

    public UIRoot root;
    public GameObject[] tops;
    public GameObject[] buttoms;

    //3D
    public GameObject nsBg; 
    public GameObject nsBg2;
    public Animator[] animatorList;
    public TweenScale nsTS;
    /// <summary>
    /// DeadTAShow sets this false and DeadTAShowFinsh sets it back to true, so a Refresh during the
    /// 2-second fade cannot overwrite the faded slider or textures.
    /// </summary>
    public bool isDeadFinsh = true;  //pool滑條段的鎮物死亡動畫播放是否結束

    /// <summary>
    /// Stored by every Refresh and read later by DeadTAShowFinsh and OpenTipNew, which run after
    /// delays, so they see whatever the most recent Refresh stored.
    /// </summary>
    private int p_bossType;
    private MonsterEventData p_data;

    private GameObject baojiObj;
    public GameObject baojiPre;
    public GameObject baojiParent;

    public UISprite btnbg;
    public UILabel NotEnoghLabel;

    /// <summary>
    /// 鎮物逃脫顯示
    /// </summary>
    public UIPanel bossRunObj;

    public UIPanel noticePanel;
    public UILabel noticeLabel;
    public TweenAlpha noticeTA;
    public UIPanel godnoticePanel;
    public UILabel godnoticeLabel;
    public TweenAlpha godnoticeTA;

    public UILabel sliderTxt;

    public TweenScale poolTS;
    public TweenPosition boosTP;
    public TweenScale boosTS;

    public UISprite buttomBg;

    public GameObject freeGod;

    public GameObject[] objs;
    /// <summary>
    /// Duration in seconds of the upward slide in PlayTPForAnchor.
    /// </summary>
    public float tp_f = 0.47f;
    public TweenAlpha mask_TA;

    /// <summary>
    /// 3D神女場景的world 攝像機
    /// </summary>
    public Camera worldCamera;
    /// <summary>
    /// 需要改變位置的場景
    /// </summary>
    public Camera nguiCamera;
    /// <summary>
    /// 3D神女場景的NGUI攝像機
    /// </summary>
    public Camera nsCamera;
    /// <summary>
    /// 進度條上的特效
    /// </summary>
    public GameObject poolTexiao;
    /// <summary>
    /// 進度條的位置
    /// </summary>
    public GameObject poolPos;
    /// <summary>
    /// 神女3張格子的對比物件
    /// </summary>
    public GameObject nsTrarget1;
    public GameObject nsTrarget2;
    public GameObject nsTrarget3;
    /// <summary>
    /// 神女3張格子的特效位置
    /// </summary>
    public GameObject nsTX1;
    public GameObject nsTX2;
    public GameObject nsTX3;

    public GameObject btnTi;

    /// <summary>
    /// 跑馬燈
    /// </summary>
    public GameObject eventObj;
    public GameObject stateBg;
    /// <summary>
    /// True while the marquee is on its first pass; TweenMid uses it to run exactly one more pass
    /// before hiding.
    /// </summary>
    private bool isMid = true;
    /// <summary>
    /// curPool is the number the pool label has reached and curTarget is where it should end up;
    /// NewPoolTween closes the gap a little on each tick.
    /// </summary>
    private int curPool;
    private int curTarget;

    /// <summary>
    /// 顯示公告的NGUITween
    /// </summary>
    private TweenAlpha taShowNotice;
    private TweenAlpha deadTA;

    public GameObject eyesObj;


    /// <summary>
    /// 改變pool特效的世界位置
    /// </summary>
    private void ChangePoolTexiaoPosition() {
        // Each pair converts a UI anchor to screen coordinates with the NGUI camera and back into
        // world space with another camera, so a 3D effect sits over its UI element at any
        // resolution; the screen z, the depth from the NGUI camera, is reused as the depth in
        // front of the target camera.
        var v1 = nguiCamera.WorldToScreenPoint(poolPos.transform.position);
        v1 = worldCamera.ScreenToWorldPoint(v1);
        poolTexiao.transform.position = v1;

        // The three goddess cell effects are projected through nsCamera instead of worldCamera
        // because they live in the goddess scene.
        var v2 = nguiCamera.WorldToScreenPoint(nsTrarget1.transform.position);
        v2 = nsCamera.ScreenToWorldPoint( v2);
        nsTX1.transform.position = v2;

        var v3 = nguiCamera.WorldToScreenPoint(nsTrarget2.transform.position);
        v3 = nsCamera.ScreenToWorldPoint(v3);
        nsTX2.transform.position = v3;

        var v4 = nguiCamera.WorldToScreenPoint(nsTrarget3.transform.position);
        v4 = nsCamera.ScreenToWorldPoint(v4);
        nsTX3.transform.position = v4;
    }

    /// <summary>
    /// Targets are computed from each object's current local position: opening slides it 1500 units
    /// up over tp_f seconds, closing drops it 1500 units in 0.01 seconds. From y = 0, opening ends
    /// at 1500 and a later close returns to 0, but only if the first tween has finished.
    /// </summary>
    public virtual void PlayTPForAnchor(bool isOpen)
    {
        for (int i = objs.Length - 1; i >= 0; i--)
        {
            Vector3 topVector = new Vector3(objs[i].transform.localPosition.x, objs[i].transform.localPosition.y + 1500, objs[i].transform.localPosition.z);
            Vector3 buttomVector = new Vector3(objs[i].transform.localPosition.x, objs[i].transform.localPosition.y - 1500, objs[i].transform.localPosition.z);
            if (isOpen)
                TweenPosition.Begin(objs[i], tp_f, topVector);
            else
                TweenPosition.Begin(objs[i], 0.01f, buttomVector);
        }
    }
    /// <summary>
    /// 設定神女3D場景中動畫和特效是否啟用
    /// </summary>
    /// <param name="active"></param>
    private void SetGodnessActive(bool active) {
        // Enabling or disabling the animators starts or freezes every 3D goddess animation
        // together.
        for (int i = this.animatorList.Length - 1; i >= 0; i--)
        {
            animatorList[i].enabled = active;
        }
        //變大動畫
        if (active)
        {
            // The scale tween is restarted from its first frame each time the goddess appears, so
            // it always grows from the start.
            this.nsTS.enabled = true;
            this.nsTS.ResetToBeginning();
            this.nsTS.PlayForward();
        }
        else
        {
            // Disabling stops the scale tween midway; after the reset, the pool label's scale is
            // set directly to 1.3.
            this.nsTS.enabled = false;
            this.nsTS.ResetToBeginning();
            this.pool.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
        }
        if (active) {
            // Turning the object off and on in the same frame runs its disable and enable
            // handlers, which restarts the effect it carries.
            nsTX3.SetActive(false);
            nsTX3.SetActive(true);
        }
    }

    public virtual void LateUpdate() {
        // LateUpdate runs after every Update, so the projection uses this frame's final UI
        // positions.
        this.ChangePoolTexiaoPosition();
    }

    public virtual void Awake() {
        // The reference height and fixed offsets differ by device. The top and bottom groups move
        // only on the iPhone X branch, and the background height works out to 1600 - 250 = 1350
        // there and 1365 - 100 = 1265 otherwise.
        if (KBN._Global.isIphoneX())
        {
            this.root.manualHeight = 1600;
            for (int i = this.tops.Length - 1; i >= 0; i--) this.tops[i].transform.localPosition = new Vector3(this.tops[i].transform.localPosition.x, -1575, this.tops[i].transform.localPosition.z);
            for (int i = this.buttoms.Length - 1; i >= 0; i--) this.buttoms[i].transform.localPosition = new Vector3(this.buttoms[i].transform.localPosition.x, -1460, this.buttoms[i].transform.localPosition.z);
            this.buttomBg.transform.localPosition = new Vector3(this.buttomBg.transform.localPosition.x, -379, this.buttomBg.transform.localPosition.z);
            this.freeGod.transform.localPosition = new Vector3(this.freeGod.transform.localPosition.x, 252, this.freeGod.transform.localPosition.z);
            this.eventObj.transform.localPosition = new Vector3(0,-248, 0);
            this.backGround.height = this.root.manualHeight - 250;
        }
        else
        {
            this.root.manualHeight = 1365;
            this.buttomBg.transform.localPosition = new Vector3(this.buttomBg.transform.localPosition.x, -342, this.buttomBg.transform.localPosition.z);
            this.freeGod.transform.localPosition = new Vector3(this.freeGod.transform.localPosition.x, 228, this.freeGod.transform.localPosition.z);
            this.eventObj.transform.localPosition = new Vector3(0, -224, 0);
            this.backGround.height = this.root.manualHeight - 100;
        }
        // Integer arithmetic keeps the screen aspect ratio and truncates. For example, 1365 * 1080
        // / 1920 gives 767.
        this.backGround.width = this.root.manualHeight * Screen.width / Screen.height;
        // The guard prevents a second repeating schedule; the first tick comes after 0.2 s and
        // then every 0.2 s.
        if (!IsInvoking("NewPoolTween")) InvokeRepeating("NewPoolTween", 0.2f, 0.2f);
    }
    public virtual void Start() {
        // The first check is after 2 s and then every 22.5 s. One marquee is two 10-second passes,
        // 20 s in total, so it ends before the next check.
        if (!IsInvoking("InvokeTweenEvent")) InvokeRepeating("InvokeTweenEvent", 2, 22.5f);
        this.NotEnoghLabel.text = KBN.Datas.getArString("Labyrinth.NotEnogh");
        //3D
        if (!IsInvoking("Zhayan")) InvokeRepeating("Zhayan", 2, 5);
        // Places the effects once at startup; LateUpdate keeps them in place after that.
        this.ChangePoolTexiaoPosition();
        
    }
    public virtual void OnDestroy() {
        CancelInvoke("InvokeTweenEvent");
        CancelInvoke("NewPoolTween");
    }
    /// <summary>
    /// Only the head of the queue is taken per tick and then removed, so events show first in,
    /// first out. An empty queue does nothing and leaves any running marquee alone.
    /// </summary>
    private void InvokeTweenEvent() {
        int curEventNum = MonsterController.instance().monsterEventList.Count;
        if (curEventNum > 0) {
            // Resetting the flag makes the finish callback run one more pass for this event.
            this.isMid = true;
            MonsterPoolEventData curEventData = MonsterController.instance().monsterEventList[0];
            this.eventObject.SetActive(true);
            this.eventLabel.text = Datas.getArString("Chat.Labyrinth_Text1", new string[] { curEventData.serverName, curEventData.playerName, curEventData.gems.ToString() });
            // Scrolls from the label's current position to x = -600 over 10 s, then hands control
            // to TweenMid.
            TweenPosition tw = TweenPosition.Begin(this.eventLabel.gameObject, 10, new Vector3(-600, 0, 0));
            tw.SetOnFinished(this.TweenMid);
            MonsterController.instance().monsterEventList.RemoveAt(0);
        }
    }
    /// <summary>
    /// The first callback (isMid true) jumps the label back to x = 600 and scrolls again; the
    /// second clears the flag and hides. Each event therefore crosses the screen twice.
    /// </summary>
    public virtual void TweenMid()
    {
        if (this.isMid)
        {
            this.eventLabel.transform.localPosition = new Vector3(600, 0, 0);
            TweenPosition tw = TweenPosition.Begin(this.eventLabel.gameObject, 10, new Vector3(-600, 0, 0));
            tw.SetOnFinished(this.TweenMid);
            this.isMid = false;
        }
        else
        {
            this.isMid = true;
            TweenFinish();
        }
    }
    public virtual void TweenFinish()
    {
        this.eventObject.SetActive(false);
        // Parking the label at x = 600 means the next event starts off the right edge.
        this.eventLabel.transform.localPosition = new Vector3(600, 0, 0);
    }
    /// <summary>
    /// bossType 1 reads the common fields and 2 the elite fields. refreshType 3 restarts the pool
    /// counter from a data value instead of the currently shown number, and only refreshType 2
    /// allows the goddess and weak-point notices.
    /// </summary>
    public virtual void Refresh(int bossType, MonsterEventData data, int refreshType ) {
        this.p_bossType = bossType;
        this.p_data = data;
        // Death is checked before escape. Death fades the boss icon; escape shows the escape panel
        // and notice 3 and fades that panel.
        if (data.isDead == 1)
            this.DeadTAShow(this.bossIcon.gameObject,false);
        else if (data.isRun == 1 ) {
            this.ShowNotice(3);
            this.DeadTAShow(this.bossRunObj.gameObject,true);
        }
        this.timeLabel.text = KBN.Datas.getArString("Labyrinth.TimeEnd") + "[f34f34]" + MonsterController.instance().GetLeftTime();
        // The same item count is compared with the attack cost further down.
        this.myItemsCount.text = KBN.MyItems.singleton.GetItemCount(4201).ToString();
        print("UGUI--Monster--Refresh");
        if (bossType == 1) {
            this.bossName.text = KBN.Datas.getArString(data.commonName);
            if (isDeadFinsh)
            {
                // Health is a 0–100 percentage scaled to the slider's 0–1 range, so 37 tweens to
                // 0.37 over 0.2 s. The text is white at 50 or below and black above.
                TweenSlider.Begin(this.blood, 0.2f, data.curCommonBossBlood / 100f);
                this.sliderTxt.text = (data.curCommonBossBlood <= 50 ? "[ffffff]" : "[000000]") + data.curCommonBossBlood + "%";
                this.backGround.mainTexture = TextureMgr.singleton.LoadTexture(data.commonBackground, TextureType.MONSTER_BG) as Texture;
                this.bossIcon.mainTexture = TextureMgr.singleton.LoadTexture(data.commonPicture, TextureType.MONSTER_BOSS) as Texture;
            }
            if (refreshType == 3)
                SetPool(data.curElitePool, data.curCommonPool);
            else
                SetPool(curPool, data.curCommonPool);
            //攻击按钮更新
            if (data.dailyFree > 0 || data.commonFree > 0) {
                this.btnbg.gameObject.SetActive(false);
                this.attackBtnText.text = KBN.Datas.getArString("Labyrinth.Attack_Text2");
                this.NotEnoghLabel.gameObject.SetActive(false);
                this.btnTi.SetActive(false);
                this.attackBtnText.transform.localPosition = new Vector3(0,0,0);
            } else if (data.GetCurCost(bossType) <= KBN.MyItems.singleton.GetItemCount(4201)) {
                this.btnbg.gameObject.SetActive(false);
                this.attackBtnText.text = KBN.Datas.getArString("Labyrinth.Attack_Text1");
                this.attackCostText.text = data.commonCost.ToString();
                this.NotEnoghLabel.gameObject.SetActive(false);
                this.btnTi.SetActive(true);
                this.attackBtnText.transform.localPosition = new Vector3(0, 8, 0);
            } else {
                this.btnbg.gameObject.SetActive(true);
                this.attackBtnText.text = KBN.Datas.getArString("Labyrinth.Attack_Text1");
                this.attackCostText.text = data.commonCost.ToString();
                this.NotEnoghLabel.gameObject.SetActive(true);
                this.btnTi.SetActive(true);
                this.attackBtnText.transform.localPosition = new Vector3(0, 8, 0);
            }
            //神女
            this.nsBg.SetActive(data.commonFree > 0);
            this.nsBg2.SetActive(data.commonFree > 0);
            this.SetGodnessActive(data.commonFree > 0);
            // Notice 2 shows only on refreshType 2 while free attacks remain; ShowNotice(0) does
            // nothing.
            this.ShowNotice(data.commonFree != 0 && refreshType == 2 ? 2 : 0);
            // The weak-point notice needs sort 2, full health and refreshType 2. It runs after the
            // goddess notice, so if both appear the panels are already stacked.
            if (data.curCommonSort == 2 && refreshType == 2 && data.curCommonBossBlood == 100) {
                this.ShowNotice(1);
            }
        }
        else if (bossType == 2) {
            this.bossName.text = KBN.Datas.getArString(data.eliteName);
            if (this.isDeadFinsh)
            {
                TweenSlider.Begin(this.blood, 0.2f, data.curEliteBossBlood / 100f);
                this.sliderTxt.text = (data.curEliteBossBlood <= 50 ? "[ffffff]" : "[000000]") + data.curEliteBossBlood + "%";
                this.backGround.mainTexture = TextureMgr.singleton.LoadTexture(data.eliteBackground, TextureType.MONSTER_BG) as Texture;
                this.bossIcon.mainTexture = TextureMgr.singleton.LoadTexture(data.elitePicture, TextureType.MONSTER_BOSS) as Texture;
            }
            // For the elite boss, refreshType 3 starts and ends the counter at the same value, so
            // the label snaps without counting.
            if (refreshType == 3)
                SetPool(data.curElitePool, data.curElitePool);
            else
                SetPool(curPool, data.curElitePool);
            //攻击按钮更新 
            if (data.eliteFree > 0) {
                this.btnbg.gameObject.SetActive(false);
                this.attackBtnText.text = KBN.Datas.getArString("Labyrinth.Attack_Text2");
                this.NotEnoghLabel.gameObject.SetActive(false);
                this.btnTi.SetActive(false);
                this.attackBtnText.transform.localPosition = new Vector3(0, 0, 0);
            } else if (data.GetCurCost(bossType) <= KBN.MyItems.singleton.GetItemCount(4201)) {
                this.btnbg.gameObject.SetActive(false);
                this.attackBtnText.text = KBN.Datas.getArString("Labyrinth.Attack_Text1");
                this.attackCostText.text = data.eliteCost.ToString();
                this.NotEnoghLabel.gameObject.SetActive(false);
                this.btnTi.SetActive(true);
                this.attackBtnText.transform.localPosition = new Vector3(0, 8, 0);
            } else {
                this.btnbg.gameObject.SetActive(true);
                this.attackBtnText.text = KBN.Datas.getArString("Labyrinth.Attack_Text1");
                this.attackCostText.text = data.eliteCost.ToString();
                this.NotEnoghLabel.gameObject.SetActive(true);
                this.btnTi.SetActive(true);
                this.attackBtnText.transform.localPosition = new Vector3(0, 8, 0);
            }
            //神女
            this.nsBg.SetActive(data.eliteFree > 0);
            this.nsBg2.SetActive(data.eliteFree > 0);
            this.SetGodnessActive(data.eliteFree > 0);
            this.ShowNotice(data.eliteFree != 0 && refreshType == 2 ? 2 : 0);
            if (data.curEliteSort == 2 && refreshType == 2 && data.curEliteBossBlood == 100) {

                this.ShowNotice(1);
            }
        }
        // A crit plays particles[crit - 1] along with the boss position and scale punch; crit 1
        // uses particles[0].
        if (data.crit > 0) {
            this.Tweenparticle(data.crit);
            this.boosTP.ResetToBeginning();
            this.boosTP.PlayForward();
            this.boosTS.ResetToBeginning();
            this.boosTS.PlayForward();

            // Each higher crit replaces the previous popup. The sprite name is the crit number, so
            // crit 3 shows sprite "3", placed 60 units above baojiParent's origin.
            if (data.crit > 1) {  //二倍動畫播放
                if (this.baojiObj != null) Destroy(this.baojiObj.gameObject);
                GameObject go = Instantiate(this.baojiPre) as GameObject;
                    go.transform.parent = this.baojiParent.transform;
                    go.transform.localPosition = new Vector3(0, 60, 0);
                    go.transform.localScale = Vector3.one;
                    go.SetActive(true);
                    ((go.transform.FindChild("baoji")).GetComponent(typeof(UISprite)) as UISprite).spriteName = data.crit.ToString();
                    this.baojiObj = go;
            }
        }
        // The tip opens 1.3 s later and reads p_data at that moment, so a Refresh in between
        // changes which data it uses.
        if (data.dropGems != 0)
            Invoke("OpenTipNew", 1.3f);
    }


    /// <summary>
    /// The new target is compared with the label text as strings and stored only when they differ;
    /// curPool is kept, so counting continues from the shown value.
    /// </summary>
    public virtual void RefreshPool(int bossType, MonsterEventData data) {
        if (bossType == 1) {
            if (data.curCommonPool.ToString() != this.pool.text)
                SetPool(curPool,data.curCommonPool);
        }
        else if (bossType == 2) {
            if (data.curElitePool.ToString() != this.pool.text)
                SetPool(curPool, data.curElitePool);
        }
    }
    /// <summary>
    /// Only stores the values; NewPoolTween turns them into animation on its next tick.
    /// </summary>
    private void SetPool(int cur, int tar)
    {
        this.curPool = cur;
        this.curTarget = tar;
    }

    /// <summary>
    /// From 0 toward 250: the gap is over 100, so it tweens to 150 at once, then steps by 5 each
    /// 0.2 s, so the last 100 takes 20 ticks, or 4 s. A gap under 5 goes straight to the target,
    /// and a shown value at or above the target snaps down without animation.
    /// </summary>
    private void NewPoolTween() {
        if (curPool + 100 < curTarget)
        {
            pool.text = curPool.ToString();
            TweenText.Begin(pool, 0.2f, (curTarget - 100));
            this.poolTS.ResetToBeginning();
            this.poolTS.PlayForward();
            this.curPool = curTarget - 100;
        }
        else if (this.curPool >= this.curTarget)
        {
            this.pool.text = curTarget.ToString();
            this.curPool = curTarget;
        }
        else if (this.curPool + 5 > this.curTarget)
        {
            pool.text = curPool.ToString();
            TweenText.Begin(pool, 0.2f, curTarget);
            this.poolTS.ResetToBeginning();
            this.poolTS.PlayForward();
            this.curPool = curTarget;
        }
        else {
            pool.text = curPool.ToString();
            TweenText.Begin(pool, 0.2f, (curPool + 5));
            this.poolTS.ResetToBeginning();
            this.poolTS.PlayForward();
            this.curPool += 5;
        }
    }
    //刷新獎金池剩餘公式翻倍  沒有用到
    private void RefreshPoolCoutt(int count) {
        pool.text = "0";
        TweenText.Begin(pool, 4, count);
        this.poolTS.style = UITweener.Style.Loop;
        this.poolTS.ResetToBeginning();
        this.poolTS.PlayForward();
        this.Invoke("StopRefreshPool", 4.0f);
    }
    public virtual void StopRefreshPool() {
        this.poolTS.ResetToBeginning();
        this.poolTS.style= UITweener.Style.Once;
    }
    /// <summary>
    /// 0表示什麼都不做，1表示弱點公告顯示，2倍表示神女出現公告，3逃跑了
    /// </summary>
    /// <param name="type"></param>
    private void ShowNotice(int type) {
        if (type == 0)
            return;
        else if (type == 1)
            this.ShowNoticeBoss();
        else if (type == 2)
            this.ShowNoticeGoddess();
        else if (type == 3)
            this.ShowNoticeBossRun();
    }
    /// <summary>
    /// 顯示BOSS弱點相關提示
    /// </summary>
    private void ShowNoticeBoss() {
        // Both notice panels share one spot. If the other is visible they stack at -541 and -687;
        // otherwise both sit at -650. The check runs before this panel is activated.
        if (this.godnoticePanel.gameObject.active) {
            this.noticePanel.transform.localPosition = new Vector3(0,-541,0);
            this.godnoticePanel.transform.localPosition = new Vector3(0, -687 ,0);
        }
        else {
            this.noticePanel.transform.localPosition = new Vector3(0, -650, 0);
            this.godnoticePanel.transform.localPosition = new Vector3(0, -650, 0);
        }
        this.noticePanel.gameObject.SetActive(true);
        this.noticeLabel.text = KBN.Datas.getArString("Labyrinth.Information_Text3");
        this.noticeTA.ResetToBeginning();
        // The weak-point fade waits 2 s before it starts, while the goddess and escape notices
        // start fading at once.
        this.noticeTA.delay = 2;
        this.noticeTA.PlayForward();
    }
    /// <summary>
    /// 顯示神女出現相關提示
    /// </summary>
    private void ShowNoticeGoddess() {
        // Mirrors the weak-point layout, but checks the general notice panel because this notice
        // uses the goddess panel.
        if (this.noticePanel.gameObject.active) {
            this.noticePanel.transform.localPosition = new Vector3(0, -541, 0);
            this.godnoticePanel.transform.localPosition = new Vector3(0, -687, 0);
        }
        else {
            this.noticePanel.transform.localPosition = new Vector3(0, -650, 0);
            this.godnoticePanel.transform.localPosition = new Vector3(0, -650, 0);
        }
        this.godnoticePanel.gameObject.SetActive(true);
        this.godnoticeLabel.text = KBN.Datas.getArString("Labyrinth.Information_Text4");
        this.godnoticeTA.ResetToBeginning();
        this.godnoticeTA.delay= 0;
        this.godnoticeTA.PlayForward();
    }
    /// <summary>
    /// 顯示鎮物逃脫相關提示
    /// </summary>
    private void ShowNoticeBossRun()
    {
        // Shares noticePanel with the weak-point notice and only changes its text and delay, so it
        // replaces any weak-point message on screen.
        if (this.godnoticePanel.gameObject.active)
        {
            this.noticePanel.transform.localPosition = new Vector3(0, -541, 0);
            this.godnoticePanel.transform.localPosition = new Vector3(0, -687, 0);
        }
        else
        {
            this.noticePanel.transform.localPosition = new Vector3(0, -650, 0);
            this.godnoticePanel.transform.localPosition = new Vector3(0, -650, 0);
        }
        this.noticePanel.gameObject.SetActive(true);
        this.noticeLabel.text = KBN.Datas.getArString("Labyrinth.Information_Text5");
        this.noticeTA.ResetToBeginning();
        this.noticeTA.delay = 0;
        this.noticeTA.PlayForward();
    }
    /// <summary>
    /// 關閉顯示提示面板
    /// </summary>
    public virtual void ShowNoticeEnd() {
        // Once inactive, the panel is no longer counted by the stacking checks in the other notice
        // methods.
        this.noticePanel.gameObject.SetActive(false);
    }
    /// <summary>
    /// 關閉顯示神女提示面板
    /// </summary>
    public virtual void ShowGodNoticeEnd() {
        this.godnoticePanel.gameObject.SetActive(false);
    }

    private void ShowTA(UITexture obj) {
        obj.alpha = 0;
        TweenAlpha.Begin(obj.gameObject, 0.1f, 1);
    }
    /// <summary>
    /// obj fades to zero alpha over 2 s. An escape also hides the boss icon at once and shows the
    /// escape panel, while a death drops the slider to 0 and its text to 0%.
    /// </summary>
    public virtual void DeadTAShow(GameObject obj,bool isRun)
    {
        this.mask_TA.ResetToBeginning();
        this.mask_TA.PlayForward();
        if (isRun)
        {
            this.bossRunObj.gameObject.SetActive(true);
            this.bossIcon.alpha = 0;
        }
        else
        {
            TweenSlider.Begin(blood, 0.2f, 0);
            this.sliderTxt.text = "[ffffff]" + 0 + "%";
        }
        // The finish callback restores the screen when the fade ends; until then isDeadFinsh
        // blocks Refresh from touching the slider and textures.
        this.deadTA = TweenAlpha.Begin(obj, 2, 0);
        deadTA.AddOnFinished(this.DeadTAShowFinsh);
        this.isDeadFinsh = false;  //動畫space內
    }
    /// <summary>
    /// Undoes the fade on both the icon and the escape panel, then shows a full 100% bar and
    /// reloads the textures from the last stored data for the next boss. A stored type other than 1
    /// or 2 only restores visibility.
    /// </summary>
    public virtual void DeadTAShowFinsh()
    {
        this.isDeadFinsh = true;    //動畫space外
        this.bossIcon.alpha = 1;
        this.bossRunObj.alpha = 1;
        this.bossRunObj.gameObject.SetActive(false);
        this.bossIcon.gameObject.SetActive(true);
        if (this.p_bossType == 1)
        {
            this.blood.value = 1;
            this.sliderTxt.text = "[000000]" + 100 + "%";
            this.backGround.mainTexture = TextureMgr.singleton.LoadTexture(this.p_data.commonBackground, TextureType.MONSTER_BG) as Texture;
            this.bossIcon.mainTexture = TextureMgr.singleton.LoadTexture(this.p_data.commonPicture, TextureType.MONSTER_BOSS) as Texture;
        }
        else if (this.p_bossType == 2)
        {
            this.blood.value = 1;
            this.sliderTxt.text = "[000000]" + 100 + "%";
            this.backGround.mainTexture = TextureMgr.singleton.LoadTexture(this.p_data.eliteBackground, TextureType.MONSTER_BG) as Texture;
            this.bossIcon.mainTexture = TextureMgr.singleton.LoadTexture(this.p_data.elitePicture, TextureType.MONSTER_BOSS) as Texture;
        }
        
    }

    /// <summary>
    /// A pending hide is cancelled and run at once, so a new crit starts with every particle off;
    /// the chosen one then stays on for 1 s.
    /// </summary>
    private void Tweenparticle(int crit) {
        if (IsInvoking("InvokeStopTween")) {
            CancelInvoke("InvokeStopTween");
            this.InvokeStopTween();
        }
        if (particles[crit-1] != null) {
            particles[crit-1].SetActive(true);
            Invoke("InvokeStopTween", 1f);
        }
    }

    private void InvokeStopTween() {
        // Hides every particle that is currently active.
        for (int i = 0; i < this.particles.Length; i++) {
            if (this.particles[i].gameObject.active)
                this.particles[i].SetActive(false);
        }
    }

    /// <summary>
    /// Hands the gem count to the current MonsterMenu's tip, then zeroes it so a later Refresh with
    /// the same data object does not open the tip again.
    /// </summary>
    private void OpenTipNew() {
        MonsterMenu curmm = (MenuMgr.getInstance().GetCurMenu() as MonsterMenu);
        curmm.OpenTip(p_data.dropGems);
        this.p_data.dropGems = 0;
    }

    private void OpenTip()
    {
        Payment.instance().AddShadowGems(p_data.dropGems);
        this.getRewardTitle.text = KBN.Datas.getArString("Labyrinth.GetRewardTip");
        this.getRewardDes.text = KBN.Datas.getArString("Labyrinth.Tips_Text2");
        this.priceCount.text= p_data.dropGems.ToString();

        GetRewardTip.gameObject.SetActive(true);
        getRewardPartic.gameObject.SetActive(true);

        this.p_data.dropGems = 0;
    }
    public virtual void CloseTip()
    {
        this.GetRewardTip.gameObject.SetActive(false);
        this.getRewardPartic.gameObject.SetActive(false);
    }
    /// <summary>
    /// Updates only the count text; the attack button state is recalculated only by Refresh.
    /// </summary>
    public virtual void RefreshItem()
    {
        this.myItemsCount.text = KBN.MyItems.singleton.GetItemCount(4201).ToString();
    }
    /// <summary>
    /// 鎮物眨眼效果
    /// </summary>
    private void Zhayan() {
        this.eyesObj.SetActive(true);
        this.Invoke("biyan",0.5f);
    }
    private void biyan()
    {
        this.eyesObj.SetActive(false);
    }
}
