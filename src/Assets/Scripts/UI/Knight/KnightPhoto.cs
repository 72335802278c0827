/*
 * Knight portrait card. Assigning TheKnight fills the portrait tile, level, attack, life and troop
 * values and the title from the knight and GearManager, then switches between star and normal
 * level decoration. Init sets up the label styles, including property icons and one divider
 * texture shared by four lines. Update and Draw forward to each label; Draw works inside a GUI
 * group at rect, so child rects are relative to it. The star frame, star, level icon and optional
 * general name are drawn last, above the other labels.
 */
using UnityEngine;

[System.Serializable]
public class KnightPhoto : UIObject
{                
	#region Common                
    [SerializeField]    protected Label		levelIcon;
    [SerializeField]
    protected Label m_starHeroIconFrame;
    [SerializeField]
    protected Label m_star;
    [SerializeField]
    protected Label m_generalName;
    #endregion

	private Knight knight;
	public	Label	photo;
	public	Label   attack;	
	public	Label   life;
	public	Label   troop;
	
	public	Label	levelText;
	public	Label   attackText;
	public	Label   lifeText;
	public	Label   troopText;
	
	public	Label   title;
	
	public  Label   line1;
	public  Label   line2;
	public  Label   line3;
	public  Label   line4;
	    
	/// <summary>
	/// Setting null stores null but returns early in OnKnightChanged, so the labels keep the
	/// previous knight's values.
	/// </summary>
	public override Knight TheKnight
	{
		get{ return knight; }
		set
		{
			knight = value;
			OnKnightChanged(knight);
		}
	}
	
	private void OnKnightChanged(Knight knight)
	{
		if( knight == null ) { return; }
		
		photo.useTile = true;
		photo.tile 			= TextureMgr.instance().GeneralSpt().GetTile( KBN.General.getGeneralTextureName( knight.Name, knight.CityID ) );
		levelText.txt 		= knight.ShowerLevel ;
		attackText.txt 		= "" + GearManager.Instance().GetShowKnightAttack( knight );
		lifeText.txt 		= "" + GearManager.Instance().GetShowKnightLife( knight );
		troopText.txt 		= "" + GearManager.Instance().GetKnightTroop( knight ); 
		
		// The player's own knights get their display name from the General singleton; other
		// knights get a name built from name and city id.
		if( knight.isMyKnight )
		{
			Title 			= KBN.General.singleton.getKnightShowName( knight.Name, knight.CityID );
		}
		else
		{
			Title 			= KBN.General.getKnightNameByCityOrderAndName(knight.Name,knight.CityID);
		}
		
		SetData( knight.IsHaveStar );
						
	}

		
	/// <summary>
	/// Write-only; the value must be a string, or the cast throws.
	/// </summary>
	public override object Title
		{
			set{title.txt = (string) value;}
		}
		
	public override Label Photo
		{
			get{return photo;}
		}
	
		
	public override void Init()
	{		
		title.Init();
		line1.Init();
		line2.Init();
		line3.Init();
		line4.Init();
		photo.Init();
		troop.Init();	
		attack.Init();	
		life.Init();
		levelText.Init();
		attackText.Init();
		lifeText.Init();
		troopText.Init();
		troop.mystyle.normal.background = ItemPropertyKind.GetTextureByKind(3);
		attack.mystyle.normal.background = ItemPropertyKind.GetTextureByKind(1);
		life.mystyle.normal.background = ItemPropertyKind.GetTextureByKind(2);
		
		// The texture is loaded once and the same instance is reused as the background of all four
		// divider lines.
		line1.mystyle.normal.background = TextureMgr.instance().LoadTexture("between line_list_small", TextureType.DECORATION);
		line2.mystyle.normal.background = line1.mystyle.normal.background;
		line3.mystyle.normal.background = line1.mystyle.normal.background;
		line4.mystyle.normal.background = line1.mystyle.normal.background;
	}

	
	public override void Update()
	{
		photo.Update();
		attack.Update();
		life.Update();
		levelText.Update();
		attackText.Update();
		lifeText.Update();

		title.Update();
		line1.Update();
		line2.Update();
		line3.Update();
		line4.Update();
		troop.Update();	
		troopText.Update();
	}

	
	public override int Draw()
	{		
		// BeginGroup makes the child rects relative to this card's rect; it is paired with
		// EndGroup below.
		GUI.BeginGroup(rect);
		photo.Draw();
		attack.Draw();
		life.Draw();
		levelText.Draw();
		attackText.Draw();
		lifeText.Draw();
		
		title.Draw();
		line1.Draw();
		line2.Draw();
		line3.Draw();
		line4.Draw();
		troop.Draw();
		troopText.Draw();
		
		prot_drawItems();
		GUI.EndGroup();
		
		return 0;
	}
	/// <summary>
	/// Star knights hide the level icon and show the reincarnation frame and star tiles; other
	/// knights hide both and show the level icon texture. The general name is optional, so its
	/// colour is set only when it is assigned.
	/// </summary>
	protected override void SetData( bool isStar )
    {
        TextureMgr tMgr = TextureMgr.instance();
        TileSprite tileIcon = tMgr.IconSpt();
        if( isStar )
        {
            m_starHeroIconFrame.drawTileByGraphics = false;
            m_star.drawTileByGraphics = false;
            m_starHeroIconFrame.SetVisible(true);
            m_starHeroIconFrame.useTile = true;
            m_starHeroIconFrame.tile = tileIcon.GetTile("frame_reincarnation");
            m_star.SetVisible(true);
            m_star.useTile = true;
            m_star.tile = tMgr.IconSpt().GetTile("lv_reincarnation");
            this.levelIcon.SetVisible(false);
            if (this.m_generalName != null)
            {
                this.m_generalName.normalTxtColor = FontColor.SkillStormLightBlue;
            }
        }
        else
        {
            this.m_starHeroIconFrame.SetVisible(false);
            this.m_star.SetVisible(false);
            this.levelIcon.SetVisible(true);
            this.levelIcon.mystyle.normal.background = tMgr.LoadTexture("Button_UserInfo_lv", TextureType.DECORATION);
            if (this.m_generalName != null)
            {
                this.m_generalName.normalTxtColor = FontColor.HightLight;
            }
        }
    }
    protected override void prot_drawItems()
    {
        m_starHeroIconFrame.Draw();
        m_star.Draw();
        levelIcon.Draw();
        // Only m_generalName is null-checked here; the other three labels must be assigned.
        if (this.m_generalName != null)
        {
            this.m_generalName.Draw();
        }
    }
}
