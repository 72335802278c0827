/*
 * Builds fake data and on-screen guide widgets for fte flows. NewFteFakeDatasMgr registers one
 * callback per menu with NewFteMgr; each callback inserts fake knights, gear arms or items tagged
 * with the fte id, and TrimFteFakeDatas later removes whatever carries that id. NewFteFlagIcon,
 * NewFteGuideArrow and NewFteHighlightBorder register with NewFteDisplayMgr to follow a traced
 * control, and respectively place a tap icon, a rocking arrow or a pulsing border on it.
 * NewFteLocalServer reads canned results from a local JSON text asset, keeps them sorted by fte
 * id, and answers lookups by id and php name. Both singletons are built lazily and discarded on
 * game restart through a registered callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using KBN;

//需要展示一些动态假数据的构建逻辑,特点:
//1.依赖于一些基础游戏数据mgr的存在(GearManager,GeneralDatas,...)
//2.调用的注入操作通过NewFteMgr注入函数到对应ftemenu上,因而这类的注入一般会挂在具体的菜单开启时候
//3.为了方便一些Runtime临时数据的trim,预先留好trim接口
//Notice:主要给不在同一个动态管理池里的同构界面使用
//do not use static initial here
[Serializable]
public class NewFteFakeDatasMgr
{
	/// <summary>
	/// Lazily created singleton that the restart callback registered in Instance sets back to null,
	/// so the next call builds a fresh one.
	/// </summary>
	[NonSerialized]
	static NewFteFakeDatasMgr	instance;
	
	/*
	functions
	*/
	NewFteFakeDatasMgr()
	{
	}
	public static NewFteFakeDatasMgr Instance()
	{
		if( null == instance )
		{
			instance = new NewFteFakeDatasMgr();
			instance.Init();
			
			// The delegate reads the static field when the restart runs, so it frees whichever
			// instance is current at that moment.
			GameMain.instance().resgisterRestartFunc( new Action( delegate() { instance.Free(); instance = null; } ) );
		}
		return instance;
	}
	public virtual void Init()
	{
		InitVariables();
	}
	

	void Free()
	{
	}
	void InitVariables()
	{
	}
	
	/// <summary>
	/// Each registered callback receives an fte id and a data object, and returns false when it
	/// applied nothing.
	/// </summary>
	public virtual void InitDataTransmits()
	{
		RegisterGeneralMenuTransimits();
		RegisterGearMenuTransimits();
		RegisterArmMenuTransimits();
	}
	
	void RegisterGeneralMenuTransimits()
	{
		//重构,需要仿造实际的distribute函数实现基础数据信息填充
		NewFteMgr.Instance().RegisterDataTransmit( "GeneralMenu", typeof(NewFteConditionMenu), new NewFteTransmitCallable( delegate( int fteId, object data ) { 
			// No knights are injected unless the gear system is both open and unlocked; returning
			// false tells the caller that nothing was applied.
			if( !GearSysController.IsOpenGearSys() || !GearSysController.IsGearSysUnlocked() )
				return false;
			
			// The data must be a NewFteRewards; null or any other type makes the callback return
			// false.
			NewFteRewards rewards = data as NewFteRewards;
			if( null == rewards )
				return false;
			
			if( null != rewards.knightDatas )
			{
				for( int i = 0; i < rewards.knightDatas.Count; i++ )
				{
					HashObject knightHo = NewFteRewards.FakeKnight( rewards.knightDatas[i] );
					// Tagging each fake knight with belongFteId is what lets TrimFakeKnights find
					// and remove it later.
					knightHo["belongFteId"] = new HashObject( fteId );
					General.instance().InsertFteKnight( knightHo );
				}
			}
			return true;
		} ) );
	}
	
	void RegisterGearMenuTransimits()
	{
		// Unlike the GeneralMenu callback, this one performs no gear-system open or unlock check.
		NewFteMgr.Instance().RegisterDataTransmit( "GearMenu", typeof(NewFteConditionMenu), new NewFteTransmitCallable( delegate( int fteId, object data ) { 
			NewFteRewards rewards = data as NewFteRewards;
			if( null == rewards )
				return false;
			
			if( null != rewards.gearDatas )
			{
				for( int i = 0; i < rewards.gearDatas.Count; i++ )
				{
					// gearCount is a number of copies: an entry with gearCount 3 adds three
					// separate fake arms, each tagged with fteId, and a count of zero or less adds
					// none.
					for( int j = 0; j < rewards.gearDatas[i].gearCount; j++ )
					{
						Arm fakeArm = NewFteRewards.FakeGearArm( rewards.gearDatas[i] );
						fakeArm.belongFteId = fteId;
						GearManager.Instance().GearWeaponry.AddArm( fakeArm );
					}
				}
				// Knights are inserted only inside the gearDatas branch, so when gearDatas is null
				// the knight list is skipped even if it is present.
				if( null != rewards.knightDatas )
				{
					for( int i = 0; i < rewards.knightDatas.Count; i++ )
					{
						HashObject knightHo = NewFteRewards.FakeKnight( rewards.knightDatas[i] );
						knightHo["belongFteId"] = new HashObject( fteId );
						General.instance().InsertFteKnight( knightHo );
					}
				}
			}
			return true;
		} ) );
	}
	
	void RegisterArmMenuTransimits()
	{
		// This callback injects items and gear but no knights.
		NewFteMgr.Instance().RegisterDataTransmit( "ArmMenu", typeof(NewFteConditionMenu), new NewFteTransmitCallable( delegate( int fteId, object data ) {
			NewFteRewards rewards = data as NewFteRewards;
			if( null == rewards )
				return false;
			
			if( null != rewards.itemDatas )
			{
				// The fte id is passed with each item so that TrimFakeItems can find the item
				// again and subtract its fake count.
				for( int i = 0; i < rewards.itemDatas.Count; i++ )
					MyItems.instance().AddFteFakeItem( rewards.itemDatas[i].itemId, rewards.itemDatas[i].itemCount, fteId );
			}
			if( null != rewards.gearDatas )
			{
				for( int i = 0; i < rewards.gearDatas.Count; i++ )
				{
					for( int j = 0; j < rewards.gearDatas[i].gearCount; j++ )
					{
						Arm fakeArm = NewFteRewards.FakeGearArm( rewards.gearDatas[i] );
						fakeArm.belongFteId = fteId;
						GearManager.Instance().GearWeaponry.AddArm( fakeArm );
					}
				}
			}
			return true;
		} ) );
	}
	
	//belongFteId情形理论上不会同时绑定多个eventlist,在整体过程推进时，仅会处于一个具体的event
	public virtual void TrimFteFakeDatas( int fteId )
	{
		// Removes fake knights and arms carrying fteId, then clears fake items in the five
		// inventory categories listed below; items in other categories are not trimmed.
		TrimFakeKnights( fteId );
		TrimFakeGears( fteId );
		
		MyItems.Category[] categs = new MyItems.Category[]{ MyItems.Category.MATERIAL, MyItems.Category.GEAR_ATTACH, MyItems.Category.GEAR_PARTS, MyItems.Category.GEAR_ADVANCED_METAL, MyItems.Category.GEAR_RARE_METAL };
		for( int i = 0; i < categs.Length; i++ )
			TrimFakeItems( fteId, (int)categs[i] );
	}
	
	void TrimFakeKnights( int fteId )
	{
		UnityScript.Lang.Array knightDats = General.instance().getGenerals();
		
		int idx = 0;
		// Matches are collected first and removed in a second loop, so the generals array is not
		// edited while it is being scanned.
		UnityScript.Lang.Array delKnights = new UnityScript.Lang.Array();
		for( idx = 0; idx < knightDats.Count; idx++ )
		{
			HashObject gen = knightDats[idx] as HashObject;
			// Knights without a belongFteId key are left alone; the value is converted to an int
			// before it is compared.
			if( null != gen["belongFteId"] )
			{
				int tFteId = _Global.INT32( gen["belongFteId"] );
				if( tFteId == fteId )
					delKnights.Add( gen );
			}
		}
		
		for( idx = 0; idx < delKnights.Count; idx++ )
			General.instance().RemoveFteKnight( (HashObject)delKnights[idx] );
		delKnights.Clear();
		
		// This runs after every trim, even when no knight matched.
		GearData.Instance().SetKnightSequence();
	}
	
	void TrimFakeItems( int fteId, int itemCategory )
	{
		List<InventoryInfo> infolist = MyItems.instance().GetList( (MyItems.Category)itemCategory );
		
		int idx = 0;
		UnityScript.Lang.Array delItems = new UnityScript.Lang.Array();
		for( idx = 0; idx < infolist.Count; idx++ )
		{
			InventoryInfo itemInfo = infolist[idx] as InventoryInfo;
			if( null != itemInfo && itemInfo.belongFteId == fteId )
			{
				// Every matching item loses its tag (set to -1). Only items with fteFakeCount
				// above zero are then reduced by that count, so fteFakeCount 2 subtracts 2 from
				// the stack.
				itemInfo.belongFteId = -1;
				if( itemInfo.fteFakeCount > 0 )
					delItems.Add( itemInfo );
			}
		}
		for( idx = 0; idx < delItems.Count; idx++ )
			MyItems.instance().subtractItem( ((InventoryInfo)delItems[idx]).id, ((InventoryInfo)delItems[idx]).fteFakeCount );
		delItems.Clear();
	}
	
	void TrimFakeGears( int fteId )
	{
		List<Arm> arms = GearManager.Instance().GearWeaponry.GetArms();
		int idx = 0;
		UnityScript.Lang.Array tempArms = new UnityScript.Lang.Array();
		for( idx = 0; idx < arms.Count; idx++ )
		{
			Arm itArm = arms[idx];
			// Arms are collected here and removed in a separate loop, so the list is not edited
			// mid-scan if GetArms returns the live collection.
			if( null != itArm && itArm.belongFteId == fteId )
				tempArms.Add( itArm );
		}
		for( idx = 0; idx < tempArms.Count; idx++ )
			GearManager.Instance().GearWeaponry.RemoveArm( tempArms[idx] as Arm );
		tempArms.Clear();
	}
}

