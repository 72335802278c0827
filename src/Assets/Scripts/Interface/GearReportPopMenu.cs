/*
 * Builds a battle-report popup that compares the player's knight with an enemy knight, both read
 * from the GearReport singleton. GearReportPopMenu owns the two knight photos, a divider line and
 * a two-tab control, and hands its serialized gear widgets to the shared GearItems singleton.
 * GearDataReport and GearKnightReport are tab contents that follow the same Init, OnPush,
 * Update/Draw and OnPopOver cycle. GearDataReport runs each side's Arms through Calculate and then
 * Format, subtracts the enemy totals with Minus and shows the result in a GearTroopTable.
 * GearKnightReport binds the two knights to viewports. Each OnPush returns early when either
 * knight is null, which leaves earlier bindings in place.
 */
using System;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;
using NGUI = UnityEngine.GUI;//洗掉MonoDevelop的一个巨型Warning

[System.Serializable]
public class GearDataReport : TabContentUIObject 
{
	public GearTroopTable table;
	
	public override void Init()
	{
		table.Init();
		// The headings are set after table.Init, because that call initializes these labels.
		table.attack.txt = KBN.Datas.getArString("Gear.EquipmentAttributeAttack");
		table.life.txt = KBN.Datas.getArString("Gear.EquipmentAttributeLife");
		table.speed.txt = KBN.Datas.getArString("Gear.EquipmentAttributeSpeed");
		table.load.txt = KBN.Datas.getArString("Gear.EquipmentAttributeLoad");
		table.deattack.txt = KBN.Datas.getArString("Gear.EquipmentAttributeDeAttack");
		table.delife.txt = KBN.Datas.getArString("Gear.EquipmentAttributeDeLife");
	}
	
	public override void OnPush(object param)
	{
		Knight self=GearReport.Instance().Self;
		Knight enemy=GearReport.Instance().Enemy;
		if(self==null) return;
		if(enemy==null) return;
		
		// a holds the player's totals and b the enemy's. Assigning Datas makes the table rebuild
		// its rows at once through its setter.
		var a=GearReport.Instance().Format(GearReport.Instance().Calculate(self.Arms));
		var b=GearReport.Instance().Format(GearReport.Instance().Calculate(enemy.Arms));
		table.Datas=GearReport.Instance().Minus(a,b);
		table.OnPush();
	}
	
	public override void OnPop(){}
	public override void OnPopOver()
	{
		// Releases the rows the table created for the last report.
		table.DestroyResource();
	}
	public override void OnSelect(){}
	
	public override void Update()
	{
		table.Update();
	}
	
	public override int Draw()
	{
		table.Draw();
		return 0;
	}
}



[System.Serializable]
public class GearKnightReport : TabContentUIObject 
{
	public KnightViewPort selfview;
	public KnightViewPort enemyview;
	
	public override void Init()
	{
		selfview.Init();
		enemyview.Init();
	}
	
	public override void Update()
	{
		selfview.Update();
		enemyview.Update();
	}
	
	public override int Draw()
	{
		selfview.Draw();
		enemyview.Draw();
		return 0;
	}
	
	public override void OnPush(object param)
	{
		Knight self=GearReport.Instance().Self;
		Knight enemy=GearReport.Instance().Enemy;
		if(self==null) return;
		if(enemy==null) return;
		// This return also comes before selfview is assigned, so neither viewport gets a new
		// knight in that case.
		if(enemy.IsIDValid()==false)return;//若為超出考慮範疇的NPC，則隱藏。
		
		selfview.TheKnight=self;
		enemyview.TheKnight=enemy;
	}
	
	public override void OnPop(){}
	public override void OnPopOver(){}
	public override void OnSelect(){}
}



[System.Serializable]
public class GearReportPopMenu : PopMenu
{	
	public KnightPhoto selfPhoto;
	public KnightPhoto enemyPhoto;

	public GearScrollViewItem item;
	public Button backgroundButton;
	public Label weaponImage;
	
