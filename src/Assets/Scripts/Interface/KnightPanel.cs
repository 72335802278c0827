/*
 * Shows one knight on a paper-doll panel: a body image, a hand overlay, a ring slot, six gear
 * slots, a portrait, stats and buttons that open a knight information popup. Init must run first,
 * since it builds the draw order, the slot array and any placeholders that Update and Draw read.
 * Setting a different knight drops the old slot items, and each Update rebuilds them from the
 * knight's arms through SwitchItem. OnPopOver releases children, items and placeholders, then
 * destroys the panel.
 */
using System;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;
using Object=UnityEngine.Object;

[System.Serializable]
public class KnightPanel : UIObject {
	
	private Knight knight;
	public Label nakedKnight;
	public Label hand;
	public SimpleLabel ringSlot; //戒指
	public Rect[] KnightArmDestinations;
	public Rect[] KnightArmSensingArea;
	public Label photo;
    public Label attack;
    public Label life;
    public Label leveltxt;
    public Label attacktxt;
    public Label lifetxt;
	public Button detail;
	public Label troop;
	public Label troopTxt;
	public Button detailButton_back;
	/// <summary>
	/// Slot indices in paint order; entry i names the slot painted i-th, and the same mapping pairs
	/// placeholders with real items.
	/// </summary>
	int[] drawSequence;
	/// <summary>
	/// Blank placeholder items that exist only while NewFteMgr reports unfinished FTE steps; entry
	/// i stands for slot drawSequence[i].
	/// </summary>
	GearScrollViewItem[] transitItems;
	GearScrollViewItem[] items;
	[SerializeField]
	Label level;
	[SerializeField]
	protected Label m_starHeroIconFrame;		// 英雄覺醒後的特效光環
	[SerializeField]
	protected Label m_star;						// 英雄覺醒後的星星
	
	
	private void InitItems()
	{
		items = new GearScrollViewItem[6];
	}
	
	private void UpdateItems()
	{
	}
    	/// <summary>
    	/// Slots are painted in drawSequence order, so later slots overlap earlier ones. The hand
    	/// follows slot 0 only when that slot holds an item, because an empty slot is skipped by
    	/// the continue.
    	/// </summary>
    	private void DrawItems()
	{
		// 安全檢查
		if(items == null)
			items = new GearScrollViewItem[6];
		for(int i=0; i<items.Length; i++)
		{
			int item = drawSequence[i];
			if(items[item] == null)
				continue;
			if(items[item] != null)
			{
				items[item].SetRect(KnightArmDestinations[item]);
				items[item].Draw();
			}
			if(item==0) DrawHand();
		}
	}
	
	/// <summary>
	/// A null arm releases any item in the slot. The arm already shown returns early with no
	/// refresh. A different arm replaces the old item with a new one from GearItems. Each real
	/// change calls DisplayChanged so the stat text follows the gear.
	/// </summary>
	private void SwitchItem(int position, Arm arm)
	{
		if (position < 0 || position > items.Length) return; //保護位置在合理範圍之內
		
		// 安全檢查
		if(items == null)
			items = new GearScrollViewItem[6];
		
		if(arm == null)
		{
			if(items[position] != null)
			{
				items[position].OnPopOver();
				DisplayChanged(knight);
			}
			items[position] = null;
		}
		else
		{


			if(items[position] == null)
				items[position] = KBN.GearItems.Instance().CreateKnightArmItem(arm);
			else
			{
				if(items[position].TheArm == arm)	return;
				items[position].OnPopOver();
				items[position] = KBN.GearItems.Instance().CreateKnightArmItem(arm);
			}
			
			// The sensing area is copied only when the prefab supplied one for this slot.
			if(KnightArmSensingArea != null && items != null && 
			   items[position] != null
			   && KnightArmSensingArea.Length > position && position >= 0) 
				items[position].SensingArea = KnightArmSensingArea[position];
			DisplayChanged(knight); 
		}
	}

	private void DestroyItem()
	{
		// 安全檢查
		if(items == null)
			items = new GearScrollViewItem[6];
		
		for(int i=0; i<items.Length; i++)
		{
			if(items[i] == null)
			{
				continue;
			}
			items[i].OnPopOver();
			items[i]=null;
		}
	}
	
	
	