/// <summary>
/// Wraps a typed Func as a Boo ICallable so it can be handed to NewFteMgr.RegisterDataTransmit.
/// Call reads args[0] as the int fte id and args[1] as the payload, and returns the boxed bool.
/// </summary>
class NewFteTransmitCallable : Boo.Lang.ICallable
{
	Func<int, object, bool> transmit;
	
	public NewFteTransmitCallable( Func<int, object, bool> transmit )
	{
		this.transmit = transmit;
	}
	
	public object Call( object[] args )
	{
		return transmit( _Global.INT32( args[0] ), args[1] );
	}
}

/// <summary>
/// Icon centred on one tab of a traced ToolBar that invokes a done delegate when it is touched.
/// </summary>
[Serializable]
public class NewFteFlagIcon : UIObject
{
	public Label iconLabel;
	
	UIObject uiObject;
	int tabIndex = -1;
	
	Boo.Lang.ICallable touchDoneDel;

	public override void Init()
	{
		base.Init();
		
		// The screen rect is needed because Update hit-tests touches against iconLabel.ScreenRect.
		iconLabel.NeedScreenRect = true;
		
		InitVariables();
	}
	
	void InitVariables()
	{
		tabIndex = -1;
		uiObject = null;
	}
	
	public override int Draw()
	{
		if( !visible )
			return 0;
		
		prot_calcScreenRect();
		
		iconLabel.Draw();
		return 0;
	}
	
