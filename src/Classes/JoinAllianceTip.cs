/*
 * Decides whether to show the join-alliance popup, and sends the create and join alliance actions
 * to the alliance menu. The first getInstance call creates one shared instance and registers a
 * restart callback with GameMain that drops it. setJoinAllianceTipEnable arms a one-shot flag, and
 * popupJoinAllianceTip consumes it. handleOperation routes "createAlli" or "joinAlli" to a private
 * opener. That opener looks up a building level through the seed's cities and passes it to the
 * menu, or pushes an error when none is found.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class JoinAllianceTip
{

    [System.NonSerialized]
    private static JoinAllianceTip instance;

    private bool isPopupTip;

    public JoinAllianceTip()
    {
        this.isPopupTip = false;
    }

    public static JoinAllianceTip getInstance()
    {
        if (RuntimeServices.EqualityOperator(JoinAllianceTip.instance, null))
        {
            JoinAllianceTip.instance = new JoinAllianceTip();
            // The restart callback clears the cached instance, so the next getInstance call builds
            // a fresh one with the flag back at false.
            GameMain.instance().resgisterRestartFunc((System.MulticastDelegate) ((System.Func<System.Object>) delegate()
            {
                JoinAllianceTip.instance = (JoinAllianceTip) null;
                return null;
            }));
        }
        return JoinAllianceTip.instance;
    }

    public virtual void  setJoinAllianceTipEnable(bool _isPop)
    {
        this.isPopupTip = _isPop;
    }

    public virtual void  popupJoinAllianceTip()
    {
        JoinAllianceTip self_ = this;
        if (this.isPopupTip && !self_.hasJoinAlliance())
        {
            MenuMgr.getInstance().PushMenu("JoinAlliancePopupMenu", null, "trans_zoomComp", true);
        }
        // Cleared even when no menu was pushed, so each enable gives at most one popup attempt.
        this.isPopupTip = false;
    }

    public virtual void  handleOperation(string OpName)
    {
        JoinAllianceTip self_ = this;
        string operation_ = OpName;
        // Any operation name other than these two is ignored.
        if (operation_ == "createAlli")
        {
            self_.openCreateAllianceMenu();
        }
        else
        {
            if (operation_ == "joinAlli")
            {
                self_.openJoinAllianceMenu();
            }
        }
    }

    private void  openCreateAllianceMenu()
    {
        JoinAllianceTip self_ = this;
        int buildingLevel_ = self_.hasAllianceBuilding();
        // A zero level means no city has the building, so the player gets an error instead of the
        // menu. A nonzero level travels to the menu under "el".
        if (buildingLevel_ != 0)
        {
            object datas_ = new Hash
            {
                ["el"] = buildingLevel_,
                ["submenu"] = "createAlli"
            };
            
            MenuMgr.getInstance().PushMenu("AllianceMenu", datas_);
        }
        else
        {
            ErrorDialog errorDialog_ = ErrorMgr.instance().m_errorDialog;
            ErrorMgr.instance().PushError(string.Empty, KBN.Datas.getArString("Alliance.BuildAnEmbassy"));
        }
    }

    private void  openJoinAllianceMenu()
    {
        JoinAllianceTip self_ = this;
        int buildingLevel_ = self_.hasAllianceBuilding();
        if (buildingLevel_ != 0)
        {
            object datas_ = new Hash
            {
                ["el"] = buildingLevel_,
                ["submenu"] = "joinAlli"
            };
            MenuMgr.getInstance().PushMenu("AllianceMenu", datas_);
        }
        else
        {
            ErrorDialog errorDialog_ = ErrorMgr.instance().m_errorDialog;
            ErrorMgr.instance().PushError(string.Empty, KBN.Datas.getArString("Alliance.BuildAnEmbassy"));
        }
    }

    private bool  hasJoinAlliance()
    {
        bool hasJoin_ = false;
        // An id of zero or below counts as not being in an alliance.
        if (((AllianceBase)Alliance.getInstance()).MyAllianceId() <= 0)
        {
            hasJoin_ = false;
        }
        else
        {
            hasJoin_ = true;
        }
        return hasJoin_;
    }

    private int hasAllianceBuilding()
    {
        // Walks the seed's cities in order and reads each city's id from its "a0" entry. It stops
        // at the first city whose count of building type 8 is positive. With no cities, the result
        // is 0.
        int curBuilding_ = 0;
        int emblassyLevel_ = 0;
        HashObject serverData_ = GameMain.instance().getSeed();
        UnityScript.Lang.Array arr_ = (UnityScript.Lang.Array)(object[])KBN._Global.GetObjectValues(serverData_["cities"]);
        int i = 0;
        for (i = 0; i < arr_.length; i++)
        {
            curBuilding_ = KBN._Global.INT32((arr_[i] as HashObject)["a" + 0]);
            emblassyLevel_ = Building.instance().getCountForType(8, curBuilding_);
            if (emblassyLevel_ > 0)
            {
                break;
            }
        }
        return emblassyLevel_;
    }




}
