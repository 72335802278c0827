/*
 * Plays a campaign story as a sequence of speaker dialogs, then pops itself and opens whichever
 * follow-up menu its push parameters ask for. OnPush loads the first story entry and pre-builds a
 * dialog for it. Update waits for each dialog's own entry animation, then promotes NextDialog to
 * CurDialog, loads the entry after it and pre-builds that dialog too. A "next_story" notification
 * is accepted only after that promotion, and it decides how the current speaker leaves: the text
 * is replaced for the same speaker, a new speaker on the same side causes a fade-out, and a
 * speaker on the other side stays under the mask. Skipping or running out of entries destroys the
 * dialog clones and pops the menu, and OnPop then routes to the boss, hero-unlock or level-up
 * menu.
 */
using System;
using System.Collections;
using UnityEngine;
using KBN;

[Serializable]
public class StoryMenu : Menu
{
    [SerializeField]
    private Button skipBtn;
    [SerializeField]
    SimpleLabel BG;

    /// <summary>
    /// These are templates: createNewDialog clones NPCDialog for entries with POSITION 0 and
    /// CharactorDialog for all others, and this class neither draws nor destroys the templates
    /// themselves.
    /// </summary>
    [SerializeField]
    private DialogItem NPCDialog;
    [SerializeField]
    private DialogItem CharactorDialog;

    /// <summary>
    /// The clone that is currently speaking and typing; handleNextStep clears it once a transition
    /// starts.
    /// </summary>
    private DialogItem CurDialog;
    /// <summary>
    /// The previous speaker from the opposite side, drawn beneath the mask while the other side
    /// talks.
    /// </summary>
    private DialogItem OtherSideDialog;
    /// <summary>
    /// The dialog on its way out; it is destroyed when the incoming dialog finishes its animation.
    /// </summary>
    private DialogItem OutDialog;
    /// <summary>
    /// A clone built one entry ahead for _NextStoryData, so its animation can start as soon as a
    /// step is requested.
    /// </summary>
    private DialogItem NextDialog;

    private KBN.DataTable.PveStory _CurStoryData;
    private KBN.DataTable.PveStory _NextStoryData;

    /// <summary>
    /// Update only tells UpdateText, FadeOut and Normal apart; NPCIn, CharacterIn and the remaining
    /// values all wait for NextDialog's animation to reach normal before promoting it.
    /// </summary>
    [Serializable]
    public enum AnimState : int
    {
        NPCIn = 0,
        NPCOut,
        CharacterIn,
        CharacterOut,
        UpdateText,
        FadeOut,
        Normal
    }

    /// <summary>
    /// The id that getNextNode loads next; it runs one entry ahead of _NextStoryData and becomes -1
    /// after an id whose last two digits are 99.
    /// </summary>
    private int storyID;
    private StoryMenu.AnimState m_state;

    private Vector2 m_CurPos;
    private Vector2 m_DesirePos;
    private Vector2 m_EndPos;

    /// <summary>
    /// True only from the moment updateDialogs finishes a transition until the next accepted
    /// "next_story"; this keeps repeated notifications from starting overlapping transitions.
    /// </summary>
    private bool mutexOnNextStep;

    /// <summary>
    /// The win result from the push parameters; OnPop clears it whenever it opens a follow-up menu.
    /// </summary>
    private bool flg;
    private int levelID;

    private int unlockHeroID;
    private int chapterID;

    public StoryMenu()
    {
        this.m_CurPos = Vector2.zero;
        this.m_DesirePos = Vector2.zero;
        this.m_EndPos = Vector2.zero;
    }

    public override void Init()
    {
        this.NPCDialog.Init();
        this.CharactorDialog.Init();

        // An already assigned background is kept, and the paper texture is loaded only when none
        // is set.
        if (BG.mystyle.normal.background == null)
            BG.mystyle.normal.background = TextureMgr.instance().LoadTexture("ui_paper_bottom", TextureType.BACKGROUND);
        skipBtn.OnClick = skipCurChapter;

        this._CurStoryData = new KBN.DataTable.PveStory();
        this._NextStoryData = new KBN.DataTable.PveStory();

        // Notifications are ignored until the first dialog has finished entering.
        this.mutexOnNextStep = false;
    }

