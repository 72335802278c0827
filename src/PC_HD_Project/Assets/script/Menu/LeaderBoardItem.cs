/*
 * Renders one row of a leaderboard index list and opens the matching leaderboard screen when the
 * row is clicked. SetRowData reads a HashObject with "icon", "iconType", "function" and "desc"
 * keys, choosing between a plain "more ranks" row and a full button row. DrawItem renders
 * whichever layout was chosen. Init wires both the row button and the select button to
 * OnClickItem, which dispatches on the stored function code to push a menu through MenuMgr.
 */
using System;

[Serializable]
public class LeaderBoardItem : ListItem
{
	[Serializable]
	public enum Function_Type
	{
		Function_Type_None,
		Function_Type_OnMightClick,
		Function_Type_OnLeagueClick,
		Function_Type_OnPveClick,
		Function_Type_OnDefenseClick,
		Function_Type_OnAvaEventClick
	}

	[Serializable]
	public enum Item_Type
	{
		Item_Type_Normal,
		Item_Type_None
	}

	public SimpleButton btnDefault;

	public SimpleLabel backImage;

	public SimpleLabel iconBack;

	public SimpleLabel rankName;

	public SimpleLabel cirleIcon;

	private LeaderBoardItem.Item_Type itemType;

	private LeaderBoardItem.Function_Type clickParam;

	public float cirleAlpha;

	/// <summary>
	/// The ring icon behind the row icon is drawn at 65% opacity by default.
	/// </summary>
	public LeaderBoardItem()
	{
		this.cirleAlpha = 0.65f;
	}

	public override void SetRowData(object data)
	{
		HashObject hashObject = data as HashObject;
		string text = KBN._Global.ToString(hashObject["icon"]);
		// An empty icon selects the text-only layout; the other fields are not read in that case.
		if (text == string.Empty)
		{
			this.itemType = LeaderBoardItem.Item_Type.Item_Type_None;
		}
		else
		{
			// Tile mode is cleared first so a recycled row that previously used a sprite tile
			// falls back to a background texture; an iconType other than the two handled here
			// leaves the icon's background unchanged.
			this.icon.useTile = false;
			this.itemType = LeaderBoardItem.Item_Type.Item_Type_Normal;
			string text2 = KBN._Global.ToString(hashObject["iconType"]);
			if (text2 == "BUTTON")
			{
				this.icon.setBackground(text, TextureType.BUTTON);
			}
			else if (text2 == "ElseIconSpt")
			{
				this.icon.useTile = true;
				this.icon.tile = TextureMgr.instance().ElseIconSpt().GetTile(text);
			}
			// The integer is cast straight to Function_Type, so 2 means Function_Type_OnPveClick.
			this.clickParam = (LeaderBoardItem.Function_Type)KBN._Global.INT32(hashObject["function"]);
			this.rankName.txt = KBN._Global.ToString(hashObject["desc"]);
		}
	}

	public override void DrawItem()
	{
		this.backImage.Draw();
		if (this.itemType == LeaderBoardItem.Item_Type.Item_Type_None)
		{
			this.description.Draw();
		}
		else if (this.itemType == LeaderBoardItem.Item_Type.Item_Type_Normal)
		{
			// Draw order sets layering: the full-width button goes first so the icon, name and
			// select button sit on top of it.
			this.btnDefault.Draw();
			// The GUI alpha is saved, lowered only for the ring icon, then restored on the current
			// GUI color so other color channels are kept.
			float a = UnityEngine.GUI.color.a;
			UnityEngine.Color color = UnityEngine.GUI.color;
			color.a = this.cirleAlpha;
			UnityEngine.GUI.color = color;
			this.cirleIcon.Draw();
			color = UnityEngine.GUI.color;
			color.a = a;
			UnityEngine.GUI.color = color;
			this.iconBack.Draw();
			this.icon.Draw();
			this.rankName.Draw();
			this.btnSelect.Draw();
		}
	}

	public override void Init()
	{
		base.Init();
		// Rows start in the button layout until SetRowData says otherwise.
		this.itemType = LeaderBoardItem.Item_Type.Item_Type_Normal;
		this.btnSelect.setNorAndActBG("button_moreinfo_small2_normal", "button_moreinfo_small2_down");
		this.description.txt = KBN.Datas.getArString("Rank.MoreRank");
		this.backImage.setBackground("Rank_Background", TextureType.DECORATION);
		this.btnDefault.mystyle.normal.background = TextureMgr.instance().LoadTexture("a_0_square", TextureType.BACKGROUND);
		this.btnDefault.mystyle.active.background = TextureMgr.instance().LoadTexture("Rank_Down_gradient", TextureType.DECORATION);
		this.btnDefault.rect = new UnityEngine.Rect(44f, 5f, 560f, 140f);
		this.iconBack.setBackground("bossinfo-bg-lv2", TextureType.PVEBOSS);
		this.cirleIcon.setBackground("report-cup-bg", TextureType.DECORATION);
		// Clicking anywhere on the row or on the small select button runs the same dispatch.
		this.btnSelect.OnClick = (this.btnDefault.OnClick = new UIObject._OnClick(this.OnClickItem));
	}

	private void OnClickItem()
	{
		// Function_Type_None and any unlisted code fall through and do nothing.
		switch (this.clickParam)
		{
		case LeaderBoardItem.Function_Type.Function_Type_OnMightClick:
			this.OnMightClick();
			break;
		case LeaderBoardItem.Function_Type.Function_Type_OnPveClick:
			this.OnPveClick();
			break;
		case LeaderBoardItem.Function_Type.Function_Type_OnDefenseClick:
			this.OnDefClick();
			break;
		case LeaderBoardItem.Function_Type.Function_Type_OnAvaEventClick:
			this.OnAvaEventClick();
			break;
		case LeaderBoardItem.Function_Type.Function_Type_OnLeagueClick:
			this.OnLeagueClick();
			break;
		}
	}

	private void OnMightClick()
	{
		MenuMgr.getInstance().PushMenu("LeaderboardMenu", null, "trans_horiz");
	}

	private void OnPveClick()
	{
		MenuMgr.getInstance().PushMenu("LeaderBoardPveMenu", null, "trans_horiz");
	}

	private void OnDefClick()
	{
		// Reuses the general leaderboard menu but opens it on the city siege ranking.
		MenuMgr.getInstance().PushMenu("LeaderboardMenu", LeaderboardMenu.ERankType.CitySiegeRank, "trans_horiz");
	}

	private void OnAvaEventClick()
	{
		// Both AvA handlers push the same menu and differ only in the flag key, "FromRank" here
		// versus "FromLeagueRank", each holding the string "true".
		HashObject hashObject = new HashObject();
		hashObject["FromRank"] = new HashObject();
		hashObject["FromRank"].Value = "true";
		MenuMgr.getInstance().PushMenu("AvAEventMenu", hashObject, "trans_horiz");
	}

	private void OnLeagueClick()
	{
		HashObject hashObject = new HashObject();
		hashObject["FromLeagueRank"] = new HashObject();
		hashObject["FromLeagueRank"].Value = "true";
		MenuMgr.getInstance().PushMenu("AvAEventMenu", hashObject, "trans_horiz");
	}
}
