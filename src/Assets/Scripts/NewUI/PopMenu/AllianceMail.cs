/*
 * Provides a popup for composing alliance mail, with fields filled from a Hashtable passed to
 * OnPush under the keys title, toname, subject, message, type, toIds and tileId. Init must run
 * first: it sets the labels, builds the Everyone/Officers radio group and caches whether the
 * player holds the SENDEMAIL right, which OnPush then uses to decide whether the radios and the
 * "on behalf of alliance" checkbox appear. Send passes "SEND" to buttonHandler, which calls
 * senderFunc; senderFunc rewrites the mail type from the radio and checkbox state and sends the
 * request with sendOk as the callback, which closes the popup and shows a toast.
 */
using System;
using UnityEngine;
using System.Collections;
using KBN;

[Serializable]
public class AllianceMail : PopMenu
{
    public Label l_title;
    public Button btn_Cancel;
    public Button btn_Send;

    public Label l_message;
    public Label l_subject;
    public Label l_to1;
    public Label l_to2;

    public InputText it_subject;
    public InputText it_message;

    public ToggleButton radio_everyone;
    public ToggleButton radio_officer;
    public CheckBox chk_isOfficer;

    public Texture2D line_texture;

    protected Hashtable data;
    /// <summary>
    /// Created in the constructor so that Init can register both recipient radios with it.
    /// </summary>
    RadioGroup radioGroup;
    /// <summary>
    /// Clip rectangle for the form widgets; OnPush changes only its y, pushing the form down 60
    /// pixels when the recipient radios are shown.
    /// </summary>
    Rect innerRect;
    /// <summary>
    /// Cached in Init and read by OnPush; it gates the radios, the checkbox and the form offset.
    /// </summary>
    bool hasRight;

    public AllianceMail()
    {
        radioGroup = new RadioGroup();
    }

    public override void Init()
    {
        base.Init();

        l_to1.txt = KBN.Datas.getArString("Common.To") + ":";
        l_subject.txt = KBN.Datas.getArString("Common.Subject") + ":";
        l_message.txt = KBN.Datas.getArString("Common.Message") + ":";

        btn_Cancel.txt = KBN.Datas.getArString("Common.Cancel");
        btn_Send.txt = KBN.Datas.getArString("Common.Send_button");
        // Cancel is given no "SEND" param here, so buttonHandler treats its click as close.
        btn_Cancel.OnClick = delegate(object param) { buttonHandler(param); };
        btn_Send.OnClick = delegate(object param) { buttonHandler(param); };
        btn_Send.clickParam = "SEND";

        // The close button goes through the same handler and also closes, because its param is not
        // "SEND".
        btnClose.OnClick = delegate(object param) { buttonHandler(param); };

        radio_everyone.Init();
        radio_officer.Init();

        radio_everyone.txt = KBN.Datas.getArString("Common.Everyone");
        radio_officer.txt = KBN.Datas.getArString("Common.Officers");

        radioGroup.addButton(radio_everyone);
        radioGroup.addButton(radio_officer);
        radioGroup.buttonChangedFunc = OnChangedRecipient;
        radioGroup.setSelectedButton(radio_everyone, true);

        TextureMgr texMgr = TextureMgr.instance();
        hasRight = Alliance.getInstance().IsHaveRights(AllianceRights.RightsType.SENDEMAIL);

        if (hasRight)
        {
            chk_isOfficer.picOnSelected = texMgr.LoadTexture("check_box_1", TextureType.DECORATION);
            chk_isOfficer.picOnUnselected = texMgr.LoadTexture("check_box_2", TextureType.DECORATION);
            chk_isOfficer.txt = KBN.Datas.getArString("Alliance.OnBehalfOfAlliance");
            chk_isOfficer.SetVisible(true);
        }
        else
        {
            chk_isOfficer.SetVisible(false);
        }

        // Starts unticked, so an alliance-wide mail is sent as "allianceall" unless the player
        // ticks it.
        chk_isOfficer.IsSelect = false;

        // Origin reset to 0,0 so the group covers the popup's own area.
        innerRect = rect;
        innerRect.x = 0;
        innerRect.y = 0;
    }

