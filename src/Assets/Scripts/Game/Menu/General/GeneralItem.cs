/*
 * Fills and draws one knight row: portrait, level, experience bar, attack, health, troop count,
 * position flag, and buttons to boost experience, equip gear, rename and unlock. Init must run
 * first to set backgrounds and handlers, and it leaves the row locked. SetRowData then fills the
 * widgets from a HashObject row, stores the id in knightID and calls Lock or UnLock from the
 * knightLocked value. The unlock button sends knightID to UnityNet.UnlockKnights; success equips
 * the returned gear and marks the knight unlocked, and error code 236 shows a required-item toast.
 * DelegateCallable lets the gear-unlock check call plain C# delegates.
 */
using System;
using System.Collections;
using UnityEngine;
using KBN;

[System.Serializable]
public class GeneralItem : GeneralReincarnationInfo
{
    public Label experience;
    public PercentBar percentBar;
    public Label separateLine;
    public Label flag;
    public Label attackIcon;
    public Label attackContent;
    public Label healthIcon;
    public Label healthContent;
    public Label troopCntIcon;
    public Label mask;
    public Button lockButton;
    public Button renameButton;
    /// <summary>
    /// Set by SetRowData and read by the rename, unlock and result handlers; it stays 0 until a row
    /// is set, and unlock requests are skipped while it is 0 or less.
    /// </summary>
    private int knightID;
    public Button dressBtn;

    public override void Init()
    {
        separateLine.setBackground("between line_list_small", TextureType.DECORATION);
        percentBar.Init();
        // The lock overlay takes the portrait's rect, so it covers exactly the icon.
        mask.rect = icon.rect;
        mask.setBackground("icon_lock", TextureType.ICON);
        // Lock() below hides this button again, so a freshly initialised row always starts locked.
        dressBtn.SetVisible(GearSysController.IsOpenGearSys());
        lockButton.txt = Datas.getArString("Knights.Unlock");
        lockButton.OnClick = new Action(OnUnLockClicked);
        renameButton.OnClick = new Action(OnRenameKnight);
        Lock();
    }

    public override int Draw()
    {
        // Child rects are relative to this group; the return value is always 0.
        GUI.BeginGroup(rect);

        icon.Draw();
        description.Draw();
        percentBar.Draw();
        experience.Draw();
        separateLine.Draw();
        levelIcon.Draw();
        attackIcon.Draw();
        attackContent.Draw();
        healthIcon.Draw();
        healthContent.Draw();
        troopCntIcon.Draw();
        base.prot_drawItems();
        flag.Draw();
        btnSelect.Draw();

        dressBtn.Draw();
        
        lockButton.Draw();
        renameButton.Draw();
        // Drawn last so the lock overlay paints over the portrait and the other widgets.
        mask.Draw();

        GUI.EndGroup();

        return 0;
    }
    public virtual void Lock(){
        mask.SetVisible(true);
        btnSelect.SetVisible(false);
        dressBtn.SetVisible(false);
        lockButton.SetVisible(true);
    }
    public virtual void UnLock(){
        mask.SetVisible(false);
        btnSelect.SetVisible(true);
        dressBtn.SetVisible(true);
        lockButton.SetVisible(false);
    }

    private void OnRenameKnight()
    {
        MenuMgr.getInstance().PushMenu("RenameKnightMenu",new Boo.Lang.Hash(){
            {"kid",knightID}
        },"trans_zoomComp");
    }
    private void OnUnLockClicked()
    {
        // Ignores a click when no knight id has been stored yet.
        if(knightID <= 0)return;
        UnityNet.UnlockKnights(knightID,new Action<HashObject>(UnLockOK),new Action<string, string>(UnLockError));
    }

