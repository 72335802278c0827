/*
 * A stepped dialog types out one of three sequences of localized messages, chosen by the "type"
 * entry that OnPush receives. OnPush resets to step 1 and calls ShowMsg, which looks up the key
 * for the current step through getMessageKey, hides the next button and starts typing. When typing
 * ends, onEndTyping reveals the button, and a click anywhere on the full-size button advances a
 * step only while the next button is visible. Once the step passes the sequence's last message,
 * the dialog pops itself; depending on type it also stores a per-user PlayerPrefs flag, re-lays
 * out the main chrome or checks technology pop-ups.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class CarmotIntroDialog : PopMenu {

    public Label l_bg;
    public Label l_back;

    public Label l_msg;

    public Label headImage;

    public BGMenu bgMenu;

    public Button fullClickBtn;
    public SimpleButton nextButton;
    public TypingText typingText;

    private int dialogType;
    public int stepIndex;

    public override void Init(){
        base.Init();
        bgMenu.Init();
        // Tints the backdrop menu white at 60% alpha.
        bgMenu.m_color = new Color(1, 1, 1, 0.6f);
        InitFullClickBtn();
        if (nextButton != null)
        {
            nextButton = new FTENPCNextButton();
            nextButton.Init();
        }
        nextButton.SetVisible(false);
        // The typing-end callback is what makes the next button visible, which nextStep relies on
        // to allow advancing.
        typingText.typeEndFunc = new CallableAction(onEndTyping);
        typingText.numPerSec = 90;
        typingText.txt = string.Empty;
        bgStartY = 50;
        
    }

    public override void InitFullClickBtn()
    {
        // Sized to the whole dialog rect so that a click anywhere inside it routes to nextStep.
        fullClickBtn.rect = new Rect(0, 0, rect.width, rect.height);
        fullClickBtn.OnClick = new Button.ButtonDelegate(nextStep);
    }

    public override void Update()
    {
        base.Update();
        if(nextButton != null)
            nextButton.Update();
        if(typingText != null)
            typingText.Update();
    }

    public override void OnPush(System.Object param){

        setDefautlFrame = false;
        Texture2D tex = TextureMgr.instance().LoadTexture("ui_bg_wood", TextureType.BACKGROUND);
        bgMiddleBodyPic = TileSprite.CreateTile(tex, "ui_bg_wood");

        setLayout();

        if (param != null )
        {
            Hashtable pp = param as Hashtable;
            // A Hashtable without a "type" entry converts to 0, and a null param leaves dialogType
            // at its previous value (0 on the first push).
            dialogType = Convert.ToInt32(pp["type"]);
        }
        stepIndex = 1;
        ShowMsg();
        
    }

    protected override void setLayout()
    {
        // Centers the dialog in a 640x960 layout space; for example, a width of 600 gives x = 20.
        rect.x = (640 - this.rect.width) / 2;
        rect.y = (960 - this.rect.height) / 2;
        this.btnClose.rect.x = this.rect.width - this.btnClose.rect.width - 5;
        
        nextButton.rect.x = 200;
        nextButton.rect.y = 0;
    }

    public override int Draw(){
        bgMenu.Draw();
        base.Draw();
        return 0;
    }

    public override void DrawItem(){
        base.DrawItem();
        l_bg.Draw();
        l_back.Draw();
        headImage.Draw();
        l_msg.Draw();
        if(typingText != null)
            typingText.Draw();
        
        fullClickBtn.Draw();
        nextButton.Draw();
    }

    public override void DrawBackground()
    {

    }

    public override void ShowMsg()
    {
        string msg = string.Empty;
        // Type 0 shows steps 1 to 4, while types 1 and 2 show steps 1 to 3; reaching the first
        // step past the range ends the dialog instead of showing text.
        if (dialogType == 0)
        {
            if (stepIndex < 5)
                msg = KBN.Datas.getArString(getMessageKey(dialogType, stepIndex));
            else
            {
                // The user id is prefixed to the key, so the flag is stored per user.
                PlayerPrefs.SetInt(GameMain.instance().getUserId() + "carmotGuid", 1);
                KBN.MenuMgr.instance.PopMenu(string.Empty);
                typingText.wholeText = string.Empty;

                MainChrom chrom = (MainChrom)MenuMgr.getInstance().getMenu("MainChrom");
                chrom.priv_initLayout();
            }
        }

        else if (dialogType == 1)
        {
            if (stepIndex < 4)
                msg = KBN.Datas.getArString(getMessageKey(dialogType, stepIndex));
            else
            {
                PlayerPrefs.SetInt(GameMain.instance().getUserId() + "migrateGuid", 1);
                KBN.MenuMgr.instance.PopMenu(string.Empty);
                typingText.wholeText = string.Empty;
            }
        }

        else if (dialogType == 2)
        {
            if (stepIndex < 4)
                msg = KBN.Datas.getArString(getMessageKey(dialogType, stepIndex));
            else
            {
                KBN.MenuMgr.instance.PopMenu(string.Empty);
                typingText.wholeText = string.Empty;

                Technology.instance().checkTechPopUp();
            }
        }
        // In the ending branches msg is still empty, so the typed text is cleared.
        typingText.wholeText = msg;
        nextButton.SetVisible(false);
        typingText.startTyping();
    }

    public override string getMessageKey(int type, int step)
    {
        if (type == 0)
            return "FTE.Castle22_" + step;
        else if (type == 1)
            return "Migrate.FirstDialogue_String" + step;
        else if (type == 2)
            return "DivinationLab.FirstDialogue_String" + step;
        // An unknown type yields a null key.
        return null;
    }

    private void onEndTyping()
    {
        nextButton.SetVisible(true);
    }

    public override void nextStep()
    {
        // Clicks made while a message is still typing are ignored, because the button only becomes
        // visible after typing ends.
        if (nextButton.isVisible())
        {
            stepIndex++;
            ShowMsg();
        }
    }
}
