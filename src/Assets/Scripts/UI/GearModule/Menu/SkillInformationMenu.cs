/*
 * Full-screen help menu that lists the base gear skills under a description chosen by the MenuType
 * passed on push. Init builds the wood background and a cloned menu head whose back button pops
 * the menu. It also sets the localized column headers and registers the menu with GestureManager
 * for touches. OnPush stores the type, stacks description, headers and scroll list vertically,
 * fills the list from GearManager and scrolls to the top. OnPopOver clears the list and destroys
 * the cloned head.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SkillInformationMenu : Menu , ITouchable
{
	public ScrollList view;
	
	public MenuHead baseMenuHead;
	
	public Button close;
	
	public SkillInformationItem item;
	
	public Label attribute;
	public Label benifit;
	public Label type;
	
	/// <summary>
	/// Picks which help text AutoLayout shows; the value arrives boxed as the OnPush parameter.
	/// </summary>
	[System.Serializable]
	public enum MenuType
	{
		Knight,Grade,Strenthen
	}
	
	private MenuType menuType;
	
	public Label description;
	
	private MenuHead mMenuHead;
	
	private Rect mAbsoluteRect;
	private Action<ITouchable> mActivated;
	private Boo.Lang.ICallable receiverActivated;

	public override void Init()
	{
		base.Init ();
		InitBackground();
		InitMenuHead();
		attribute.Init();
		benifit.Init();
		type.Init();
		attribute.txt = KBN.Datas.getArString("Gear.AttributeIcon");
		benifit.txt = KBN.Datas.getArString("Gear.BenefitTroops");
		type.txt = KBN.Datas.getArString("Gear.AttributeType");
		
		SetTitle( KBN.Datas.getArString("Gear.EquipmentAttributeTitle"));
		
		InitAbsoluteRect();
			
		description.Init();
		
		GestureManager.Instance().RegistTouchable(this);
	}
	
	private void InitBackground()
	{
		m_color = new Color(1f,1f,1f,1f);
		bgStartY = 70;
		Texture2D _texture2D = TextureMgr.instance().LoadTexture("ui_bg_wood",TextureType.BACKGROUND);
		bgMiddleBodyPic = TileSprite.CreateTile(_texture2D, "ui_bg_wood");
	}
		
	private void InitMenuHead()
	{
		// Instantiate makes a copy, so the edits below leave baseMenuHead unchanged; OnPopOver
		// destroys this copy.
		mMenuHead = (MenuHead)UnityEngine.Object.Instantiate( baseMenuHead );
		mMenuHead.Init();
		// Keeps the back tile's x, width and height and only moves it to y = 0.
		this.mMenuHead.backTile.rect = new Rect( this.mMenuHead.backTile.rect.x, 0 ,this.mMenuHead.backTile.rect.width, this.mMenuHead.backTile.rect.height );
		this.mMenuHead.leftHandler = menuLeftHandler;
	}
	
	private void menuLeftHandler()
	{
		MenuMgr.getInstance().PopMenu("");
	}
	
	/// <summary>
	/// Sets the title.
	/// </summary>
	/// <param name='title'>
	/// Title.
	/// </param>
	public override void SetTitle(string title)
	{
		this.mMenuHead.l_title.txt = title;
	}
	
	public override void Update()
	{
		view.Update();
		description.Update();
	}

	/// <summary>
	/// Draw this instance.
	/// </summary>
	public override int Draw()
	{
		base.Draw();
		return 0;
	}
	
	public override void DrawBackground ()
	{
		mMenuHead.Draw();
		DrawMiddleBg();
	}
	
	public override void DrawItem()
	{
		description.Draw();
		view.Draw();
		attribute.Draw();
		benifit.Draw();
		type.Draw();
		
		frameTop.Draw();
		DrawInterface();
	}
	
	/// <summary>
	/// Raises the push event.
	/// </summary>
	public override void OnPush (object hash)
	{				
		base.OnPush (hash);
		
		// The hash must be a boxed MenuType, or the unboxing cast throws InvalidCastException.
		menuType = (MenuType)hash;
		description.txt = string.Empty;
		// AutoLayout must run before the list is filled, because it sets the view's y and height
		// that AutoLayout on the view then works within.
		AutoLayout();
		
		view.Init(item);
		Read();
		
		
		view.AutoLayout();
		view.MoveToTop();
	}
		

	private void Read()
	{
		System.Collections.Generic.List<int> result = GearManager.Instance().GetBaseSkills();
		// When GearManager returns null, the list is neither cleared nor refilled.
		if( result == null )
		{ return; }		
		DestroyResources();
		// The skill ids are copied one by one into a UnityScript Array, the type view.SetData
		// receives.
		UnityScript.Lang.Array list = new UnityScript.Lang.Array();
		for( int i = 0; i < result.Count; i++ )
		{
			list[i] = result[i];
		}
		view.SetData(list);
	}
	
	public override void AutoLayout()
	{
		// Any value outside the three cases keeps the empty text set in OnPush.
		switch( menuType )
		{
		case MenuType.Knight:
				description.txt = KBN.Datas.getArString("IngameHelp.Gear_Text1") + "\n" + "\n" + KBN.Datas.getArString("IngameHelp.Gear_Text2") ;
			break;
		case MenuType.Grade:
				description.txt = KBN.Datas.getArString("IngameHelp.Gear_Text3");
			break;
		case MenuType.Strenthen:
				description.txt = KBN.Datas.getArString("IngameHelp.Gear_Text4");
			break;
		}
		// Example: description at y 100 with text height 60 puts the headers at y 190; a header
		// height of 20 puts the list at y 220 with height 960 − 220 = 740.
		int txtHeight = description.GetTxtHeight();
		attribute.rect.y = description.rect.y + txtHeight + 30;
		benifit.rect.y = attribute.rect.y;
		type.rect.y = attribute.rect.y;
		
		txtHeight = attribute.GetTxtHeight();
		view.rect.y = attribute.rect.y + txtHeight + 10;
		view.rect.height = 960 - view.rect.y;
	}
		
	/// <summary>
	/// Raises the pop over event.
	/// </summary>
	public override void OnPopOver ()
	{
		DestroyResources();
		UIObject.TryDestroy(mMenuHead);
	}
	
	private void DestroyResources()
	{
		view.Clear();
	}
	
	/// <summary>
	/// Raises the pop event.
	/// </summary>
	public override void OnPop ()
	{
	}
#region Interface Implementation
	 
	public override string GetName ()
	{	
		return string.Empty;
	}
	
	public override bool IsVisible ()
	{
	    return this.visible;
	}
	
	#endregion
	
	#region ITouchable
	
	void InitAbsoluteRect()
	{
		mAbsoluteRect = new Rect(0, 0, 640, 960);
	}
	
	public override Rect GetAbsoluteRect()
	{
		return mAbsoluteRect;
	}
	
	public override int GetZOrder()
	{
		return 1000;
	}
	
	public override void SetTouchableActiveFunction (Action<ITouchable> Activated)
	{
		this.mActivated = Activated;
	}
	
	void DrawInterface()
	{
		if (mActivated != null) mActivated(this);
		if (null != receiverActivated) receiverActivated.Call(new object[]{ this });
	}
	
	#endregion
}
