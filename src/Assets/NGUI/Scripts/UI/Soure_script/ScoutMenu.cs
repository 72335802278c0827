/*
 * Shows a scout popup for one map tile. OnPush reads x, y and an ava flag from a Hashtable, picks
 * the normal or the Ava strategy, and fills the texts, button layout, march time and gem cost from
 * that strategy. Both buttons call the chosen strategy's StartScout with the stored coordinates,
 * passing true for the gem button and false for the timed one. The strategy's callback ends in
 * scoutOkCallback, which closes the menu. handleNotification reaches the same callback when an Ava
 * scout march is reported.
 */
using UnityEngine;
using System.Collections;
using KBN;

[System.Serializable]
public class ScoutMenu : PopMenu
{
    [SerializeField]
    private Label contentBg;
    [SerializeField]
    private Label scoutIcon;
    [SerializeField]
    private Label contentTitleLabel;
    [SerializeField]
    private Label contentLabel;

    [SerializeField]
    private Button scoutNowBtn;
    [SerializeField]
    private Label scoutNowLabel;


    [SerializeField]
    private Button scoutBtn;
    [SerializeField]
    private Label scoutLabel;
    [SerializeField]
    private Label scoutInstantlyDesc;
    [SerializeField]
    private ScoutMenuStrategy_Normal strategyNormal;
    [SerializeField]
    private ScoutMenuStrategy_Ava strategyAva;

    /// <summary>
    /// Target tile coordinates are set in OnPush and read later by both button handlers, so they
    /// hold whatever the last push set.
    /// </summary>
    private int m_targetX;
    private int m_targetY;

    
    // 派出策略
    private ScoutMenuStrategy_Base m_strategy;
    
    public override void OnPush(object param)
    {
        this.checkIphoneXAdapter();
        Hashtable ht = param as Hashtable;
        this.contentBg.setBackground("square_black2", TextureType.DECORATION);

        //X Y
        this.m_targetX = _Global.INT32(ht["x"]);
        this.m_targetY = _Global.INT32(ht["y"]);

        // 设置派出策略
        this.m_strategy = this.strategyNormal;
        // Any nonzero ava value switches to the Ava strategy; otherwise the normal strategy
        // assigned just above stays.
        if (_Global.INT32(ht["ava"]) != 0) this.m_strategy = this.strategyAva;
        
        this.scoutIcon.useTile = true;
        this.scoutIcon.tile = TextureMgr.instance().ResearchSpt().GetTile("timg_6");

        this.title.txt = string.Format("{0}({1},{2})", Datas.getArString("Common.Scout"), this.m_targetX.ToString(), this.m_targetY.ToString());
        this.contentTitleLabel.txt = Datas.getArString("Scout.descriptionTitle");
        this.contentLabel.txt = Datas.getArString(this.m_strategy.DescKey);

        // The scout button and its time label take their positions from the strategy, so each
        // strategy can place them differently.
        this.scoutBtn.rect = this.m_strategy.ScoutButtonPos;        
        this.scoutLabel.rect = this.m_strategy.ScoutLabelPos;
        
        scoutNowBtn.txt = Datas.getArString("Scout.ScoutInstantly");
        scoutBtn.txt = Datas.getArString("Common.Scout");
        this.scoutInstantlyDesc.txt = Datas.getArString("Scout.ScoutInstantlyDesc");

        this.scoutNowBtn.OnClick = new System.Action<object>(p =>
        {
            object seed = GameMain.instance().getSeed();
            
            // This amount goes to CheckGems, and the instant scout starts only when that check
            // returns true.
            int value = 2;

            if (Payment.instance().CheckGems(value))
            {
                this.m_strategy.StartScout(this.m_targetX, this.m_targetY, true, (bool instant) => this.scoutOkCallback(instant));
            }
        });

        this.scoutBtn.OnClick = new System.Action<object>(p =>
        {
            this.m_strategy.StartScout(this.m_targetX, this.m_targetY, false, (bool instant) => this.scoutOkCallback(instant));
        });
        
        // Time and gem cost are computed here once per push from the target coordinates.
        var time = this.m_strategy.CalcScoutTime(this.m_targetX, this.m_targetY);
        this.scoutLabel.txt = _Global.timeFormatStr(time);
        this.scoutNowLabel.txt = this.m_strategy.CalcInstantScoutGems(this.m_targetX, this.m_targetY).ToString();
        // The gem button, its cost label and its description are shown or hidden together, as the
        // strategy decides.
        this.SetInstantScoutVisibility(this.m_strategy.CanScoutInstantly());        
    }
    
    private void SetInstantScoutVisibility(bool visible)
    {
        this.scoutNowLabel.SetVisible(visible);
        this.scoutNowBtn.SetVisible(visible);
        this.scoutInstantlyDesc.SetVisible(visible);
    }
    
    public override void DrawTitle()
    {
        this.title.Draw();
    }

    public override void DrawItem()
    {
        this.contentBg.Draw();
        this.scoutIcon.Draw();
        this.contentTitleLabel.Draw();
        this.contentLabel.Draw();
        this.scoutNowBtn.Draw();
        this.scoutNowLabel.Draw();
        this.scoutBtn.Draw();
        this.scoutLabel.Draw();
        this.scoutInstantlyDesc.Draw();
    }


    public override void handleNotification(string type, object body)
    {
        switch (type)
        {
            case "AvaMarchOK":
                var avaMarch = body as AvaBaseMarch;
                // Only marches of the Scout type close the menu, and they pass false, so no
                // instant-scout toast appears on this path.
                if (avaMarch != null && avaMarch.Type == March.MarchType.Scout) this.scoutOkCallback(false);
                break;
        }
    }

    /// <summary>
    /// Plays the march sound and pops this menu by name; the instant-scout toast is shown only when
    /// instant is true.
    /// </summary>
    private void scoutOkCallback(bool instant)
    {
        SoundMgr.instance().PlayEffect("start_march", "Audio/");
        MenuMgr.getInstance().PopMenu("ScoutMenu");
        if (instant) MenuMgr.getInstance().PushMessage(Datas.getArString("ToastMsg.Instant_Scout"));
    }
}