	public StarLevel star;
	public StoneItem stoneItem;
	public	Label	number;
	public	FlashLabel flash;
	
	public	TabControl	tabControl;
	public Label line;
	
	public override void Init()
	{
		// base.Init runs first so the menu frame exists before the child widgets and shared gear
		// items are set up.
		base.Init();
		InitGearItems();
		line.Init();
		line.mystyle.normal.background = TextureMgr.instance().LoadTexture("between line_list_small",TextureType.DECORATION);
		selfPhoto.Init();
		enemyPhoto.Init();
		InitTabControl();
		
		// Index 0 and index 1 are the two tabs. normal is the idle background and onNormal the
		// selected one. These need InitTabControl to have run and the toolbar to have at least two
		// styles.
		tabControl.toolBar.styles[0].normal.background = TextureMgr.instance().LoadTexture( "tab_big_Paper_normal", TextureType.BUTTON );
		tabControl.toolBar.styles[1].normal.background = TextureMgr.instance().LoadTexture( "tab_big_Paper_normal", TextureType.BUTTON );
		tabControl.toolBar.styles[0].onNormal.background = TextureMgr.instance().LoadTexture( "tab_big_Paper_down", TextureType.BUTTON );
		tabControl.toolBar.styles[1].onNormal.background = TextureMgr.instance().LoadTexture( "tab_big_Paper_down", TextureType.BUTTON );
	}
	
	/// <summary>
	/// Copies this menu's serialized template widgets into the GearItems singleton. Init is called
	/// last so it sees every field already assigned.
	/// </summary>
	void InitGearItems()
	{
		KBN.GearItems.Instance().item=item;
		KBN.GearItems.Instance().backgroundButton=backgroundButton;
		KBN.GearItems.Instance().weaponImage=weaponImage;
		KBN.GearItems.Instance().stoneItem=stoneItem;
		KBN.GearItems.Instance().star=star;
		KBN.GearItems.Instance().number=number;
		KBN.GearItems.Instance().flash=flash;
		KBN.GearItems.Instance().Init();
	}
	
	void InitBackground()
	{
		bgMiddleBodyPic = TextureMgr.instance().BackgroundSpt().GetTile("ui_paper_bottomEmail");
	}
	
	void InitTabControl()
	{
		tabControl.Init();
		// The label order fixes the tab order: index 0 is our general and index 1 is the enemy
		// general.
		string[]a=new string[2];
		a[0]=KBN.Datas.getArString("Gear.BattleReportOurGeneral");
		a[1]=KBN.Datas.getArString("Gear.BattleReportEnemyGeneral");
		tabControl.ToolBarNames=a;
	}
	
	public override void DrawBackground()
	{
		base.DrawBackground();
	}
	
	public override void Update()
	{
		base.Update();
		selfPhoto.Update();
		enemyPhoto.Update();
		line.Update();
		tabControl.Update();
	}
	
	public override int Draw()
	{
		base.Draw();
		return 0;
	}
	
	public override void DrawItem()
	{
		//谨慎使用GUI.BeginGroup();
		tabControl.Draw();
		selfPhoto.Draw();
		enemyPhoto.Draw();
		line.Draw();
	}
	
	public override void OnPush(object hash)
	{	
		// The tab control is pushed before the null checks, so the tabs receive hash even when a
		// knight is missing.
		tabControl.OnPush(hash);
		Knight self=GearReport.Instance().Self;
		Knight enemy=GearReport.Instance().Enemy;
		// The enemy is flagged as not owned before the self check, so the flag is set even if self
		// is null.
		if(enemy!=null) enemy.isMyKnight = false;
		if(self==null) return;
		if(enemy==null) return;
		
		selfPhoto.TheKnight=self;
		enemyPhoto.TheKnight=enemy;
	}
	
	public override void OnPopOver()
	{
		tabControl.OnPopOver();
		// Lets the shared gear items release what they built from this menu's templates.
		KBN.GearItems.Instance().OnPopOver();
	}
	
	public override void OnPop()
	{
		tabControl.OnPop();
	}
	
}
