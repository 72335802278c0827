/*
 * A two-tab popup showing either description text or a scrollable list of merged-server entries.
 * Init builds the tabs, texts, close button and background tiles. OnPush refills the list from the
 * merge server manager each time the menu is pushed. TabChanged swaps the visible panel, and
 * DrawBackground paints the paper and frame on repaint only.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ServerMergeHelpMenu : PopMenu
{
	public Label l_Title;

	public Label l_Line;

	public ToolBar toolBar;

	public Label l_Description;

	public ScrollView scroll_View;

	public ListItem item;

	public Label titleBg;

	public SimpleLabel frameLabel;

	private Rect backGroundRect;

	private List<KBN.MergerServerUnit> m_DataList;

	public ServerMergeHelpMenu()
	{
		
	}

	public override void Init()
	{
		base.Init();
		l_Line.setBackground("between line", TextureType.DECORATION);
		scroll_View.Init();
		toolBar.toolbarStrings = new string[]
		{
			KBN.Datas.getArString("Common.Description"),
			KBN.Datas.getArString("MergeServer.Detail_Info_Title")
		};
		toolBar.indexChangedFunc = TabChanged;
		toolBar.selectedIndex = 0;
		l_Description.SetVisible(true);
		scroll_View.SetVisible(false);
		l_Title.txt = KBN.Datas.getArString("MergeServer.Title");
		l_Description.txt = KBN.Datas.getArString("MergeServer.Detail_Desc_text");
		btnClose.OnClick = new Action(OnClose);
		TextureMgr textureMgr = TextureMgr.instance();
		Texture2D texture2D = textureMgr.LoadTexture("ui_paper_bottomSystem", TextureType.BACKGROUND);
		this.bgMiddleBodyPic = TileSprite.CreateTile(texture2D, "ui_paper_bottomSystem");
		// Counts the tiles needed to cover the height minus 15, plus one, truncated; for example,
		// a height of 500 and a tile of 100 gives (485/100 + 1) = 5.85, so 5.
		this.repeatTimes = (int)((this.rect.height - 15) / this.bgMiddleBodyPic.rect.height + 1f);
		this.bgStartY = 31;
		this.backGroundRect = new Rect(5f, 5f, this.rect.width, this.rect.height - 10);
		this.frameLabel.Sys_Constructor();
		this.frameLabel.mystyle.border = new RectOffset(68, 68, 68, 68);
		frameLabel.useTile = true;
		TileSprite tileSprite = textureMgr.IconSpt();
		frameLabel.tile = tileSprite.GetTile("popup1_transparent");
		frameLabel.rect = frameSimpleLabel.rect;
		// The frame copies the base frame's rect, then moves down by bgStartY (31) and shrinks by
		// the same amount, so its bottom edge stays put.
		this.frameLabel.rect.y = this.frameLabel.rect.y + (float)this.bgStartY;
		this.frameLabel.rect.height = this.frameLabel.rect.height - (float)this.bgStartY;

		this.frameSimpleLabel.useTile = false;
		this.btnClose.rect.y = 25f;
		this.btnClose.rect.x = 458f;
	}

	public override void OnPush(object param)
	{
		m_DataList = KBN.MergeServerManager.getInstance().AllMergerServerList;
		// With no list yet, the scroll view keeps whatever entries it already held.
		if (m_DataList == null) return;

		// Clearing first keeps repeated pushes from stacking duplicate rows.
		scroll_View.clearUIObject();
		AllMergeServerListItem item = null;
		for (int i = 0; i < m_DataList.Count; i++)
		{
			// Each row clones the item template, and the cast requires that template to be an
			// AllMergeServerListItem.
			item = (AllMergeServerListItem)((ListItem)UnityEngine.Object.Instantiate(this.item));
			item.Init();
			item.SetRowData(m_DataList[i]);
			scroll_View.addUIObject(item);
		}
		scroll_View.AutoLayout();
		scroll_View.MoveToTop();
	}

	public override void Update()
	{
		scroll_View.Update();
	}

	public override int Draw()
	{
		base.Draw();
		return 0;
	}

	public override void DrawItem()
	{
		frameLabel.Draw();
		titleBg.Draw();
		l_Title.Draw();
		l_Line.Draw();
		l_Description.Draw();
		btnClose.Draw();
		toolBar.Draw();
		scroll_View.Draw();
	}

	public override void DrawBackground()
	{
		if (Event.current.type != EventType.Repaint)
		{
			return;
		}

		GUI.BeginGroup(this.backGroundRect);
		this.DrawMiddleBg((int)(this.rect.width - 22f), 6);
		this.prot_drawFrameLine();
		GUI.EndGroup();
	}

	private void TabChanged(int index)
	{
		// Both panels are hidden first, so an index other than 0 or 1 shows neither.
		l_Description.SetVisible(false);
		scroll_View.SetVisible(false);
		int num = index;
		if (num == 0)
		{
			l_Description.SetVisible(true);
		}
		else if (num == 1)
		{
			scroll_View.SetVisible(true);
		}
	}

	private void OnClose()
	{
		MenuMgr.getInstance().PopMenu(string.Empty);
	}
}
