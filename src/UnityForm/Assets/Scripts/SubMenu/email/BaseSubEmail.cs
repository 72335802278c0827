/*
 * Shows one opened email from EmailMenu, with a row of action buttons and previous/next navigation
 * through the list it came from. OnPush reads the list type and index from a Hashtable or
 * HashObject parameter, marks that item read and wires each button's click handler, and Init sizes
 * and initialises the buttons. DrawItem picks the buttons by _MessageType and by whether the list
 * is the report list. The delete, forward, accept and refuse handlers are empty here, and this
 * class never assigns g_header, g_userId or g_messageId. A subclass must set these before reply or
 * block can run.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class BaseSubEmail : SubMenu {
    public Button btnPre;
    public Button btnNext;
    public Button btnDelete;
    public Button btnBlock,btnReply,btnAccept,btnRefuse,btnInviteBlock;
    /// <summary>
    /// A value of 1 puts the view in invitation mode: accept, refuse and invite-block replace
    /// delete, reply, block and forward. Init resets it to 0.
    /// </summary>
    protected int _MessageType=0;
    public Button btnFwd;
    
    /// <summary>
    /// The header of the message on screen. g_type and g_index locate it in Message's header list
    /// for that type.
    /// </summary>
    protected HashObject g_header;
    protected int g_index;
    protected int g_type;

    private int g_originalTopY = 40;
    private int g_btnTopWight = 50;
    private int g_btnTopHeight = 50;
    private int g_originalBottomY = 880;
    private int g_btnBottomWight = 70;
    private int g_btnBottomHeight = 60;
    protected object seed;
    protected object arString;

    public override void Init() {
        btnPre.Init();
        btnNext.Init();
        btnDelete.Init();
        btnBlock.Init();
        // Only the width depends on the screen. All three sizes share the height of 64 set below.
        if(KBN._Global.IsLargeResolution())
        {
        	this.btnPre.rect.width=62;
        	this.btnNext.rect.width=62;
        	this.btnBack.rect.width=62;

        }else if(KBN._Global.isIphoneX()){
            this.btnPre.rect.width=85;
            this.btnNext.rect.width=85;
            this.btnBack.rect.width=85;
        }
        else
        {
        	this.btnPre.rect.width=75;
        	this.btnNext.rect.width=75;
        	this.btnBack.rect.width=75;
        }
        this.btnPre.rect.height=64;
        this.btnNext.rect.height=64;
        this.btnBack.rect.height=64;
        if(this.btnFwd) this.btnFwd.Init();
        if(this.btnReply) this.btnReply.Init();
        if(this.btnAccept) this.btnAccept.Init();
        if(this.btnRefuse) this.btnRefuse.Init();
        if(this.btnInviteBlock) this.btnInviteBlock.Init();
        this.btnBack.Init();
        this.titleBack = TextureMgr.instance().BackgroundSpt().GetTile("bg_ui_second_layer");
                                    {
                                        int value = 0;
                                        // Rect is a struct, so it is copied, changed and assigned
                                        // back. Setting titleBack.rect.x directly would only
                                        // change a temporary copy.
                                        Rect rect = this.titleBack.rect;
                                        rect.x = value;
                                        this.titleBack.rect = rect;
                                    }
                                    {
                                        int value = 0;
                                        Rect rect = this.titleBack.rect;
                                        rect.y = value;
                                        this.titleBack.rect = rect;
                                    }
        _MessageType=0;
    }

    public override void DrawItem() {
        btnBack.Draw();
        btnPre.Draw();
        btnNext.Draw();
        
        // Invitations (type 1) hide delete and reply. btnReply is optional, so it is null-checked.
        if(_MessageType!=1)  btnDelete.Draw();
        if(this.btnReply && _MessageType!=1) this.btnReply.Draw();
        // Report mails show neither the invitation buttons nor block and forward.
        if(g_type!=EmailMenu.REPORT_TYPE)
        {
        	if(_MessageType==1){
        		btnAccept.Draw();
        		btnRefuse.Draw();
        		btnInviteBlock.Draw();
        	}else
        	{
        		btnBlock.Draw();
        		btnFwd.Draw();
        	}
        }
        frameTop.Draw();
    }

    protected override void handleBackBtn() {
        // The list's page info is reset only when a message was deleted while this view was open,
        // so the list reloads when shown again.
        if(g_hasDeleteMessage) EmailMenu.getInstance().resetPageInfor();
        EmailMenu.getInstance().PopSubMenu();
    }
    
    protected override void handleReplyBtn() {
		// Fills the compose form with the sender's display name and the subject prefixed by the
		// localized reply text and a colon.
		Hashtable info = new Hashtable {
			{ "name", g_header["displayName"].Value },
			{ "subject", KBN.Datas.getArString("Common.Rep") + ":" + g_header["subject"].Value }
		};
		EmailMenu.getInstance().clickCompose(info);
	}
    public override void DrawBackground() { }

    public override void DrawTitle() {
        titleBack.Draw();
        DrawMiddleBg();
        // Anchors the bottom bar so its bottom edge sits at y = 980. For example, a height of 80
        // gives y = 900.
        this.bgBottomBodyPic.rect = new Rect(0, 980f - this.bgBottomBodyPic.rect.height, this.bgBottomBodyPic.rect.width, this.bgBottomBodyPic.rect.height);
        bgBottomBodyPic.Draw(true);
    }

    /// <summary>
    /// Steps forward for at most count tries, wrapping past the end. For example, with count 3 and
    /// g_index 2 it moves to 0. It stops at the first non-null header. If none is found, including
    /// when count is 0, it resets the list and closes this view.
    /// </summary>
    protected override void nextEmail() {
        int count = Message.getInstance().getHeadersCount(g_type);
        for (int tries = 0; tries < count; tries++) {
            g_index++;
            if (g_index >= count) g_index = 0;
            else if (g_index < 0) g_index = count - 1;
            if (Message.getInstance().getMessageHeader(g_type, g_index) != null) {
                EmailMenu.getInstance().setEmailItemRead(g_type, g_index);
                return;
            }
        }
        EmailMenu.getInstance().resetPageInfor();
        EmailMenu.getInstance().PopSubMenu();
    }

    /// <summary>
    /// Decrements first, then wraps. For example, with count 4 and g_index 0 it moves to -1, then
    /// to 3. An empty list closes the view. A null header makes it call itself to step back again.
    /// </summary>
    protected override void preEmail() {
        g_index--;
        int count = Message.getInstance().getHeadersCount(g_type);
        if (count == 0) {
            EmailMenu.getInstance().resetPageInfor();
            EmailMenu.getInstance().PopSubMenu();
            return;
        }
        if (g_index >= count) g_index = 0;
        else if (g_index < 0) g_index = count - 1;
        if (Message.getInstance().getMessageHeader(g_type, g_index) == null) preEmail();

        EmailMenu.getInstance().setEmailItemRead(g_type, g_index);

    }
    
    /// <summary>
    /// Set only by deleteMessage and cleared on every push. handleBackBtn reads it.
    /// </summary>
    bool g_hasDeleteMessage;
    void deleteMessage() {
        g_hasDeleteMessage = true;
        // After a deletion the previous message is shown.
        preEmail();
    }
    void backToMenu() {
        EmailMenu.getInstance().PopSubMenu();
    }
    public override void OnPop() {
        base.OnPop();
        EmailMenu.getInstance().resetTipAndAlert();
    }

    public override void OnPush(object param) {
        base.OnPush(param);

        // The background sprites are rebuilt on every push, before the parameters are read.
        Texture2D tt = TextureMgr.instance().LoadTexture("ui_paper_bottomSystem", TextureType.BACKGROUND);
        this.bgMiddleBodyPic = TileSprite.CreateTile(tt, "ui_paper_bottomSystem");
        this.bgBottomBodyPic = TextureMgr.instance().BackgroundSpt().GetTile("tool bar_bottomnew");
        {
            int value = 640;
            Rect rect = this.bgBottomBodyPic.rect;
            rect.width = value;
            this.bgBottomBodyPic.rect = rect;
        }
        // The caller may pass either a Hashtable or a HashObject. Both carry "type" and "index".
        if (param is Hashtable) {
            g_type = KBN._Global.INT32((param as Hashtable)["type"]);
            g_index = KBN._Global.INT32((param as Hashtable)["index"]);
        } else {
            g_type =KBN._Global.INT32((param as HashObject)["type"]);
            g_index =KBN._Global.INT32((param as HashObject)["index"]);
        }
        // The opened message is marked read as soon as the view is pushed.
        EmailMenu.getInstance().setEmailItemRead(g_type, g_index);
        g_hasDeleteMessage = false;

        btnDelete.txt = KBN.Datas.getArString("Common.Delete");
        btnBlock.txt = KBN.Datas.getArString("Common.Block");
        // Optional buttons are null-checked before handlers are wired. btnBlock, btnDelete,
        // btnBack, btnNext and btnPre are assumed present.
        if(this.btnFwd){
            this.btnFwd.OnClick = Forward;
            this.btnFwd.txt = KBN.Datas.getArString("MessagesModal.FWD");  
        }
        
        if(this.btnReply)
        		{
        	this.btnReply.txt = KBN.Datas.getArString("Common.Reply");
        	this.btnReply.OnClick = handleReplyBtn;
        }
        
        this.btnBlock.OnClick = handleBlock;
        this.btnDelete.OnClick = handleDelete;
        this.btnBack.OnClick = handleBackBtn;
        this.btnNext.OnClick = nextEmail;
        this.btnPre.OnClick = preEmail;
        if(this.btnAccept){
        	this.btnAccept.txt = KBN.Datas.getArString("Alliance.InviteAccept");
        	
        	this.btnAccept.OnClick = OnAccept;
        }
        if(this.btnRefuse){
        	this.btnRefuse.txt = KBN.Datas.getArString("Alliance.InviteRefuse");
        	
        	this.btnRefuse.OnClick = OnRefuse;
        }
        if(this.btnInviteBlock){
        	this.btnInviteBlock.txt = KBN.Datas.getArString("Alliance.InviteBlock");
        	
        	this.btnInviteBlock.OnClick = handleBlock;
        }
    }
    
    protected override void handleDelete(){}
    
    protected override void Forward(){}
    
    protected override void OnAccept(){}
    protected override void OnRefuse() {}
    
    protected int g_userId;
    protected string g_messageId;
    
    protected override void handleBlock() {
        // Blocking is skipped when the other user's id equals Datas.instance().tvuid().
        if (g_userId == Datas.instance().tvuid()) return;

        ConfirmDialog con = MenuMgr.getInstance().getConfirmDialog();
        {
            con.setLayout(600, 360);
            con.setTitleY(60);
            con.setContentRect(70, 140, 0, 260);
            con.setDefaultButtonText();
        }
        MenuMgr.getInstance().PushConfirmDialog(
            KBN.Datas.getArString("Common.BlockUser"),
            string.Empty,
            sureToBlockUser
        );

    }

    void sureToBlockUser() {
        // The message id, user id and display name come from the current header fields.
        // successBlock runs when the block call succeeds.
        UserSetting.getInstance().BlockUser(g_messageId, g_userId, g_header["displayName"].Value as string, new CallableAction(successBlock), null);
    }

    /// <summary>
    /// Closes this view, shows a toast, pops the top menu, then resets the list's page info and
    /// current page.
    /// </summary>
    protected override void successBlock(object data) {
        EmailMenu.getInstance().PopSubMenu();
        MenuMgr.getInstance().PushMessage(KBN.Datas.getArString("ToastMsg.BlockSuccess"));
        MenuMgr.getInstance().PopMenu(string.Empty);
        EmailMenu.getInstance().resetPageInfor();
        EmailMenu.getInstance().resetMessageCurPage();
    }

    protected override string GetDetailContent()
    {
        return string.Empty;
    }

    /// <summary>
    /// Runs only for invitations. Accept, refuse and invite-block become blue only when the list is
    /// INBOX_TYPE2.
    /// </summary>
    protected override void UpdateButtonState()
    {
        if (_MessageType != 1) return;
        btnAccept.EnableBlueButton(g_type == EmailMenu.INBOX_TYPE2);

        btnRefuse.EnableBlueButton(g_type == EmailMenu.INBOX_TYPE2);

        btnInviteBlock.EnableBlueButton(g_type == EmailMenu.INBOX_TYPE2);
    }

}