	public override void Update()
	{
		if( !visible )
			return;
		
		if( NewFteDisplayMgr.IsTouched() )
		{
			Vector2 mPos = Input.mousePosition;
			// Input.mousePosition has its origin at the bottom left and GUI rects at the top left,
			// so y is flipped; on a 640-high screen a mouse y of 100 becomes 540.
			mPos.y = Screen.height - mPos.y;
			if( iconLabel.ScreenRect.Contains( mPos ) )
			{
				if( null != touchDoneDel )
					touchDoneDel.Call( new object[0] );
			}
		}
	}
	
	public override void SetTraceObject( UIObject uiObj )
	{
		if( null == uiObj )
			return;
		
		uiObject = uiObj;
		NewFteDisplayMgr.Instance().AddTracerGetRect( uiObj, this );
	}
	
	public override void SetTraceToolbarIndex( int index )
	{
		tabIndex = index;
	}
	
	void GetTraceRect( Rect traceRect )
	{
		// Only ToolBar targets position the icon; any other traced object leaves it where it is.
		if( null != uiObject && null != (uiObject as ToolBar) )
			CalcTraceToolbar( uiObject as ToolBar, traceRect );
	}
	
	void CalcTraceToolbar( ToolBar toolbar, Rect traceRect )
	{
		// -1 means SetTraceToolbarIndex has not picked a tab, so the icon is not moved.
		if( tabIndex == -1 )
			return;
		
		int space = 2;
		// Splits the width evenly after the 2-unit gaps and truncates the result. With width 400
		// and 4 tabs, (400-6)/4 = 98.5 becomes 98; tab 2 then starts at x+200 and its centre is
		// x+249.
		int tabWidth = (int)( ( traceRect.width - space * ( toolbar.toolbarStrings.Length - 1 ) ) / toolbar.toolbarStrings.Length );
		float tabPosStartX = traceRect.x + tabIndex * tabWidth + tabIndex * space;
		Vector2 tabCenter = new Vector2( tabPosStartX + 0.5f * tabWidth, traceRect.y + 0.5f * traceRect.height );
		
		iconLabel.rect.x = tabCenter.x - 0.5f * iconLabel.rect.width;
		iconLabel.rect.y = tabCenter.y - 0.5f * iconLabel.rect.height;
	}
	