	public override Knight TheKnight
	{
		get
		{
			return knight;
		}
		set
		{			
			// The display is refreshed for the incoming knight first. The field is assigned last,
			// so OnKnightChanged still sees the old knight and can compare the two.
			DisplayChanged(value);
			OnKnightChanged(knight,value);
			knight=value;
		}
	}
	
	
	/// <summary>
	/// IsHaveStar shows the frame and star tiles and hides the level label. Otherwise it does the
	/// reverse and reloads the level badge background.
	/// </summary>
	private void DisplayChanged(Knight knight)
	{
		int cityOrder = GameMain.instance().getCurCityOrder();
		TextureMgr manager = TextureMgr.instance ();
		TileSprite sprite = manager.IconSpt ();
		this.photo.useTile = true;
		this.photo.tile = sprite.GetTile (KBN.General.getGeneralTextureName (knight.Name, cityOrder));
		
		if(leveltxt!=null) leveltxt.txt=knight.ShowerLevel;
		if(attacktxt!=null) attacktxt.txt=string.Empty+GearManager.Instance().GetShowKnightAttack(knight);
		if(lifetxt!=null) lifetxt.txt=string.Empty+GearManager.Instance().GetShowKnightLife(knight);
		if (troopTxt != null) troopTxt.txt = string.Empty + GearManager.Instance().GetKnightTroop(knight);
		
		if( knight.IsHaveStar )
		{
			m_starHeroIconFrame.SetVisible( true );
			m_starHeroIconFrame.useTile = true;
			m_starHeroIconFrame.tile = sprite.GetTile( "frame_reincarnation" );
			m_star.SetVisible( true );
			m_star.useTile = true;
			m_star.tile = manager.IconSpt().GetTile( "lv_reincarnation" );
			level.SetVisible( false );
		}
		else
		{
			m_starHeroIconFrame.SetVisible( false );
			m_star.SetVisible( false );
			level.SetVisible( true );
			level.mystyle.normal.background = manager.LoadTexture( "Button_UserInfo_lv", TextureType.DECORATION );
		}
	}
	
	/// <summary>
	/// Reassigning the same knight keeps the slot items. A different knight releases them, and the
	/// next UpdateKnight rebuilds them from its arms.
	/// </summary>
	private void OnKnightChanged(Knight o,Knight n)
	{
        if(o == n) return;
		DestroyItem();
	}
	
	private void InitDetail()
	{
		if (detail == null)
			return;
		detail.Init ();
		detail.txt=KBN.Datas.getArString("Gear.CheckDetailBtn");
        detail.setNorAndActBG("button_blue", "button_blue_down");
		detail.OnClick=new Action(ClickDetail);
	}
	
	private void ClickDetail()
	{
		MenuMgr.getInstance().PushMenu("KnightInformationPopMenu", null, "trans_zoomComp");
	}
	
	/// <summary>
	/// InitDrawSequence must precede InitNullTransitItems, which reads drawSequence and the
	/// prefab-set KnightArmDestinations.
	/// </summary>
	public override void Init()
	{
		InitNakedNight();
		InitKnightArmDestinations();
		InitDrawSequence();
		InitLabels ();
		InitDetail ();
		InitItems();
		InitNullTransitItems();
		InitBackForwardButton();
	}
	
	private void InitLabels()
	{
        attack.mystyle.normal.background = ItemPropertyKind.GetTextureByKind(1);
        life.mystyle.normal.background = ItemPropertyKind.GetTextureByKind(2);
		if (troop != null) 
			troop.mystyle.normal.background = ItemPropertyKind.GetTextureByKind(3);
		leveltxt.setBackground("Black_Gradients",TextureType.DECORATION);
		attacktxt.setBackground("Black_Gradients",TextureType.DECORATION);
		lifetxt.setBackground("Black_Gradients",TextureType.DECORATION);
		if(troopTxt!=null) troopTxt.setBackground("Black_Gradients",TextureType.DECORATION);

	}
	
	private void InitDrawSequence()
	{
		// Slot 1 is painted first and slot 0 second, with the hand after it. Slots 4, 2, 3 and 5
		// then go on top.
		drawSequence = new int[] {1, 0, 4, 2, 3 ,5};
	}
	
	private void InitNakedNight()
	{
		nakedKnight.Init();
		hand.Init();
		hand = GearManager.Instance().SetImage(hand, "Hand");
		nakedKnight = GearManager.Instance().SetImage(nakedKnight,"body");
		ringSlot.mystyle.normal.background = TextureMgr.instance().LoadTexture("dicao_ring",TextureType.DECORATION);
	}
			
	
	private void InitKnightArmDestinations()
	{
		// KnightArmDestinations initialized in prefab
	}
	
	public override Rect[] Destinations
	{
		get
		{
			return KnightArmDestinations;
		}
	}
	
	public override void Update()
	{	
		UpdateItems();
		UpdateKnight();
		UpdateBackForwardButton();
	}
	