    public override void DrawItem()
    {
        // Drawn outside the group, so the divider line stays put when the form is shifted down.
        this.drawTexture(line_texture, 45, 85, 500, 17);

        l_title.Draw();
        btnClose.Draw();

        radio_everyone.Draw();
        radio_officer.Draw();

        // Everything up to EndGroup is placed relative to innerRect, so innerRect.y moves the
        // whole form; Begin and End must stay paired.
        GUI.BeginGroup(innerRect);

        it_subject.Draw(); it_message.Draw();
        l_to1.Draw(); l_to2.Draw();
        l_subject.Draw(); l_message.Draw();
        btn_Send.Draw(); btn_Cancel.Draw();
        chk_isOfficer.Draw();

        GUI.EndGroup();
    }

    public override void OnPush(object param)
    {
        base.OnPush(param);
        this.data = param as Hashtable;
        this.l_title.txt = data["title"] as string;

        // Places the recipient name 10 pixels after the measured width of the "To:" label, e.g. x
        // 20 plus width 40 gives 70.
        this.l_to2.rect.x = this.l_to1.rect.x + this.l_to1.GetWidth() + 10;
        this.l_to2.txt = data["toname"] as string;

        this.it_subject.txt = data["subject"] as string;

        var msg = data["message"] as string;
        msg = string.IsNullOrEmpty(msg) ? string.Empty : msg;
        this.it_message.txt = msg;

        // Only the "allianceall" and "alliancesys" types show recipient choice; for any other
        // type, such as "user", the radios and checkbox stay hidden.
        if ((data["type"] as string) != "allianceall" && (data["type"] as string) != "alliancesys")
        {
            chk_isOfficer.SetVisible(false);

            radio_everyone.SetVisible(false);
            radio_officer.SetVisible(false);
            innerRect.y = 0;
        }
        else
        {
            innerRect.y = hasRight ? 60 : 0;

            radio_everyone.SetVisible(hasRight);
            radio_officer.SetVisible(hasRight);

            if (hasRight)
            {
                // Called directly so the checkbox visibility and the recipient text match the
                // default Everyone selection; this replaces the toname text set above.
                OnChangedRecipient(radio_everyone);
            }
        }
    }

    /// <summary>
    /// Everyone shows the checkbox and puts "Everyone" in the To field; Officers hides the
    /// checkbox, so on-behalf sending applies only to Everyone.
    /// </summary>
    void OnChangedRecipient(ToggleButton btnSelected)
    {
        this.chk_isOfficer.SetVisible(btnSelected == this.radio_everyone);
        this.l_to2.txt = btnSelected == this.radio_everyone ? KBN.Datas.getArString("Common.Everyone") : KBN.Datas.getArString("Common.Officers");
    }

    protected override void senderFunc(string toStr, string subject, string message)
    {
        if (string.IsNullOrEmpty(subject)) subject = string.Empty;
        if (string.IsNullOrEmpty(message)) message = string.Empty;

        // A "user" mail keeps its type; otherwise Officers gives "alliance", a ticked checkbox
        // gives "alliancesys", and anything else gives "allianceall". The result is written back
        // into data.
        if ((this.data["type"] as string) != "user")
        {
            if (this.radioGroup.getSelectedButton() == this.radio_officer)
                this.data["type"] = "alliance";
            else if (this.chk_isOfficer.IsSelect)
                this.data["type"] = "alliancesys";
            else
                this.data["type"] = "allianceall";
        }

        // data["toIds"] must hold a boxed int and data["tileId"] a string, or these casts throw.
        Alliance.getInstance().reqAllianceSendMessage((int)this.data["toIds"], (string)this.data["tileId"], subject, message, (string)this.data["type"], this.sendOk);
    }

    protected override void sendOk()
    {
        this.close();
        MenuMgr.getInstance().PushMessage(KBN.Datas.getArString("ToastMsg.Alliance_MailSucess"));
    }

    protected override void buttonHandler(object clickParam)
    {
        if ((clickParam as string) == "SEND")
        {
            this.senderFunc(this.data["toname"] as string, it_subject.txt, it_message.txt);
        }
        else
        {
            this.close();
        }
    }
}