	public override void SetDoneDelegate( Boo.Lang.ICallable del )
	{
		touchDoneDel = del;
	}
}

//引导箭头,支持上下左右四个方向的位移动效
[Serializable]
public class NewFteGuideArrow : UIObject
{
	/// <summary>
	/// Arrow placed on one side of a traced control according to arrowLayout, then rocked along a
	/// single axis by Update. An unknown layout string gets no texture, is placed at 0,0 and does
	/// not rock.
	/// </summary>
	public Label arrow;
	
	readonly float RockVerticalDis		= 10.0f;
	readonly float RockHorizontalDis	= 10.0f;
	readonly int AnimDirPositive		= 0;
	readonly int AnimDirNegative		= 1;
	bool	isAnimPlaying;
	
	/// <summary>
	/// Rocking speed in rect units per second; over the 10-unit range one sweep takes about 0.67 s.
	/// </summary>
	float	rockSpeed					= 15.0f;
	float	startPos					= 8.0f;
	float	endPos						= 8.0f;
	float	currPos						= 8.0f;
	int		animDir						= -1;
	
	NewFteDisplayData	displayData;
	Vector2 lastTracePos				= new Vector2( 0, 0 );
	
	public override void Init()
	{
		base.Init();
		
		InitVariables();
	}
	
	void InitVariables()
	{
		isAnimPlaying	= false;
		startPos		= 0;
		endPos			= 0;
		currPos			= 0;
		animDir			= -1;
		displayData		= null;
		lastTracePos	= new Vector2( 0, 0 );
	}
	
	public override int Draw()
	{
		if( !visible )
			return 0;
		
		arrow.Draw();
		return 0;
	}
	
	public override void Update()
	{
		// Only the axis that matches the layout is driven; the other coordinate keeps the value
		// set by CalcRectByLayout.
		if( isAnimPlaying && null != displayData )
		{
			string layout = displayData.arrowLayout;
			if( layout == "Upwards" || layout == "Downwards" )
				arrow.rect.y = CalcCurrRockVal();
			else if( layout == "Leftwards" || layout == "Rightwards" )
				arrow.rect.x = CalcCurrRockVal();
		}
	}