    public override void OnPush(object param)
    {
        var p = param as HashObject;
        if (p == null) return;

        // The pushed storyID is mapped through the controller to the first entry of that story.
        storyID = PveController.instance().GetFirstStoryID(p["storyID"]._Int32());
        unlockHeroID = p["heroID"]._Int32();
        chapterID = p["chapterID"]._Int32();
        // A missing isWin key counts as a loss.
        flg = p["isWin"] != null && p["isWin"]._GetBoolean();
        levelID = p["levelID"]._Int32();
        base.OnPush(param);

        // Current and next start on the same entry, and getNextNode reloads that entry as next
        // while advancing storyID, so the first dialog built is for the first entry.
        this._CurStoryData = PveController.instance().GetStoryInfo(storyID) as KBN.DataTable.PveStory;
        this._NextStoryData = this._CurStoryData;

        getNextNode();
        if (this._NextStoryData == null)
            return;

        createNewDialog();

        //reset first in
        this.m_state = AnimState.CharacterIn;
        // The first dialog always enters through the default Update branch, and resetEndPos picks
        // its slide direction from its POSITION.
        this.NextDialog.SetDisable(false);

        resetEndPos();
    }

    public override void DrawItem()
    {
        // The draw order sets the layering: the other side's previous speaker sits under the
        // half-transparent mask, and the outgoing, current and incoming dialogs sit over it.
        if (this.OtherSideDialog != null)
            this.OtherSideDialog.Draw();

        DrawMask();

        if (this.OutDialog != null)
            this.OutDialog.Draw();

        if (this.CurDialog)
            this.CurDialog.Draw();

        if (this.NextDialog)
            this.NextDialog.Draw();
    }

    public override void handleNotification(string type, object body)
    {
        switch (type)
        {
            case "next_story":
                handleNextStep();
                break;
        }
    }

    private void handleNextStep()
    {
        // A step requested before the current dialog has finished entering is dropped, not queued.
        if (!this.mutexOnNextStep)
            return;

        if (this._CurStoryData == null)
        {
            TheEnd();
        }
        else
        {            
            // IsHaveNext also loads the entry after the current one into _NextStoryData, and the
            // comparisons below read that value.
            if (IsHaveNext(this._CurStoryData.ID))
            {
                // With the same localized speaker name, the pre-built dialog replaces the current
                // one in place, with no slide or fade.
                if ((Datas.getArString(this._NextStoryData.NAME) == Datas.getArString(this._CurStoryData.NAME)))
                {
                    this.m_state = AnimState.UpdateText;
                    this.OutDialog = this.CurDialog;
                    resetEndPos();
                    if (NextDialog == null)
                        TheEnd();
                    this.NextDialog.setUpdateState(DialogItem.UpdateState.inImmediate);
                }
                else
                {                    
                    // 同一方上的人替换
                    if (this._NextStoryData.POSITION == this._CurStoryData.POSITION)
                    {
                        // For a new speaker on the same side, the current dialog fades out first,
                        // and Update starts the incoming slide once it reports outImmediate.
                        this.OutDialog = this.CurDialog;
                        this.m_state = AnimState.FadeOut;
                        if (OutDialog == null)
                            TheEnd();
                        this.OutDialog.setUpdateState(DialogItem.UpdateState.fadeOut);
                    }
                    else
                    {
                        // 对方讲话出去
                        if (this.OtherSideDialog != null)                            
                            this.OutDialog = this.OtherSideDialog;

                        // When the speaker returns on the other side, the earlier dialog there is
                        // marked outgoing and replaced instantly; otherwise that earlier dialog
                        // fades out, and if there is none the new dialog slides in directly.
                        if (this.OtherSideDialog != null &&  
                            Datas.getArString(((OtherSideDialog.getData() as KBN.DataTable.PveStory)).NAME) == 
                            Datas.getArString(((NextDialog.getData() as KBN.DataTable.PveStory)).NAME))
                        {
                            this.m_state = AnimState.UpdateText;
                            resetEndPos();
                            if (NextDialog == null)
                                TheEnd();
                            this.NextDialog.setUpdateState(DialogItem.UpdateState.inImmediate);
                        }
                        // 对方立刻移从
                        else if (this.OutDialog)
                        {
                            this.m_state = AnimState.FadeOut;
                            this.OutDialog.setUpdateState(DialogItem.UpdateState.fadeOut);
                        }
                        else
                        {
                            resetINOutState(this._NextStoryData.POSITION);
                            resetEndPos();
                        }
                        // The current speaker moves to the other-side slot and stays visible under
                        // the mask while the opposite side talks.
                        this.OtherSideDialog = this.CurDialog;
                        if(this.OtherSideDialog != null)
                            this.OtherSideDialog.SetDisable(false);
                    }
                }
            }
            else
            {
                this.TheEnd();
                return;
            }

            // Clearing CurDialog stops its Update calls until updateDialogs promotes the incoming
            // dialog.
            this.CurDialog = null;
            this.mutexOnNextStep = false;
        }
    }

