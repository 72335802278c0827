/*
 * Shows the account-ID offer screen inside the PlayerSetting menu, with the sign-up benefits and
 * the choices to create an ID, log in, go back or continue as a guest. Init sets the localized
 * text, the gem tile and the click handlers. OnPush chooses between the guest button and the back
 * button. Update and OnPush both refresh canCreat from the stored ID. Each choice sends a BI event
 * tagged with the shared BIPosition, then pushes a submenu, pops this submenu or closes the whole
 * menu.
 */
using System;
using Boo.Lang.Runtime;
[Serializable]
public class PrivetorId : SubMenu
{
	public Label logo;
	public Label advertise;
	public Label post;
	public SettingItem creat;
	public SettingItem manageId;
	public Label backLabel;
	public SimpleLabel line;
	public Label privetorDesc;
	public Label bonus1;
	public Label bonus2;
	public Label bonus3;
	public SimpleLabel gem;
	[NonSerialized]
	public static int BIPosition;
	public Button btnContinue;
	private bool canCreat;

	public PrivetorId()
	{
	}

	public override  void Init(ComposedMenu parent)
	{
		base.Init(parent);
		creat.ManualSized = true;
		manageId.ManualSized = true;
		creat.Init();
		manageId.Init();
		creat.SetClickFunc(new Del.DelObjectFunc(CreatId));
		manageId.SetClickFunc(new Del.DelObjectFunc(Login));
		manageId.line.SetVisible(false);
		Datas dataI = Datas.instance();
		privetorDesc.txt = KBN.Datas.getArString("Settings.PrivetorDesc");
		advertise.txt = KBN.Datas.getArString("Settings.SigneBenefit");
		creat.title.txt = KBN.Datas.getArString("Settings.CreatId");
		manageId.title.txt = KBN.Datas.getArString("Settings.IHaveID");
		bonus1.txt = KBN.Datas.getArString("Settings.Register_Benefit1");
		bonus2.txt = KBN.Datas.getArString("Settings.Register_Benefit2");
		bonus3.txt = KBN.Datas.getArString("Settings.Register_Benefit3");
		gem.tile = TextureMgr.instance().BackgroundSpt().GetTile("ad_gems");
		gem.useTile = true;
		btnContinue.txt = KBN.Datas.getArString("Settings.ContinueAsGuest");
		// Continue as guest closes the whole menu through MenuMgr, not only this submenu, and then
		// reports BI code 1.
		btnContinue.OnClick = (System.MulticastDelegate)(new Del.DelVoidFunc(delegate()
{
	MenuMgr.getInstance().PopMenu(string.Empty);
	UnityNet.SendPrivetorBI(BIPosition, 1);
}));
	}

	public override  void DrawItem()
	{
		logo.Draw();
		backLabel.Draw();
		privetorDesc.Draw();
		line.Draw();
		advertise.Draw();
		bonus1.Draw();
		bonus2.Draw();
		bonus3.Draw();
		post.Draw();
		// The create entry is drawn only while no ID is stored, meaning getPrivetorId returns 0.
		if (canCreat){
			creat.Draw();
		}
		manageId.Draw();
		btnBack.Draw();
		gem.Draw();
		btnContinue.Draw();
	}

	public override  void CreatId(object param)
	{
		PlayerSetting player = m_parent as PlayerSetting;
		m_parent.PushSubMenu(player.creatPrivetorIdMenu, param);
		UnityNet.SendPrivetorBI(BIPosition, 3);
	}

	public override  void Login(object param)
	{
		PlayerSetting player = m_parent as PlayerSetting;
		long privetor_id = Datas.instance().getPrivetorId();
		m_parent.PushSubMenu(player.login, param);
		UnityNet.SendPrivetorBI(BIPosition, 4);
	}
    
	public override  void OnPush(object param)
	{
		canCreat = (0L == Datas.instance().getPrivetorId());
		// A param that is true by Boo rules opens the screen in guest mode, with Continue shown
		// and Back hidden. Otherwise Back is shown and Continue is hidden.
		if (RuntimeServices.ToBool(param))
		{
			btnContinue.SetVisible(true);
			btnBack.SetVisible(false);
		} else {
			btnContinue.SetVisible(false);
			btnBack.SetVisible(true);
		}
	}
    
	public override  void Update()
	{
		// This is checked every frame, so the create entry disappears as soon as an ID is saved,
		// for example by a login on the pushed submenu.
		canCreat = (0L == Datas.instance().getPrivetorId());
	}
    
	public override  void DrawBackground()
	{
	}
    
	public override  void DefaultBack(object parram)
	{
		UnityNet.SendPrivetorBI(BIPosition, 5);
		// Back returns to the previous submenu inside the parent menu.
		m_parent.PopSubMenu();
	}
    

}
