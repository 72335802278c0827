/*
 * A pop-up table of season ranking classes: one row per class with its icon and name, minimum
 * rank, minimum trophies, and either the player's score or the player's gap to that class. OnPush
 * reads "myScore" and "classification", adds a row through addRow for each entry "a0", "a1" and so
 * on, then sizes the menu to the rows' total height and centers it vertically in a 640 by 960
 * frame. Each row is a button that opens an event-done dialog with the class name and description.
 * The player's current class row gets the highlight text color and the red belt behind it.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SeasonEventClassification : PopMenu
{
	public SimpleLabel desc;
	public SimpleLabel titleBg;			//带底色的header，需跟随滚动
	
	public SimpleLabel redBelt;			//高亮显示背景
	
	public SimpleLabel titleClass;
	public SimpleLabel titleMinRank;
	public SimpleLabel titleMinTrophy;
	public SimpleLabel titleMyTrophy;
	
	/// <summary>
	/// addRow divides cells.Count by this to get the row index, so it must match the four cells
	/// added per row.
	/// </summary>
	public int titleNum;			//总共需要展示的分数列数，供创建子元素时参照
	public Rect lineRect;
	
	public int cellHeight;
	
	public int gap;
	public int bottomPadding;
	public int redBeltOffset;
	
	/// <summary>
	/// Four labels per row in insertion order; lines holds separators and btns holds the clickable
	/// row areas.
	/// </summary>
	List<SimpleLabel> cells;
	List<SimpleLabel> lines;
	List<SimpleButton> btns;
	
	public override void Init()
	{
		base.Init();
		cells = new List<SimpleLabel>();
		lines = new List<SimpleLabel>();
		btns = new List<SimpleButton>();
		
		title.txt = KBN.Datas.getArString("SeasonRank.ClassPageTitle");
		desc.txt = KBN.Datas.getArString("SeasonRank.ClassPageDesc");
		titleClass.txt = KBN.Datas.getArString("SeasonRank.ClassTableName_1");
		titleMinRank.txt = KBN.Datas.getArString("SeasonRank.ClassTableName_2");
		titleMinTrophy.txt = KBN.Datas.getArString("SeasonRank.ClassTableName_3");
		titleMyTrophy.txt = KBN.Datas.getArString("SeasonRank.ClassTableName_4");
		titleBg.setBackground("square_black2", TextureType.DECORATION);
		redBelt.setBackground("Event_mytiao", TextureType.DECORATION);
		// Hidden until a highlighted row places it.
		redBelt.SetVisible(false);
	}
	
	int addRow( string classIcon, string classStr, string minRank, string minTrophy, string myTrophy, string desc, bool highlight )
	{
		// Example: 8 cells with titleNum 4 mean this is row 2.
		int lineIdx = cells.Count / titleNum;
		// Worked numbers: titleBg yMax 100, line height 2, cellHeight 40, gap 5 give a step of 52;
		// row 0 starts at 93 and its cells at 105, row 1 gets a separator at 150 and its cells at
		// 157.
		int stepHeight = (int)(lineRect.height + cellHeight + gap * 2);
		
		int height = (int)titleBg.rect.yMax;
		height += stepHeight * lineIdx;
		height = (int)(height - (lineRect.height + gap));
		
		// The first row has no separator above it.
		if( lineIdx > 0 )
		{
			SimpleLabel lineBg = new SimpleLabel();
			lineBg.rect = lineRect;
			lineBg.rect.y = (int)( height + gap );
			
			lineBg.setBackground( "between line_list_small", TextureType.DECORATION );
			lines.Add( lineBg );
		}
		height += (int)(lineRect.height + gap*2);
		
		//点击区域
		SimpleButton btnRow = new SimpleButton();
		btnRow.rect = lineRect;
		btnRow.rect.y = height;
		btnRow.rect.height = cellHeight;

		// The click handler captures these per-row strings, so each row opens its own class name
		// and description.
		string bys, byt;
		bys = classStr;
		byt = desc;
		
		btnRow.OnClick = delegate() 
		{
			Debug.LogWarning(byt);
			
			EventDoneDialog dialog = MenuMgr.getInstance().getEventDoneDialog();
			Boo.Lang.Hash arg = new Boo.Lang.Hash();
			arg["Msg"] =  bys + "\n\n" + byt;
			arg["isShowCloseButton"] = true;

			dialog.extraLabe.image = null;
			// The dialog's size and text area are set before it is pushed.
			dialog.setLayout(590, 500);
			dialog.setMsgLayout(45, 70, 500, 460);
			dialog.setMsgTxtColor(FontColor.TAB_BROWN);
			MenuMgr.getInstance().PushEventDoneDialog(arg);
		};
		
		btns.Add(btnRow);
		
		//Class
		SimpleLabel classLabel = new SimpleLabel();
		classLabel.rect = titleClass.rect;
		classLabel.rect.y = height;
		classLabel.rect.height = cellHeight;
		classLabel.setBackground( classIcon, TextureType.DECORATION );
		classLabel.mystyle.border = new RectOffset( 8, 8, 8, 8 );
		classLabel.txt = classStr;
		classLabel.mystyle.alignment = TextAnchor.MiddleCenter;
		classLabel.normalTxtColor = FontColor.BROWN;
		cells.Add(classLabel);

		//Min Rank
		classLabel = new SimpleLabel();
		classLabel.rect = titleMinRank.rect;
		classLabel.rect.y = height;
		classLabel.rect.height = cellHeight;
		classLabel.txt = minRank;
		classLabel.mystyle.alignment = TextAnchor.MiddleCenter;
		// Highlighted rows use BROWN and the others TAB_BROWN; the class column is BROWN in every
		// row.
		classLabel.normalTxtColor = !highlight? FontColor.TAB_BROWN : FontColor.BROWN;
		cells.Add(classLabel);
		
		//Min Trophy
		classLabel = new SimpleLabel();
		classLabel.rect = titleMinTrophy.rect;
		classLabel.rect.y = height;
		classLabel.rect.height = cellHeight;
		classLabel.txt = minTrophy;
		classLabel.mystyle.alignment = TextAnchor.MiddleCenter;
		classLabel.normalTxtColor = !highlight? FontColor.TAB_BROWN : FontColor.BROWN;
		cells.Add(classLabel);
		
		//Min Diff
		classLabel = new SimpleLabel();
		classLabel.rect = titleMyTrophy.rect;
		classLabel.rect.y = height;
		classLabel.rect.height = cellHeight;
		classLabel.txt = myTrophy;
		classLabel.mystyle.alignment = TextAnchor.MiddleCenter;
		classLabel.normalTxtColor = !highlight? FontColor.TAB_BROWN : FontColor.BROWN;
		cells.Add(classLabel);
		
		//当前所处段
		if( highlight )
		{
			redBelt.SetVisible(true);
			// The belt follows the highlighted row, offset by redBeltOffset.
			redBelt.rect.y = height + redBeltOffset;
		}
		
		// Returns the bottom of this row; OnPush keeps the last value as the table height.
		return height + cellHeight;
	}
	
	public override void OnPush(object param)
	{
		HashObject data = param as HashObject;
        int myScore = KBN._Global.INT32(data["myScore"]["score"]);
        int myClass = KBN._Global.INT32(data["myScore"]["class"]);
		
		int height = (int)titleBg.rect.yMax;

        HashObject cls = data["classification"];
		// Without classification data the method returns before the menu is sized or laid out.
		if( null == cls )
			return;
		
        // Entries are looked up by "a" plus index; missing ones are skipped, and since row
        // position comes from cells.Count, no gap is left.
        for( int i = 0; i < cls.Table.Count; i++ )
		{
            HashObject cell = cls["a" + i];
			if( null == cell)
			{
				continue;
			}
			
			int minTrophy = KBN._Global.INT32(cell["minTrophy"]);
			
			string scoreDiff = null;
			// Example with score 1200: the player's own class shows 1200; a class needing 1500
			// shows -300; one needing 1000 shows +200; a gap of 0 shows "0".
			if( myClass == i )
				scoreDiff = myScore.ToString();
			else
			{
				int diff = myScore - minTrophy;
				if( diff <= 0 )
					scoreDiff = diff.ToString();
				else
					scoreDiff = "+" + diff;
			}
			
			height = addRow( KBN._Global.GetString(cell["image"]),
			                KBN._Global.GetString(cell["name"]), 
							KBN._Global.GetString(cell["minRank"]), 
							KBN._Global.GetString(cell["minTrophy"]), 
							scoreDiff, 
							KBN._Global.GetString(cell["description"]),
							myClass == i );
		}
		
		int finalHeight = height + bottomPadding;
		
		// Example: a final height of 600 gives yPos 180, centering the menu in 960.
		int yPos = ( 960 - finalHeight )/2;
		this.rect = new Rect( 0, yPos, 640, finalHeight );
		resetLayout();
	}
	
	public override void DrawItem()
	{
		desc.Draw();
		titleBg.Draw();
		titleClass.Draw();
		titleMinRank.Draw();
		titleMinTrophy.Draw();
		titleMyTrophy.Draw();
		
		// Buttons, separators and the belt are drawn before the cells, so row text sits on top of
		// the belt.
		foreach( SimpleButton btn in btns )
			btn.Draw();
		
		foreach( SimpleLabel line in lines )
			line.Draw();
		
		redBelt.Draw();

		foreach( SimpleLabel cell in cells )
			cell.Draw();
	}
}