    private void TheEnd()
    {
        this.skipCurChapter();
    }

    /// <summary>
    /// POSITION 0 maps to CharacterIn and any other value maps to NPCIn; Update handles both the
    /// same way.
    /// </summary>
    private void resetINOutState(int type)
    {
        if (type == 0)
            m_state = AnimState.CharacterIn;
        else
            m_state = AnimState.NPCIn;
    }

    /// <summary>
    /// Only the slide direction depends on POSITION: 0 uses the left entry state and anything else
    /// uses the right, both ending at (0, 0).
    /// </summary>
    private void resetEndPos()
    {
        if (this._NextStoryData.POSITION == 0)
        {
            this.m_EndPos = new Vector2(0, 0);
            this.NextDialog.setUpdateState(DialogItem.UpdateState.inToLeft);
        }
        else
        {
            this.m_EndPos = new Vector2(0, 0);
            this.NextDialog.setUpdateState(DialogItem.UpdateState.inToRight);
        }

        this.NextDialog.setEndPos(this.m_EndPos);
    }


    public override void DrawMask()
    {
        // The previous GUI color is restored so the dialogs drawn after the mask are not tinted.
        Color col = GUI.color;
        GUI.color = new Color(0, 0, 0, 0.5f);
        BG.Draw();
        GUI.color = col;
    }


    public override void Update()
    {
        // The current dialog is updated every frame regardless of state, which keeps its typing
        // running.
        if (this.CurDialog)
            this.CurDialog.Update();

        if (this.m_state != AnimState.Normal)
        {
            if (this.m_state == AnimState.UpdateText)
            {
                if (this.NextDialog.getUpdateState() == DialogItem.UpdateState.normal)
                {
                    this.updateOutDialog();
                    this.updateDialogs();
                }
            }
            else if (this.m_state == AnimState.FadeOut)
            {
                // Once the fade-out finishes, the state switches to an entry state and the
                // incoming slide begins; the outgoing dialog is destroyed only after that slide
                // ends.
                if (this.OutDialog.getUpdateState() == DialogItem.UpdateState.outImmediate)
                {
                    resetINOutState(this._NextStoryData.POSITION);
                    resetEndPos();
                }
            }
            else
            {
                // Returning here keeps the state as it is, so this check repeats each frame until
                // the entry animation is done.
                if (this.NextDialog.getUpdateState() != DialogItem.UpdateState.normal)
                    return;
                this.updateOutDialog();

                this.updateDialogs();
            }
        }
    }

    private void updateOutDialog()
    {
        if (this.OutDialog != null)
        {
            this.OutDialog.setUpdateState(DialogItem.UpdateState.outImmediate);
            UnityEngine.Object.Destroy(this.OutDialog.gameObject);
            // The reference is cleared so that DrawItem and skipCurChapter do not use the
            // destroyed object.
            this.OutDialog = null;
        }
    }

    private void updateDialogs()
    {
        // The incoming dialog becomes current and starts typing, and the entry after it is loaded
        // and pre-built.
        this.NextDialog.setUpdateState(DialogItem.UpdateState.normal);
        this._CurStoryData = this._NextStoryData;
        this.NextDialog.SetDisable(true);
        this.NextDialog.Setshowbg(true);

        // With storyID 1204, for example, entry 1204 becomes next and storyID becomes 1205. A null
        // result skips building a new dialog, so NextDialog still refers to the current one.
        getNextNode();

        this.CurDialog = this.NextDialog;

        if (this.CurDialog)
            this.CurDialog.startTyping();

        if (this._NextStoryData != null)
            this.createNewDialog();

        if (this.OutDialog != null)
            UnityEngine.Object.Destroy(this.OutDialog.gameObject);
        this.OutDialog = null;

        this.m_state = AnimState.Normal;
        // Only from this point can a "next_story" notification start another transition.
        this.mutexOnNextStep = true;
    }