	public override object Data//NewFteDisplayData
	{
		set
		{
			displayData = value as NewFteDisplayData;
			// Without a traced object the arrow keeps its old rect and its animation, even though
			// displayData has already been replaced.
			if( null == displayData.traceObj )
				return;
			
			Rect traceRect = displayData.traceObj.ScreenRect;
			NewFteDisplayMgr.Instance().AddTracerGetRect( displayData.traceObj, this );
			
			Texture2D arrTex = GetTextureByLayout( displayData.arrowLayout );
			arrow.rect = CalcRectByLayout( displayData.arrowLayout, arrTex, traceRect );
			StartDisplacementAnim();
			
			GearSysHelpUtils.SetLabelTexture( arrow, arrTex );
		}
	}
	
	void GetTraceRect( Rect traceRect )
	{
		if( null == displayData )
			return;
		
		// The rect is recomputed only when the traced position moves, and the rock restarts from
		// the new base; a change in size alone is ignored. The arrow's current width and height
		// are reused rather than reloading the texture.
		if( !new Vector2( traceRect.x, traceRect.y ).Equals( lastTracePos ) )
		{
			arrow.rect = CalcRectByLayout( displayData.arrowLayout, new Vector2( arrow.rect.width, arrow.rect.height ), traceRect );
			StartDisplacementAnim();
			lastTracePos = new Vector2( traceRect.x, traceRect.y );
		}
	}
	
	float CalcCurrRockVal()
	{
		// Ping-pongs between startPos and endPos, clamping at each end and flipping animDir. From
		// 100 at speed 15, a 0.1 s frame moves currPos to 101.5.
		if( animDir == AnimDirPositive )
		{
			currPos += Time.deltaTime * rockSpeed;
			if( currPos >= endPos )
			{
				currPos = endPos;
				animDir = AnimDirNegative;
			}
		}
		else if( animDir == AnimDirNegative )
		{
			currPos -= Time.deltaTime * rockSpeed;
			if( currPos <= startPos )
			{
				currPos = startPos;
				animDir = AnimDirPositive;
			}
		}
		return currPos;
	}
	
	void StartDisplacementAnim()
	{
		if( null == displayData )
			return;
		
		isAnimPlaying = true;
		
		string layout = displayData.arrowLayout;
		// An Upwards arrow sits below its target because GUI y grows downward, so it rocks from
		// its base to 10 units further away. Downwards mirrors this above the target, rocking
		// between 10 units away and its base.
		if( layout == "Upwards" )
		{
			startPos	= arrow.rect.y;
			endPos		= arrow.rect.y + RockVerticalDis;
			animDir		= AnimDirPositive;
		}
		else if( layout == "Downwards" )
		{
			startPos	= arrow.rect.y - RockVerticalDis;
			endPos		= arrow.rect.y;
			animDir		= AnimDirPositive;
		}
		else if( layout == "Leftwards" )
		{
			startPos	= arrow.rect.x;
			endPos		= arrow.rect.x + RockHorizontalDis;
			animDir		= AnimDirPositive;
		}
		else if( layout == "Rightwards" )
		{
			startPos	= arrow.rect.x - RockHorizontalDis;
			endPos		= arrow.rect.x;
			animDir		= AnimDirPositive;
		}
		// Upwards and Leftwards arrows therefore start at their base, while Downwards and
		// Rightwards arrows start 10 units away from the target.
		currPos = startPos;
	}
	
	void StopDisplacementAnim()
	{
		// Parks the arrow at startPos, which for Downwards and Rightwards is the far end of the
		// range rather than the rect computed by CalcRectByLayout.
		isAnimPlaying = false;
		
		if( null != displayData )
		{
			string layout = displayData.arrowLayout;
			if( layout == "Upwards" || layout == "Downwards" )
				arrow.rect.y = startPos;
			else if( layout == "Leftwards" || layout == "Rightwards" )
				arrow.rect.x = startPos;
		}
	}