    private void UnLockOK(HashObject hash)
    {
        // A null reply leaves the row locked and changes nothing.
        if (hash == null) return;
        Knight knight = GearManager.Instance().GearKnights.GetKnight(knightID);

        if (knight == null)
        {
            _Global.Log("devuser UnLockOK knight does not have at all.");
            return;
        }

        var knightName = KBN.General.singleton.getKnightShowName(knight.Name, GameMain.instance().getCityOrderWithCityId(knight.CityID));

        // The reply's gearlist is read as keys pos1 to pos5; each is parsed into an Arm, added to
        // the weaponry, then put on this knight.
        var gearList = hash["gearlist"];
        if (gearList != null)
        {
            for (var idx = 1; idx <= 5; idx++)
            {
                var arm = new Arm();
                arm.Parse(gearList["pos" + idx]);

                GearManager.Instance().GearWeaponry.AddArm(arm);
                GearManager.Instance().PutArm(arm, knight);
            }
        }

        // The row is switched to unlocked before the knight's Locked flag is cleared and synced.
        UnLock();
        knight.Locked = 0;
        knight.SynLocked();

        string toastStr = string.Format(Datas.getArString("ToasterPrompt.PumpkinKnightUsed"), knightName);
        MenuMgr.getInstance().PushMessage(toastStr);
        // costItem is optional; when present its value goes to subtractItem.
        if (hash["costItem"] != null)
            MyItems.instance().subtractItem(_Global.INT32(hash["costItem"]));
    }

    private void UnLockError(string message, string code)
    {
        // Only server code 236 gets a toast, and then the message is used as an item id, so "123"
        // looks up "itemName.i123".
        if (code.Trim() != "236") return;

        Knight knight = GearManager.Instance().GearKnights.GetKnight(knightID);
        if (knight == null) return;
        string knightName = KBN.General.singleton.getKnightShowName(knight.Name, GameMain.instance().getCityOrderWithCityId(knight.CityID));

        string itemName = Datas.getArString("itemName.i" + message);
        string toastStr = string.Format(Datas.getArString("ToasterPrompt.ItemRequired"), itemName, knightName);
        MenuMgr.getInstance().PushMessage(toastStr);
    }

