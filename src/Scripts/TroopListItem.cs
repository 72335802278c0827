/*
 * A list row for one troop type: icon, localized name and count, drawn over a black background,
 * with an optional progress cover over the icon. SetRowData reads a DisplayData whose properties
 * resolve the icon tile and name from the troop id. Progress drives the cover material's _Radians
 * parameter. Draw renders the cover only when it is visible and a clip rect of positive size has
 * been set, and trims the cover vertically to that screen rect.
 */
using System;
using UnityEngine;

/// <summary>
/// Troop list item.
/// 
/// 해당 List item을 부모로 하여 component만을 가지며
/// 해당 component에 할당될 데이터는 DisplayData로 정의함.
/// </summary>
[Serializable]
public class TroopListItem : ListItem
{
    #region Inner class
    [Serializable]
    public class DisplayData
    {
        public int troopId;
        public int troopCount;

        public DisplayData()
        { }

        public DisplayData(int id, int cnt)
        { troopId = id; troopCount = cnt; }

        public DisplayData(DisplayData o)
            : this(o.troopId, o.troopCount)
        { }

        /// <summary>
        /// Looks up "ui_" plus the troop id in the unit sprite, e.g. id 3 gives "ui_3"; the name
        /// uses the key "unitName.u3".
        /// </summary>
        public virtual Tile TroopIconTile
        {
            get
            {
                var tm = TextureMgr.instance();
                var tspt = tm.UnitSpt();
                return tspt.GetTile("ui_" + troopId);
            }
        }

        public virtual String TroopName
        {
            get { return KBN.Datas.getArString("unitName.u" + troopId); }
        }
    }
    #endregion

    #region Property
    /// <summary>
    /// The bg.
    /// </summary>
    [SerializeField]
    Label bg;
	/// <summary>
	/// Cover settings are assigned from outside through the object-typed properties below, and a
	/// value of the wrong type makes their casts throw.
	/// </summary>
	Material coverMaterial;
	Texture2D coverTexture;
	bool coverIsVisible = false;
	Rect clipScreenRect;
    float progress;
    #endregion


    #region Extern Property
    public override object CoverMaterial
    {
        set { coverMaterial = (Material)value; }
    }
    public override object CoverTexture
    {
        set { coverTexture = (Texture2D)value; }
    }
    public override bool CoverIsVisible
    {
        get { return coverIsVisible; }
		set { coverIsVisible = value; }
    }
    public override object ClipScreenRect
    {
        set { clipScreenRect = (Rect)value; }
    }
    public override float Progress
    {
        get { return progress; }
        set
        {
            // The value is always stored, but it reaches the shader only when a material is
            // already set. Progress 0 gives 2π radians, 1 gives 0 and 0.25 gives 1.5π.
            progress = value;
            if (coverMaterial == null)
                return;
            coverMaterial.SetFloat("_Radians", (1 - progress) * Mathf.PI * 2);
        }
    }
    #endregion


    #region Public method


    public override void Init()
    {
        var tm = TextureMgr.instance();
        bg.mystyle.normal.background = tm.LoadTexture("square_black", TextureType.DECORATION);
        // The background is sized from the item's rect, so rect must be set before Init.
        bg.rect.width = rect.width;
        bg.rect.height = rect.height;
    }

    public override void SetRowData(object obj)
    {
        // A value of any other type gives null here, and the accesses below would then throw.
        var dat = obj as DisplayData;

        icon.useTile = true;
        icon.tile = dat.TroopIconTile;

        title.txt = dat.TroopName;
        description.txt = dat.troopCount.ToString();
    }

    public override int Draw()
    {
        if (visible)
        {
            GUI.BeginGroup(rect);
            // The background is drawn before base.Draw so that the inherited components render
            // above it.
            bg.Draw();
            GUI.EndGroup();
        }
        int result = base.Draw();

        // A default, zero-size clip rect means no cover is ever drawn.
        if (visible &&
            clipScreenRect.width > 0 &&
            clipScreenRect.height > 0)
        {
            DrawProgressCover();
        }
        return result;
    }
    #endregion

    #region Private method

	void DrawProgressCover()
	{
		if( !coverIsVisible )	return;
	 	GUI.BeginGroup( rect );
 
		Rect screenRect = KBN._Global.CalcScreenRect(icon.rect);

        // Nothing is drawn when the icon lies entirely above or below the clip rect.
        if (screenRect.yMax >= clipScreenRect.y &&
            screenRect.y <= clipScreenRect.yMax)
        {
            float cutStart =0;
            float cutEnd = 1.0f;
            Rect drawRect = icon.rect;

            if (screenRect.y < clipScreenRect.y)
            {
				// When the icon's top is above the clip, cutEnd is the visible fraction. For
				// example, an icon of height 80 at y 100 with the clip at y 120 gives (180 - 120)
				// / 80 = 0.75.
				cutEnd = (screenRect.yMax - clipScreenRect.y) / screenRect.height;
            }
            if (screenRect.yMax > clipScreenRect.yMax)
            {
                // When the icon's bottom is below the clip, cutStart is the fraction hidden at the
                // bottom, e.g. a clip yMax of 160 gives 1 - (160 - 100) / 80 = 0.25.
                cutStart = 1f - (clipScreenRect.yMax - screenRect.y) / screenRect.height;
            }

			// Drops the top (1 - cutEnd) of the height and keeps (cutEnd - cutStart) of it. With
			// both cuts above, an icon 80 high at y 0 draws from y 20 with height 40.
			drawRect.y = (1f-cutEnd)*drawRect.height+drawRect.y;
			drawRect.height = (cutEnd-cutStart)*drawRect.height;

			// The source rect with x 1 and width -1 mirrors the texture horizontally. Its vertical
			// range, cutStart to cutEnd, counts up from the bottom the way Unity texture
			// coordinates do, so it matches the cut above.
			Graphics.DrawTexture(drawRect,
				coverTexture,
				new Rect(1, cutStart, -1, cutEnd - cutStart),
				0,
				0,
				0,
				0,
				coverMaterial);
        }

	 	GUI.EndGroup();
	}


    #endregion
}