	Texture2D GetTextureByLayout( string layout )
	{
		Texture2D tex2D = null;
		if( layout == "Upwards" )
			tex2D = TextureMgr.instance().LoadTexture( "pointing_up", TextureType.FTE );
		else if( layout == "Downwards" )
			tex2D = TextureMgr.instance().LoadTexture( "pointing_down", TextureType.FTE );
		else if( layout == "Leftwards" )
			tex2D = TextureMgr.instance().LoadTexture( "pointing_left", TextureType.FTE );
		else if( layout == "Rightwards" )
			tex2D = TextureMgr.instance().LoadTexture( "pointing_right", TextureType.FTE );
		// Null for any layout other than the four known ones.
		return tex2D;
	}
	
	public static Rect CalcRectByLayout( string layout, Texture2D tex2D, Rect tScreenRect )
	{
		return CalcRectByLayout( layout, new Vector2( tex2D.width, tex2D.height ), tScreenRect );
	}
	
	/// <summary>
	/// Centres the arrow along the edge it points at. Upwards with a target of (100,50,80,40) and a
	/// 20x30 arrow gives x = 100+40-10 = 130 and y = 90, just below the target.
	/// </summary>
	public static Rect CalcRectByLayout( string layout, Vector2 wh, Rect tScreenRect )
	{
		Rect tRect = new Rect( 0,0,1,1 );
		
		tRect.width		= wh.x;
		tRect.height	= wh.y;
		if( layout == "Upwards" )
		{
			tRect.x = tScreenRect.xMin + 0.5f * tScreenRect.width - 0.5f * tRect.width ;
			tRect.y = tScreenRect.yMax;
		}
		else if( layout == "Downwards" )
		{
			tRect.x = tScreenRect.xMin + 0.5f * tScreenRect.width - 0.5f * tRect.width;
			tRect.y = tScreenRect.yMin - tRect.height;
		}
		else if( layout == "Leftwards" )
		{
			tRect.x = tScreenRect.xMax;
			tRect.y = tScreenRect.yMin + 0.5f * tScreenRect.height - 0.5f * tRect.height;
		}
		else if( layout == "Rightwards" )
		{
			tRect.x = tScreenRect.xMin - tRect.width;
			tRect.y = tScreenRect.yMin + 0.5f * tScreenRect.height - 0.5f * tRect.height;
		}
		return tRect;
	}
}

//高亮边框,支持某控件上layer膨胀动效
[Serializable]
public class NewFteHighlightBorder : UIObject
{
	/// <summary>
	/// Border label fitted around a traced control, padded by AutoExtendRange (10 wide and 5 high
	/// in total), and pulsed in size about a fixed centre.
	/// </summary>
	public Label border;
	
	readonly Vector2 AutoExtendRange= new Vector2( 10.0f, 5.0f );
	/// <summary>
	/// Peak scale of the pulse; at speed 0.3 per second, growing from 1.0 to 1.1 takes about 0.33
	/// s.
	/// </summary>
	readonly float AnimScaleRatio	= 1.1f;//基于rect的放大倍数
	readonly int AnimDirPositive	= 0;
	readonly int AnimDirNegative	= 1;
	bool	isAnimPlaying;
	
	float 	speed			= 0.3f;
	float	currAnimScale	= 1.0f;
	Vector2 basicRectSize	= new Vector2( 10, 10 );
	Vector2	rectCenter		= Vector2.zero;
	int		animDir			= -1;
	
	NewFteDisplayData	displayData;
	
	public override void Init()
	{
		base.Init();
		
		InitVariables();
	}
	
	void InitVariables()
	{
		isAnimPlaying = false;
	}
	
	public override int Draw()
	{
		if( !visible )
			return 0;
		
		border.Draw();
		return 0;
	}
	