    public override void SetRowData(object data)
    {
        HashObject item = data as HashObject;
        int knightId = _Global.INT32(item["knightId"]);
        int kName = _Global.INT32(item["knightName"]);
        int knightLevel = _Global.INT32(item["knightLevel"]);
        // A knightLocked value of 1 sends the row to Lock() at the end; any other value sends it
        // to UnLock().
        bool knightUnlock = _Global.INT32(item["knightLocked"]) == 1;
        bool isStarHero = Knight.IsStarLevel(knightLevel);
        knightID = knightId;

        int position = General.instance().getPosition(knightId.ToString());
        string levelStr = Knight.GetShowerLevel(knightLevel);

        base.SetData(isStarHero);
        var textureMgr = TextureMgr.instance();
        var iconSpt = textureMgr.IconSpt();

        // A position above zero picks the tile "position" + (position - 10) + "-1", so position 12
        // gives "position2-1"; otherwise the flag image is cleared.
        if (position > 0)
        {
            flag.useTile = true;
            flag.tile = iconSpt.GetTile("position" + (position - 10) + "-1");
        }
        else
        {
            flag.image = null;
            flag.tile = null;
            flag.useTile = false;
        }

        // Elements 0 and 2 are used as current and target experience, so values 30 and 100 show
        // "30/100" and fill the bar to that ratio.
        var percentage = General.instance().calcExpLvl(knightId.ToString());
        var order = GameMain.instance().getCurCityOrder();
        icon.useTile = true;
        icon.tile = textureMgr.GeneralSpt().GetTile(KBN.General.getGeneralTextureName(kName.ToString(), order));
        if (General.instance().isRenamedKnithtName(knightId))
            title.SetNormalTxtColor(FontColor.Green);
        else
            title.SetNormalTxtColor(FontColor.Black);

        title.txt = General.instance().getKnightName(knightId);

        var knight = GearManager.Instance().GearKnights.GetKnight(knightId);

        // The health label is filled only inside this same check on attackContent.
        if (attackContent)
        {
            // With no gear-side knight, both labels fall back to the knight's level.
            if (null == knight)
            {
                attackContent.txt = string.Empty + knightLevel;
                healthContent.txt = string.Empty + knightLevel;
            }
            else
            {
                attackContent.txt = string.Empty + GearManager.Instance().GetShowKnightAttack(knight);
                healthContent.txt = string.Empty + GearManager.Instance().GetShowKnightLife(knight);
            }
        }

        if (null == knight)
            troopCntIcon.txt = "0";
        else
            troopCntIcon.txt = string.Empty + GearManager.Instance().GetKnightTroop(knight);

        description.txt = levelStr;
        experience.txt = percentage[0] + "/" + percentage[2];
        percentBar.Init(Convert.ToSingle(percentage[0]), Convert.ToSingle(percentage[2]));

        btnSelect.txt = Datas.getArString("Common.PlusExp_button");
        // The handler captures the local knightId, so it keeps this row's id even if knightID is
        // set again later.
        btnSelect.OnClick = new Action<object>(delegate(object param)
        {
            MenuMgr.getInstance().PushMenu("GenExpBoostMenu", new Boo.Lang.Hash()
            {
                { "kid", knightId }
            }, "trans_zoomComp");
        });

        dressBtn.txt = Datas.getArString("Gear.EquipBtn");
        dressBtn.OnClick = new Action<object>(delegate(object param)
        {
            // On success, decorations of type 0 are removed before GearMenu opens for this knight
            // with "back".
            Action okDelegate = delegate()
            {
                BuildingDecMgr.getInstance().deleteDecoWithType(0);
                MenuMgr.getInstance().PushMenu("GearMenu", new object[] { knightId, "back" }, "");
            };

            // On failure, each type-1 condition adds its level and building name in turn, and the
            // list is padded to four entries for the format string, so one condition gives level,
            // name, "", "".
            Action<UnityScript.Lang.Array> errDelegate = delegate(UnityScript.Lang.Array resultDatas)
            {
                ArrayList needDatas = new ArrayList();
                foreach (SystemCfgCondition condition in resultDatas)
                {
                    int type = _Global.INT32(condition.type);
                    if (type == 1)
                    {
                        int typeId = _Global.INT32(condition.key);
                        int level = _Global.INT32(condition.val);
                        string typeStr = Datas.getArString("buildingName.b" + typeId);
                        needDatas.Add(level);
                        needDatas.Add(typeStr);
                    }
                }
                if (needDatas.Count != 4)
                    _Global.Log("Not match the Gear.BlacksmithUnlockDesc paramters!!!");
                while (needDatas.Count < 4)
                    needDatas.Add(string.Empty);
                String descStr = String.Format(Datas.getArString("Gear.BlacksmithUnlockDesc"), new object[] { needDatas[0], needDatas[1], needDatas[2], needDatas[3] });
                GearSysHelpUtils.PopupDefaultDialog(string.Empty, descStr, false);
            };

            // Both callbacks are wrapped so the check can call them through ICallable.
            GearSysController.CheckIsGearSysUnlocked(new DelegateCallable(okDelegate), new DelegateCallable(errDelegate));
        });

        if (knightUnlock)
        {
            Lock();
        }
        else
        {
            UnLock();
        }
    }
}

/// <summary>
/// Adapts a C# delegate to Boo's ICallable; Call passes its args to DynamicInvoke, so their count
/// and types must match the wrapped delegate's signature.
/// </summary>
internal class DelegateCallable : Boo.Lang.ICallable
{
    private readonly Delegate target;

    public DelegateCallable(Delegate target)
    {
        this.target = target;
    }

    public object Call(object[] args)
    {
        return target.DynamicInvoke(args);
    }
}