	/// <summary>
	/// Draw returns 0 in every case. Children draw inside GUI.BeginGroup(rect), so their rects are
	/// relative to the panel. Placeholders come before real items, so equipped gear covers them.
	/// </summary>
	public override int Draw()
	{
		if(!visible) return 0;
		GUI.BeginGroup(rect);
		nakedKnight.Draw();
		ringSlot.Draw();
		DrawNullTransitItems();
		DrawItems();
		leveltxt.Draw();
		attacktxt.Draw();
		lifetxt.Draw ();
		photo.Draw();
		level.Draw();
        attack.Draw();
        life.Draw();
		if (troop != null) troop.Draw ();
		if(troopTxt!=null) troopTxt.Draw();
		if (detail != null)
			detail.Draw ();
		m_starHeroIconFrame.Draw();
		m_star.Draw();

		DrawBackForwardButton();
		GUI.EndGroup();
		return 0;
	}

	public override void DrawHand()
	{
		hand.Draw();
	}
		
	private void UpdateKnight()
	{
		if(knight == null) return;
		Arm[] arms = knight.Arms;
		int length = arms.Length;
		for(int i=0; i<length; i++)
		{
			// The arms array is indexed by slot, and drawSequence only reorders the visits. For i
			// = 0 the slot is 1, so arms[1] goes to items[1].
			int position = drawSequence[i];
			SwitchItem(position, arms[position]);
		}		
	}

	/// <summary>
	/// Placeholder i takes the blank item for slot drawSequence[i] and that slot's destination
	/// rect.
	/// </summary>
	void InitNullTransitItems()
	{
		if(!NewFteMgr.Instance().IsAllFteCompleted)
		{
			transitItems = new GearScrollViewItem[drawSequence.Length];
			KBN.GearItems.Instance().InitBlankItems();
			for(int i=0;i<transitItems.Length;i++)
			{
				int item = drawSequence[i];
				transitItems[i] = KBN.GearItems.Instance().BlankArmItem[item];	
				transitItems[i].SetRect(KnightArmDestinations[item]);
			}
		}
	}

	public virtual bool CheckIsNullTransitItem(GearScrollViewItem item)
	{
		if(transitItems != null) 
		{
			for(int i=0; i<transitItems.Length; i++)
				if(transitItems[i] == item)
					return true;
		}
		return false;
	}

	/// <summary>
	/// Maps a placeholder back to the real item in its slot: a match at index 2 returns items[4].
	/// It returns null when either array is missing or nothing matches.
	/// </summary>
	public virtual GearScrollViewItem GetMatchItem(GearScrollViewItem fteNullItem)
	{
		if(transitItems != null && items != null) 
		{
			for(int i=0; i<transitItems.Length; i++)
				if(transitItems[i] == fteNullItem)
					return items[drawSequence[i]];
		}
		return null;
	}

	/// <summary>
	/// After clearing, CheckIsNullTransitItem returns false and GetMatchItem returns null for any
	/// item.
	/// </summary>
	void DestroyNullTransitItems()
	{
		if(transitItems!= null)
		{
			for(int i=0;i<transitItems.Length;i++)
				transitItems[i].OnPopOver();
		}
		transitItems=null;
	}
	
	void DrawNullTransitItems()
	{
		if(!NewFteMgr.Instance().IsAllFteCompleted)
		{
			for(int i=0;i<transitItems.Length;i++)
				transitItems[i].Draw();
		}
	}

	/// <summary>
	/// Data of any other type arrives as a null knight.
	/// </summary>
	public override void SetUIData(object data)
	{
		TheKnight = (data as Knight);
	}
		
	public override void OnPopOver()
	{
		nakedKnight.OnPopOver();
		hand.OnPopOver();
		photo.OnPopOver();
		level.OnPopOver();
        attack.OnPopOver();
        life.OnPopOver();
		leveltxt.OnPopOver();
		attacktxt.OnPopOver();
		lifetxt.OnPopOver();
		DestroyItem();
		DestroyNullTransitItems();
		TryDestroy(this);
	}

	void InitBackForwardButton()
	{
		if (detailButton_back == null) return;
		detailButton_back.Init();
		// The back button reuses ClickDetail, so both buttons open the same popup.
		detailButton_back.OnClick = new Action(ClickDetail);
	}

	void UpdateBackForwardButton()
	{
		if (detailButton_back == null) return;
		detailButton_back.Update();
	}

	void DrawBackForwardButton()
	{
		if (detailButton_back == null) return;
		detailButton_back.Draw();
	}
	
}