	public override void Update()
	{
		if( isAnimPlaying )
		{
			if( animDir == AnimDirPositive )//放大
			{
				currAnimScale += Time.deltaTime * speed;
				if( currAnimScale >= AnimScaleRatio )
				{
					currAnimScale = AnimScaleRatio;
					animDir = AnimDirNegative;
				}
			}
			else if( animDir == AnimDirNegative )//缩小
			{
				currAnimScale -= Time.deltaTime * speed;
				if( currAnimScale <= 1 )
				{
					currAnimScale = 1;
					animDir = AnimDirPositive;
				}
			}
			// The size is rebuilt each frame from basicRectSize times the scale and recentred on
			// rectCenter, so the pulse grows evenly on all sides; a 110x45 base at 1.1 becomes
			// 121x49.5.
			border.rect.width	= basicRectSize.x * currAnimScale;
			border.rect.height	= basicRectSize.y * currAnimScale;
			border.rect.x		= rectCenter.x - 0.5f * border.rect.width;
			border.rect.y		= rectCenter.y - 0.5f * border.rect.height;
		}
	}

	public override object Data//NewFteDisplayData
	{
		set
		{
			displayData = value as NewFteDisplayData;
			// With no traced object the border keeps its previous rect and animation state.
			if( null == displayData.traceObj )
				return;
			Rect traceRect = displayData.traceObj.ScreenRect;
			NewFteDisplayMgr.Instance().AddTracerGetRect( displayData.traceObj, this );
			
			// This rect is immediately replaced by AutoExtendRect. StartScaleAnim must follow, so
			// that basicRectSize captures the padded size.
			border.rect = traceRect;
			AutoExtendRect( traceRect );
			StartScaleAnim();
		}
	}
	
	public override void SetTraceObject( UIObject uiObj ) 
	{
		if( null == uiObj )
			return;
		
		Rect traceRect = uiObj.ScreenRect;
		NewFteDisplayMgr.Instance().AddTracerGetRect( uiObj, this );
		border.rect = traceRect;
		
		AutoExtendRect( traceRect );
		StartScaleAnim();
	}
	
	void GetTraceRect( Rect traceRect )
	{
		// Takes the centre and the padded base size from the new trace rect; the next Update
		// applies them while the pulse is playing, so the border follows moves and resizes.
		rectCenter.x	= traceRect.center.x;
		rectCenter.y	= traceRect.center.y;
		
		basicRectSize.x	= traceRect.width + AutoExtendRange.x;
		basicRectSize.y	= traceRect.height + AutoExtendRange.y;
	}
	
	void AutoExtendRect( Rect relRect )
	{
		border.rect.width 	= relRect.width + AutoExtendRange.x;
		border.rect.height 	= relRect.height + AutoExtendRange.y;
		border.rect.x 		= relRect.center.x - 0.5f * border.rect.width;
		border.rect.y 		= relRect.center.y - 0.5f * border.rect.height;
		rectCenter.x		= relRect.center.x;
		rectCenter.y		= relRect.center.y;
	}

	public override void StartScaleAnim()
	{
		// Restarts the pulse at scale 1 and growing. It captures the current border size as its
		// base, so it must run after AutoExtendRect has set the padded rect.
		currAnimScale	= 1.0f;
		animDir			= AnimDirPositive;
		isAnimPlaying	= true;
		
		basicRectSize.x	= border.rect.width;
		basicRectSize.y	= border.rect.height;
	}
	
	public override void StopScaleAnim()
	{
		// Restores the unscaled base size around rectCenter.
		currAnimScale		= 1.0f;
		isAnimPlaying		= false;
		
		border.rect.width	= basicRectSize.x;
		border.rect.height	= basicRectSize.y;
		border.rect.x		= rectCenter.x - 0.5f * border.rect.width;
		border.rect.y		= rectCenter.y - 0.5f * border.rect.height;
	}
}

//服务器反馈结果数据类
//COMMENT:客户端的本地server逻辑是直接对应于phpscriptsvr表项而不是fteclient_1_phpscriptsvr(直接体现相关性功能服内容)，
//逻辑上，端内基本是one fteclient linked with one phpscriptsvr.
//字段上，FteResult.Id、FteResult.PhpName两个字段是无比重要的,尤其是FteResult.PhpName
[Serializable]
public class NewFtePhpResult
{
	/// <summary>
	/// Read from the entry's Id key; the local server sorts on this field and matches it together
	/// with phpName.
	/// </summary>
	public int fteId;
	public string phpName;
	public HashObject resultObj;
	
