/*
 * Three states of a castle defense panel's state machine. Each state reports its type, draws
 * chosen widgets held by the shared `owner`, and moves to another state through `owner.GoToState`.
 * The states move in a loop. A started deployment takes HidingNoDefense to HidingDeploying. An
 * emptied selective-defense queue takes HidingDeploying to HidingDefense. A successful hide-troops
 * call sends HidingDeploying or HidingNoDefense to Unhiding, and sends Unhiding back to
 * HidingNoDefense. Only the deploying state reads the queue. It uses the first queue item to time
 * and price the deployment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// State shown while troops from the selective-defense queue are being deployed. It lists the first
/// item's troops in a scroll view and shows each troop with a shared progress cover.
/// </summary>
[Serializable]
public class CastleDefenseContentStateHidingDeploying : CastleDefenseContentStateBase
{
    public override CastleDefenseContent.StateType GetStateType()
    {
        return CastleDefenseContent.StateType.HidingDeploying;
    }

    public override void OnHideTroopsSuccess(HashObject result)
    {
        base.OnHideTroopsSuccess(result);
        owner.GoToState(CastleDefenseContent.StateType.Unhiding);
    }

    public override void Draw()
    {
        base.Draw();

        owner.DefenseAmount.Draw();
        owner.TheTrainItem.Draw();
        owner.TheScrollView.Draw();
        // The clip rect is copied into the list cells once per visit, on the first Draw after the
        // scroll view has drawn. OnEnter clears the flag.
        if (haveGotScrollViewScreenRect == false) {
            UpdateScrollViewScreenRectForItems();
            haveGotScrollViewScreenRect = true;
        }
        owner.RechooseTroopsButton.Draw();
        owner.DismissTroopsButton.Draw();
    }

    public override void OnSelectiveDefenseCountChanged()
    {
        // The base recount runs only once per visit. Later count changes are ignored until OnEnter
        // clears the flag.
        if (haveUpdatedAmount)
            return;
        base.OnSelectiveDefenseCountChanged();
        haveUpdatedAmount = true;
    }

    protected override int CalculateSelectiveDefenseAmount()
    {
        // Sums units across every queued item, not only the first. For example, items of 30 and 20
        // units give 50, and an empty queue gives 0.
        List<SelectiveDefenseQueueItem> queue = SelectiveDefenseQueueMgr.instance().Queue();
        int amount = 0;
        foreach (SelectiveDefenseQueueItem item in queue) {
            amount += item.TotalUnit;
        }
        return amount;
    }

    public override void OnEnter()
    {
        // Clearing trainInfo makes the next Update rebuild it from whatever item is at the head of
        // the queue.
        this.haveUpdatedAmount = false;
        this.trainInfo = null;
        base.OnEnter();
        InitProgressCoverParams();
        InitDisplay();
        // PopulateScrollView reads Queue()[0], so entering this state assumes at least one item is
        // queued.
        PopulateScrollView();
        this.haveGotScrollViewScreenRect = false;
    }

    public override void OnExit()
    {
        owner.TheScrollView.clearUIObject();
        base.OnExit();
    }

    public override void Update()
    {
        base.Update();
        owner.TheScrollView.Update();
        owner.TheTrainItem.Update();

        // Only the head item drives the timer. Once the queue is empty the panel leaves for
        // HidingDefense.
        List<SelectiveDefenseQueueItem> queue = SelectiveDefenseQueueMgr.instance().Queue();
        if (queue.Count > 0)  {
            SelectiveDefenseQueueItem firstItem = queue[0];
            // The full TrainInfo is built once per visit. Later frames copy only timeRemaining.
            if (trainInfo == null) {
                trainInfo = new Barracks.TrainInfo();
                trainInfo.timeRemaining = firstItem.timeRemaining;
                trainInfo.needed = firstItem.needed;
                trainInfo.startTime = firstItem.startTime;
                trainInfo.endTime = firstItem.endTime;
                trainInfo.classType = QueueType.ECloseCityDefensePlayer;
                trainInfo.id = firstItem.id;
                // The progress bar runs from 0 to the item's needed value.
                owner.TheTrainItem.progress.Init(trainInfo, 0f, trainInfo.needed);
                owner.TheTrainItem.SetTrainInfo(trainInfo);
            } else
                trainInfo.timeRemaining = firstItem.timeRemaining;
            UpdateProgress();
        } else {
            owner.GoToState(CastleDefenseContent.StateType.HidingDefense);
        }
        
    }

    private void InitProgressCoverParams()
    {
        // One material and one texture are created here and shared by every cell built in
        // PopulateScrollView.
        coverMaterial = new Material(Shader.Find("Script/RingPercentPainter"));
        coverTexture = TextureMgr.instance().LoadTexture("item_progress_cover", TextureType.ICON_ELSE);
        coverMaterial.SetColor("_MainColor", new Color(1f, 1f, 1f, 0.5f));
        coverMaterial.SetTexture("_MainTex", coverTexture);
    }

    private void InitDisplay()
    {
        // The train item is stacked under the split line. For example, yMax 100, spacing 10 and
        // height 80 give y 190. The scroll view then fills the space down to the top of the bottom
        // view.
        owner.TheTrainItem.rect.y = owner.SplitLine.rect.yMax + owner.SpaceBetweenSplitLineAndBelow + owner.ItemToDefendHeight;
        owner.TheScrollView.rect.y = owner.TheTrainItem.rect.y + owner.YOffsetForScrollView;
        owner.TheScrollView.rect.height = owner.BottomView.rect.y - owner.TheScrollView.rect.y;
        owner.TheScrollView.MakeNeedScreenRectOnce();
    }

    private void PopulateScrollView()
    {
        owner.TheScrollView.clearUIObject();
        SelectiveDefenseQueueItem firstItem = SelectiveDefenseQueueMgr.instance().Queue()[0];
        var displayData = new List<TroopListItem.DisplayData>();
        foreach (KeyValuePair<int, int> item in firstItem.GetUnitsData()) {
            var d = new TroopListItem.DisplayData(item.Key, item.Value);
            displayData.Add(d);
        }
        // Troops are ordered by ascending troop id before being paired.
        displayData.Sort((l, r) => (l.troopId >= r.troopId) ? 1 : -1);
        // Two troops go in each row. Five troops give three rows, and the last row has a null
        // right entry. Its cover fields are still set.
        for (int i = 0; i < displayData.Count; i += 2) {
            TroopListItem.DisplayData left = displayData[i];
            TroopListItem.DisplayData right = (i + 1 >= displayData.Count) ? null : displayData[i + 1];
            var item = (TroopListItemPair)GameObject.Instantiate(owner.ItemPairTemplate);
            item.Init();
            item.SetData(left, right);
            item.Left.CoverIsVisible = true;
            item.Left.CoverTexture  = coverTexture;
            item.Left.CoverMaterial = coverMaterial;
            item.Right.CoverIsVisible = true;
            item.Right.CoverTexture  = coverTexture;
            item.Right.CoverMaterial = coverMaterial;
            owner.TheScrollView.addUIObject(item);
        }
        // The knight position button goes after all troop rows, then the list is laid out and
        // scrolled to the top.
        owner.TheScrollView.addUIObject(owner.KnightPositionButton);
        owner.TheScrollView.AutoLayout();
        owner.TheScrollView.MoveToTop();
    }

    /// <summary>
    /// Rechoosing, dismissing and flipping the switch during deployment all lead to the
    /// instant-finish offer.
    /// </summary>
    public override void OnRechooseTroops()
    {
        AskPlayerToBuyInstantFinish();
    }

    public override void OnDismissTroops()
    {
        AskPlayerToBuyInstantFinish();
    }

    public override void OnHideTroopsSwitch()
    {
        // The switch is flipped visually before the offer is shown, whatever the player decides.
        owner.HideTroopsSwitch.SetOn(!owner.HideTroopsSwitch.on);
        AskPlayerToBuyInstantFinish();
    }

    private void AskPlayerToBuyInstantFinish()
    {
        int templateId = 3034;
        List<SelectiveDefenseQueueItem> queue = SelectiveDefenseQueueMgr.instance().Queue();
        if (queue.Count <= 0)
            return;

        SelectiveDefenseQueueItem firstItem = queue[0];
        // The cost is priced from the head item's remaining time at the moment the popup opens.
        // The callback captures that same time, the item's id and the current city id.
        long rtime = firstItem.timeRemaining;
        int gemCost = SpeedUp.instance().getTotalGemCost((int)rtime);
        string remainTime = KBN.Datas.getArString("SelectiveDefense.Popup");
        Utility.instance().InstantFinishEvent(rtime, gemCost, remainTime, 
            templateId,
            delegate(int directBuyFlag, int curPrice, KBN.Payment.PaymentElement _paymentDat) {
                string itemIDs = SpeedUp.instance().getItemListString((int)rtime);
                SpeedUp.instance().useInstantSpeedUp(SpeedUp.PLAYER_ACTION_SELECTIVE_DEFENSE,
                                                     gemCost, itemIDs, firstItem.id, owner.CurrentCityId);                    
            });
    }

    private void UpdateScrollViewScreenRectForItems()
    {
        // Only troop pair rows take the clip rect. The knight button is skipped by the type check.
        owner.TheScrollView.forEachNewComponentObj(uiObj => {
            TroopListItemPair pairItem = uiObj as TroopListItemPair;
            if (pairItem == null)
                return;
            pairItem.Left.ClipScreenRect = owner.TheScrollView.ScreenRect;
            pairItem.Right.ClipScreenRect = owner.TheScrollView.ScreenRect;
        });
    }

    private void UpdateProgress()
    {
        // Elapsed fraction of the head item. For example, start 1000, end 1600 and remaining 150
        // give 1 − 150/600 = 0.75. Every cell gets the same value.
        float defenseTotalRemine = trainInfo.timeRemaining;
        float defenseTotal = trainInfo.endTime - trainInfo.startTime;
        float progress = 1 - (defenseTotalRemine / defenseTotal);
        owner.TheScrollView.forEachNewComponentObj((uiObj) => {
            TroopListItemPair pairItem = uiObj as TroopListItemPair;
            if (pairItem == null)
                return;
            pairItem.Left.Progress = progress;
            pairItem.Right.Progress = progress;
        });
    }
    /// <summary>
    /// Null until the first Update after OnEnter finds a queued item.
    /// </summary>
    private Barracks.TrainInfo trainInfo = null;

    private Material coverMaterial;
    private Texture2D coverTexture;
    bool haveGotScrollViewScreenRect = false;
    bool haveUpdatedAmount = false;
};

/// <summary>
/// State with no troops hidden. It shows the first tip in blue and offers to choose troops.
/// </summary>
[Serializable]
public class CastleDefenseContentStateHidingNoDefense : CastleDefenseContentStateBase
{
    public override void OnEnter()
    {
        base.OnEnter();
        owner.HideTroopsDetailTip.SetNormalTxtColor(FontColor.Blue);
        owner.HideTroopsDetailTip.txt = KBN.Datas.getArString("SelectiveDefense.Tips_1");
    }

    public override void OnHideTroopsSuccess(HashObject result)
    {
        base.OnHideTroopsSuccess(result);
        owner.GoToState(CastleDefenseContent.StateType.Unhiding);
    }

    public override CastleDefenseContent.StateType GetStateType()
    {
        return CastleDefenseContent.StateType.HidingNoDefense;
    }

    public override void Draw()
    {
        base.Draw();
        owner.HideTroopsDetailTip.Draw();
        owner.DefenseAmount.Draw();
        owner.ChooseTroopsButton.Draw();
    }

    public override void OnChooseTroops()
    {
        // This check keeps a second copy of the troop chooser from opening. The chooser receives
        // the owner's defense capacity as "count".
        if (MenuMgr.getInstance().hasMenuByName("ChooseDefenseTroopsPopMenu"))
            return;

        Hashtable tb = new Boo.Lang.Hash();
        tb["count"] = owner.DefenseCapacity;
        MenuMgr.getInstance().PushMenu("ChooseDefenseTroopsPopMenu", tb, "trans_zoomComp");
    }

    /// <summary>
    /// A started deployment hands control to the deploying state.
    /// </summary>
    public override void OnDeployStarted()
    {
        owner.GoToState(CastleDefenseContent.StateType.HidingDeploying);
    }

    public override void OnDismissSuccess()
    {
    }
}

/// <summary>
/// State entered after a successful hide. It forces the switch off, shows the second tip in black,
/// and returns to HidingNoDefense on the next successful hide call.
/// </summary>
[Serializable]
public class CastleDefenseContentStateUnhiding : CastleDefenseContentStateBase
{
    public override void OnEnter()
    {
        base.OnEnter();
        owner.HideTroopsSwitch.SetOn(false);
        owner.HideTroopsDetailTip.SetNormalTxtColor(FontColor.BLACK);
        owner.HideTroopsDetailTip.txt = KBN.Datas.getArString("SelectiveDefense.Tips_2");
    }

    public override void OnHideTroopsSuccess(HashObject result)
    {
        base.OnHideTroopsSuccess(result);
        owner.GoToState(CastleDefenseContent.StateType.HidingNoDefense);
    }

    public override CastleDefenseContent.StateType GetStateType()
    {
        return CastleDefenseContent.StateType.Unhiding;
    }

    public override void Draw()
    {
        base.Draw();
        owner.HideTroopsDetailTip.Draw();
    }
};