    private void createNewDialog()
    {
        if (this._NextStoryData == null)
            return;

        GameObject obj = null;
        // Cloning a template leaves the template itself untouched.
        if (this._NextStoryData.POSITION == 0)
            obj = UnityEngine.Object.Instantiate(this.NPCDialog.gameObject) as GameObject;
        else
            obj = UnityEngine.Object.Instantiate(this.CharactorDialog.gameObject) as GameObject;

        this.NextDialog = obj.GetComponent("DialogItem") as DialogItem;
        this.NextDialog.Init();
        this.NextDialog.SetData(this._NextStoryData);
        // The start and end animation positions are both the dialog's own rect position;
        // resetEndPos sets the end target afterwards.
        this.NextDialog.initAnimPos(new Vector2(this.NextDialog.rect.x, this.NextDialog.rect.y), new Vector2(this.NextDialog.rect.x, this.NextDialog.rect.y));
    }

    private void getNextNode()
    {
        this._NextStoryData = PveController.instance().GetStoryInfo(storyID) as KBN.DataTable.PveStory;
        if (this._NextStoryData == null) return;

        // Ids whose last two digits reach 99 end a story: 1298 advances to 1299, while 1299
        // becomes -1.
        if ((storyID % 100) >= 99)
            storyID = -1;
        else
            storyID++;
    }

    private void startTyping()
    {
    }

    /// <summary>
    /// Used by the skip button and by TheEnd: all four dialog clones are destroyed and their fields
    /// cleared before the menu is popped at once.
    /// </summary>
    public override void skipCurChapter()
    {
        if (this.CurDialog)
        {
            UnityEngine.Object.Destroy(this.CurDialog.gameObject);
            this.CurDialog = null;
        }

        if (this.OtherSideDialog)
        {
            UnityEngine.Object.Destroy(this.OtherSideDialog.gameObject);
            this.OtherSideDialog = null;
        }

        if (this.OutDialog)
        {
            UnityEngine.Object.Destroy(this.OutDialog.gameObject);
            this.OutDialog = null;
        }

        if (this.NextDialog)
        {
            UnityEngine.Object.Destroy(this.NextDialog.gameObject);
            this.NextDialog = null;
        }

        MenuMgr.getInstance().PopMenu(string.Empty, "trans_immediate");
    }

    public override void OnPop()
    {
        base.OnPop();
        // The follow-ups are exclusive and checked in the order level, hero unlock, chapter. Each
        // clears flg, so the win handling below runs only when none applies; levelID, heroID and
        // chapterID all 0 with isWin true go straight to CheckUnlockNext.
        if (this.levelID > 0)
        {
            HashObject data = new HashObject(new Hashtable() {
                {"levelID", this.levelID },
                {"isHIdeBossInfo", 0 }
            });
            MenuMgr.getInstance().PushMenu("BossMenu", data, "transition_BlowUp");
            this.flg = false;
        }
        else if (this.unlockHeroID > 0)
        {
            HashObject data2 = new HashObject(new Hashtable() {
                {"heroID", this.unlockHeroID },
                {"chapterID", this.chapterID },
                {"isWin", this.flg }
            });
            // The chapter and the win flag travel with the hero menu, which opens the level-up
            // menu itself when it is popped.
            MenuMgr.getInstance().PushMenu("UnlockHeroMenu", data2, "trans_zoomComp");
            this.flg = false;
        }
        else if (this.chapterID > 0)
        {
            HashObject data3 = new HashObject(new Hashtable() {
                {"chapterID", this.chapterID },
                {"isWin", this.flg }
            });
            MenuMgr.getInstance().PushMenu("LevelupMenu", data3, "trans_zoomComp");
            PveController.instance().PushUnlockEliteChapterMsg(this.chapterID);
            this.flg = false;
        }
        if(this.flg)
        {
            PveController.instance().CheckUnlockNext();
            GameMain.instance().onPveResultMenuPopUp();
        }
    }

    private bool IsHaveNext(int stroyID)
    {
        bool ret;
        // This uses the same 99 limit as getNextNode. Below that limit the following id is looked
        // up and kept in _NextStoryData, so a true result means that field is non-null.
        if ((stroyID % 100) >= 99)
            ret = false;
        else
        {
            this._NextStoryData = PveController.instance().GetStoryInfo(stroyID + 1) as KBN.DataTable.PveStory;
            if (this._NextStoryData == null)
                ret = false;
            else
                ret = true;
        }
        return ret;
    }
}