	public static NewFtePhpResult BuildFromJson( HashObject json )
	{
		// Null input yields a null result instead of an empty object.
		if( null == json )
			return null;
			
		NewFtePhpResult result = new NewFtePhpResult();
		result.ParseJson( json );
		return result;
	}
	void ParseJson( HashObject json )
	{
		fteId		= _Global.INT32( json["Id"] );
		phpName		= _Global.GetString( json["PhpName"] );
		// Results is kept as the raw HashObject and handed back unchanged by GetLocalPhpResult.
		resultObj	= json["Results"];
	}
}

//本地的服务模块,目前已经不做过多的下载过程样式逻辑
[Serializable]
public class NewFteLocalServer
{
	/// <summary>
	/// Lazily created singleton that is freed and cleared through the restart callback, like
	/// NewFteFakeDatasMgr.
	/// </summary>
	[NonSerialized]
	static NewFteLocalServer	instance;
	
	[NonSerialized]
	public const string FtesServerFile = "FteLocalServer";
	
	/// <summary>
	/// Kept sorted by fteId after load; lookups still scan the list linearly.
	/// </summary>
	List<NewFtePhpResult> ftePhpResultList;
	
	/**************************************	Functions	*************************************/
	NewFteLocalServer()
	{
	}
	public static NewFteLocalServer Instance()
	{
		if( null == instance )
		{
			instance = new NewFteLocalServer();
			instance.Init();
			
			GameMain.instance().resgisterRestartFunc( new Action( delegate() { instance.Free(); instance = null; } ) );
		}
		return instance;
	}
	void Init()
	{
		InitVariables();
		// Loading happens inside Init, so the first Instance() call reads and parses the file
		// synchronously.
		LoadFromLocalFile();
	}

	void Free()
	{
	}
	void InitVariables()
	{
		ftePhpResultList = new List<NewFtePhpResult>();
	}
	
	void LoadFromLocalFile()
	{
		//step1.load from file
		TextAsset textAsset = TextureMgr.instance().LoadText( FtesServerFile, "Data/Ftes/" );
		// A missing asset leaves the list empty, so every lookup returns null; an asset that fails
		// to parse throws instead.
		if( null == textAsset )
			return;
		
		//step2.parse from json
		HashObject fteJsonData = JSONParse.defaultInst().Parse( textAsset.text );
		if( null == fteJsonData )
			throw new NullReferenceException( "Cann't parse the file from " + FtesServerFile );
		//step3.load from json data
		LoadFromJson( fteJsonData["Datas"] );
	}
	
	void LoadFromJson( HashObject jsonData )
	{
		_Global.Log( jsonData.ToString() );
		//ftes
		NewFtePhpResult phpResult;
		// Each value under Datas is one result. The keys are only logged; the id comes from each
		// entry's own Id field.
		foreach( DictionaryEntry jsonEnt in jsonData.Table )
		{
			_Global.Log( "jsonEnt.Key: " + jsonEnt.Key.ToString() );
			_Global.Log( "jsonEnt.Value: " + jsonEnt.Value.ToString() );

			phpResult = NewFtePhpResult.BuildFromJson( jsonEnt.Value as HashObject );
			ftePhpResultList.Add( phpResult );
		}
		// Sorts ascending by fteId through subtraction; List.Sort is unstable, so entries with
		// equal ids keep no guaranteed order.
		ftePhpResultList.Sort( delegate( NewFtePhpResult a, NewFtePhpResult b ) {
			return a.fteId - b.fteId;
		} );
	}
	
	public virtual HashObject GetLocalPhpResult( int fteId, string phpName )
	{
		if( null == ftePhpResultList || ftePhpResultList.Count == 0 )
			return null;
		
		for( int i = 0; i < ftePhpResultList.Count; i++ )
		{
			// The first entry matching both fteId and the exact phpName wins, so among duplicate
			// pairs the sort order decides which result is returned.
			if( ftePhpResultList[i].fteId == fteId && ftePhpResultList[i].phpName.Equals( phpName ) )
				return ftePhpResultList[i].resultObj;
		}
		return null;
	}
}
