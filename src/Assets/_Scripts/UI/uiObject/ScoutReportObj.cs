/*
 * Renders one section of a scout report, either as a grid of icons with counts (troops, resources,
 * loot items) or as a block of text (survey status, fortifications, last login, knight level, city
 * overview, building levels, research and skills). setData first calls initInfor, which reads a
 * HashObject and fills shared state: g_title, g_txt, the g_isPic flag and the parallel arrays
 * unitPicArray and unitNumArray. setData then sizes rect.height to fit, and Draw lays out
 * whichever form g_isPic selects. Call setData before Draw, because the arrays and g_inforStartY
 * are only built there.
 */
using System;
using UnityEngine;
using System.Collections;

using Boo.Lang;
using KBN;
using Array = UnityScript.Lang.Array;

[Serializable]
public class ScoutReportObj : UIObject {
	
	public Label divideLine;
	public Label titleLable;
	public Label inforLabel;
	public Label timeLabel;
	public GUIStyle mystyle;
	public FontSize font = FontSize.NORMAL;
	
	private int startX = 35;
	private int intervalPic = 10;
	private int picHeight = 110;
	private int numHeight = 27;
	private int numPicCol = 5;
	/// <summary>
	/// Counts shown under the icons; entry i belongs with the tile at the same index in
	/// unitPicArray.
	/// </summary>
	private Array unitNumArray;
	private Array unitPicArray;
	private string pathUnit = "ui_";
	private string pathRes = "icon_rec";
	
	private int g_heightData;
	/// <summary>
	/// Kept as object and tested through RuntimeServices.ToBool; when true, Draw and setData use
	/// the icon grid instead of the text labels.
	/// </summary>
	private object g_isPic;
	private int g_countForText = 0;
	private string g_title;
	private string g_txt;
	private int g_chaHeight = 15;
	private int g_distanceTitleAndInfor = 5;
	private int g_txtWidth = 60;
	private int g_distanceColBetweenPics = 10;
	private int g_distanceRowBwtweenPics = 6;
	private int g_inforStartY;
	private int g_totalHeight;

	public override void Init ()
	{
		divideLine.setBackground("between line", TextureType.DECORATION);
	}
	public override int Draw ()
	{
		GUI.BeginGroup(rect);
			divideLine.Draw();
			titleLable.Draw();
			if (Boo.Lang.Runtime.RuntimeServices.ToBool(g_isPic)) {
				int x = 0;
				int y = 0;
				int g_row = 0;
				for (int i = 0; i < unitNumArray.length; i++) {
					// Icons flow left to right, numPicCol per row. For example, i = 7 gives column
					// 2, so x = 2 * (110 + 6) + 35 = 267, and row 1, so y = 1 * (110 + 27 + 6) +
					// g_inforStartY = 143 + g_inforStartY.
					x = (i % numPicCol) * (picHeight + g_distanceRowBwtweenPics) + startX;
					g_row = i / numPicCol;
					y = g_row * (picHeight + numHeight + g_distanceRowBwtweenPics) + g_inforStartY;
					(unitPicArray[i] as Tile).Draw(new Rect(x, y, picHeight, picHeight));
					// The count label sits directly under its icon, in a strip numHeight tall.
					y = y + picHeight;
					if (unitNumArray[i] != null)
						GUI.Label(new Rect(x, y, picHeight, numHeight), unitNumArray[i] + string.Empty, mystyle);	
				}
			}
			else {
				inforLabel.Draw();
				timeLabel.Draw();
			}
		GUI.EndGroup();
		
		return 0;
	}
	
	public override void setColor (Color _color)
	{
		// Recolors the grid counts, the title and the info text; timeLabel keeps its own color.
		mystyle.normal.textColor = _color;
		titleLable.mystyle.normal.textColor = _color;
		inforLabel.mystyle.normal.textColor = _color;
	}
	
	public override void setData (object data)
	{
		initInfor (data);
		divideLine.setBackground("between line", TextureType.DECORATION);
		titleLable.txt = g_title;
		if (Boo.Lang.Runtime.RuntimeServices.ToBool(g_isPic)) {
			// Integer division rounds the item count up to whole rows. For example, 7 items give
			// (6 / 5 + 1) = 2 rows of 143 pixels. With 0 items, -1 / 5 truncates to 0, so one
			// empty row is still reserved.
			g_totalHeight = ((unitNumArray.length - 1) / numPicCol + 1) * (picHeight + numHeight + g_distanceRowBwtweenPics) + g_inforStartY;
		}
		else {
			inforLabel.SetFont();
			// The label height is measured at its fixed width so wrapped multi-line text decides
			// the section height.
			inforLabel.rect.height = inforLabel.mystyle.CalcHeight(new GUIContent(g_txt), inforLabel.rect.width);
			inforLabel.txt = g_txt;
			g_totalHeight = (int)(g_inforStartY + inforLabel.rect.height);
		}
		rect.height = g_totalHeight;
	}
	
	/// <summary>
	/// Every field this method fills is reset first, so calling setData again replaces the previous
	/// content instead of adding to it.
	/// </summary>
	public override void initInfor (object data)
	{
		object k = null;
		string m = null;
		int n = 0;
		HashObject inforData = data as HashObject;
	
		unitNumArray = new Array();
		unitPicArray = new Array();
		g_isPic = false;
		g_countForText = 0;
		g_txt = string.Empty;
		// Body content starts just below the title, after a 5-pixel gap.
		g_inforStartY = (int)(titleLable.rect.y + titleLable.rect.height + g_distanceTitleAndInfor);

		timeLabel.SetVisible(false);
		inforLabel.rect = new Rect(startX, g_inforStartY, 640 - startX * 2, 30);
		inforLabel.mystyle.alignment = TextAnchor.UpperLeft;
		// The survey-status block is checked on its own, outside the else-if chain below, so a
		// later matching key overwrites g_title, and branches that append with += add to this
		// text.
		if (inforData["tile"] != null) {
			inforLabel.mystyle.normal.textColor = new Color(0.7137255f,0.32156864f,0.03137255f,1);
			g_title = Datas.getArString("ModalMessagesViewReports.SurveyStatus");
			if (_Global.INT32(inforData["tile"]["canSurveyType"]) != 0) {
				if (_Global.INT32(inforData["tile"]["inSurvey"]) != 0) {
					g_txt = Datas.getArString("ModalMeessagesViewReport.TileOwnerSurveying");
					inforLabel.mystyle.alignment = TextAnchor.UpperCenter;
				}
				else {
					// Remaining freeze time, found by subtracting the current unix time from
					// freezeEndTime; a positive value means the tile is still recovering.
					long g_lastTime = _Global.INT64(inforData["tile"]["freezeEndTime"]) - GameMain.unixtime();
					if (g_lastTime > 0) {
						timeLabel.SetVisible(true);
						g_txt = Datas.getArString("OpenPalace.TileRecovering") + ": ";
						// The text is measured with this object's mystyle, and the label is
						// narrowed to that width so the countdown in timeLabel can follow it 5
						// pixels to the right.
						Vector2 g_size = mystyle.CalcSize(new GUIContent(g_txt));
						inforLabel.rect.x = 220;
						inforLabel.rect.width = g_size.x;
						inforLabel.mystyle.normal.textColor = new Color(0.25098041f,0.16470589f,0.07450981f,1);
						timeLabel.rect.y = g_inforStartY;
						timeLabel.rect.x = inforLabel.rect.x + inforLabel.rect.width + 5;
						timeLabel.txt = _Global.timeFormatStr (g_lastTime);
					}
					else {
						g_txt = Datas.getArString("March.ReadytoSurvey");
						inforLabel.mystyle.alignment = TextAnchor.UpperCenter;
					}
				}
			}
			else {
				g_txt = Datas.getArString("Common.CannotSurvey");
				inforLabel.mystyle.alignment = TextAnchor.UpperCenter;
			}
		}
		if (inforData["unts"] != null) {
			g_title = Datas.getArString("ScoutReport.AvaTroop");
			PopulateUnits((System.Collections.Hashtable)inforData["unts"].Table);
			g_isPic = true;
		}
		else if (inforData["defending_unts"] != null) {
			g_title = Datas.getArString("ScoutReport.DefTroop");
			PopulateUnits((System.Collections.Hashtable)inforData["defending_unts"].Table);
			g_isPic = true;
		}
		else if(inforData["frt"] != null) {
			g_title = Datas.getArString("Common.Fortification");
			string g_baseFormatName;
			foreach (System.Collections.DictionaryEntry g_forItem in inforData["frt"].Table)
			{
				k = (g_forItem.Value as HashObject).Value;
				if (!(((m = g_forItem.Key as string) is string)))
				{
					m = ((string)(Boo.Lang.Runtime.RuntimeServices.Coerce(g_forItem.Key, typeof(string))));
				}
				// Keys have the form "t<n>"; the part after 't' is the fortification id.
				n = _Global.INT32((((m) as string).Split(new char[]{'t'}))[1]);
				g_baseFormatName = "fortName.f" + n;
				if (Walls.instance().isIncludedUnit(n))
					g_txt += Datas.getArString(g_baseFormatName) + ": " + k + "\n";
				// Counted for every entry, including those Walls excludes from the text.
				g_countForText ++;
			}

		}
		else if(inforData["lstlgn"] != null) {
			g_title = Datas.getArString("ModalMessagesViewReports.LastLogin");
			// The value is multiplied by 1000 before formatting.
			g_txt = _Global.timeFormatStr(_Global.INT64(inforData["lstlgn"]) * 1000L);
			g_countForText ++;
		}
		else if(inforData["knght"] != null) {
			g_title = Datas.getArString("ModalMessagesViewReports.KnightCombatLevel");
			g_txt = inforData["knght"]["cbt"].Value + "";
			g_countForText ++;
		}
		else if((inforData["pop"] != null)||(inforData["gld"] != null)||(inforData["hap"] != null)) {
			g_title = Datas.getArString("Common.CityOverview");
			if (inforData["hap"] != null) {
				g_txt += Datas.getArString ("Common.Happiness") + ": " + inforData["hap"].Value + "\n";
				g_countForText ++;
			}
			if (inforData["pop"] != null) {
				g_txt += Datas.getArString ("Common.Population") + ": " + inforData["pop"].Value + "\n";
				g_countForText ++;
			}
			if (inforData["gld"] != null) {
				g_txt += Datas.getArString ("Common.Silver") + ": " + inforData["gld"].Value + "\n";
				g_countForText ++;
			}
		}
		else if(inforData["blds"] != null) {
			g_title = Datas.getArString ("Common.Building") + " " + Datas.getArString ("Common.Levels");
			string oneBuilding;
			System.Collections.DictionaryEntry g_forItem;
			string g_typeString;
			foreach (System.Collections.DictionaryEntry g_forItem_ in inforData["blds"].Table)
			{
				g_forItem = ((System.Collections.DictionaryEntry)(g_forItem_));
				// Level values are stored under keys "a0", "a1", and so on; parseObject joins them
				// into a comma-separated string.
				k = parseObject(g_forItem.Value as HashObject);
				if (!(((m = g_forItem.Key as string) is string)))
				{
					m = ((string)(Boo.Lang.Runtime.RuntimeServices.Coerce(g_forItem.Key, typeof(string))));
				}
				// Keys have the form "b<n>"; the part after 'b' is the building type.
				n = _Global.INT32((m.Split(new char[]{'b'}))[1]);
				oneBuilding = _Global.GetString(k);
				Array temp = (Array)oneBuilding.Split (',');
				g_typeString = null;
				string g_baseFormatName = "buildingName.b" + n;
				// Buildings whose name string is empty are left out, and they do not add to the
				// count.
				if(!string.IsNullOrEmpty(Datas.getArString(g_baseFormatName)))
				{
					for (int i = 0; i < temp.length; i++) {
						int level = _Global.INT32 (temp[i]);

						// Each stored level is mapped to a prestige tier and a displayed level.
						// Tiers 1 to 3 are prefixed with that many stars; any other tier adds no
						// text, but the comma separator is still added.
						var theData = GameMain.GdsManager.GetGds<GDS_Building> ().getPrestigeDataFromRealLv (n, level);
						int prestige = _Global.INT32(theData["prestige"]);
						int bLvl = _Global.INT32(theData["level"]);
						switch (prestige) {
							case 0:
								// g_typeString starts as null; string concatenation treats null as
								// empty.
								g_typeString += bLvl;
								break;
							case 1:
								g_typeString += "* " + bLvl;
								break;
							case 2:
								g_typeString += "** " + bLvl;
								break;
							case 3:
								g_typeString += "*** " + bLvl;
								break;
						}

						if (i != temp.length - 1) {
							g_typeString += ",";
						}
					}
					g_txt += Datas.getArString (g_baseFormatName) + ": " + g_typeString + "\n";
					g_countForText ++;
				}
			}
		}
		else if(TryPopulateResAndLootItemData(inforData)) {
			g_isPic = true;
		}
		else if (inforData["tch"] != null) {
			PopulateResearchesAndSkills (inforData);
		}
	}

	void PopulateResearchesAndSkills (HashObject g_data)
	{
		g_title = Datas.getArString ("Common.Research") + "\n";
		// Keys starting with "t" are research and keys starting with "avaps" are player skills;
		// all other keys are ignored. The "t" test runs first.
		foreach (DictionaryEntry g_forItem in g_data ["tch"].Table) {
			var g_level = _Global.INT32 (g_forItem.Value as HashObject);
			string g_key = g_forItem.Key as string;
			if (g_key.StartsWith ("t")) {
				PopulateResearchInfo (_Global.INT32 (g_key.Split (new char[]{'t'}) [1]), g_level);
			} else if (g_key.StartsWith ("avaps")) {
				PopulateAvaPlayerSkillInfo (_Global.INT32 (g_key.Replace ("avaps", string.Empty)), g_level);
			}
		}
	}

	void PopulateResearchInfo (int id, int level)
	{
		string g_basic = "techName.t" + id;
		g_txt += Datas.getArString (g_basic) + ": " + level + "\n";
		g_countForText++;
	}

	void PopulateAvaPlayerSkillInfo (int id, int level)
	{
		// Skills that GetPlayerSkill does not find are skipped and not counted.
		var g_skillItem = GameMain.Ava.PlayerSkill.GetPlayerSkill (id);
		if (g_skillItem == null) {
			return;
		}
		g_txt += string.Format ("{0}: {1}\n", g_skillItem.Name, level);
		g_countForText++;
	}

	/// <summary>
	/// Returns false only when both "rsc" and "lootitemcount" are absent. Otherwise resource icons
	/// are added first and loot-item icons are appended after them.
	/// </summary>
	bool TryPopulateResAndLootItemData (HashObject g_data)
	{
		var g_resNode = g_data ["rsc"];
		var g_lootItemNode = g_data ["lootitemcount"];
		bool b;
		if (g_resNode == null && g_lootItemNode == null) {
			b = false;
		} else {
			g_title = Datas.getArString ("Common.Resource");
			if (g_resNode != null) {
				PopulateRes (g_resNode);
			}
			if (g_lootItemNode != null) {
				PopulateLootItem (g_lootItemNode);
			}
			b = true;
		}
		return b;
	}

	void PopulateRes (HashObject resNode)
	{
		Array keyTempArray = new Array ();
		Array valueTempArray = new Array ();
		object g_valueItem;
		string g_key;
		int resTypeId;
		foreach (DictionaryEntry g_forItem in resNode.Table) {
			g_valueItem = (g_forItem.Value as HashObject).Value;
			if (!(((g_key = g_forItem.Key as string) is string))) {
				g_key = ((string)(Boo.Lang.Runtime.RuntimeServices.Coerce (g_forItem.Key, typeof(string))));
			}
			// Keys have the form "r<n>"; n selects both the sort order and the icon name pathRes +
			// n.
			resTypeId = _Global.INT32 (g_key.Split (new char[]{'r'}) [1]);
			keyTempArray.Add (_Global.INT32 (resTypeId));
			valueTempArray.Add (g_valueItem);

		}
		// Bubble sort by resource id, ascending, that swaps the amounts in step so they stay
		// paired. For example, keys r3 and r1 end up ordered as 1, 3. An amount is stored as a
		// long when it moves.
		for (int j = keyTempArray.length; j > 0; j--) {
			for (int k = 0; k < j - 1; k ++) {
				if (_Global.INT32 (keyTempArray [k]) > _Global.INT32 (keyTempArray [k + 1])) {
					int temp = _Global.INT32 (keyTempArray [k]);
					keyTempArray [k] = _Global.INT32 (keyTempArray [k + 1]);
					keyTempArray [k + 1] = temp;
					long temp1 = _Global.INT64(valueTempArray[k]);
					valueTempArray[k] = valueTempArray[k + 1];
					valueTempArray[k + 1] = temp1;
				}
			}
		}
		for (int i = 0; i < keyTempArray.length; i++) {
			var resTile = TextureMgr.instance ().ElseIconSpt ().GetTile (pathRes + _Global.INT32 (keyTempArray [i]));
			unitPicArray.push (resTile);
			unitNumArray.push (valueTempArray [i]);
		}
	}

	//把掉落物品数据pop到数据容器
	void PopulateLootItem (HashObject lootItemNode)
	{
		string[] items = _Global.GetObjectKeys (lootItemNode);
		for (int i = 0; i < items.Length; i++) {
			string key = items [i];
			// The first character of the key is dropped, and the rest is the item id.
			int itemId = _Global.INT32 (key.Substring (1));
			var quantity = lootItemNode [key].Value;

			unitPicArray.push (TextureMgr.instance ().LoadTileOfItem (itemId));
			unitNumArray.push (quantity);
		}
	}

	void PopulateUnits (System.Collections.Hashtable unitsData)
	{		
		object g_valueItem;
		string g_key;
		int g_typeId;
		Tile g_unitTile;
		foreach (System.Collections.DictionaryEntry g_forItem in unitsData) {
			g_valueItem = (g_forItem.Value as HashObject).Value;
			g_key = g_forItem.Key as string;
			g_typeId = _Global.INT32 ((g_key.Split (new char[]{'u'}))[1]);
			// Entries whose count is "", "0" or 0 are skipped, as are unit types Barracks does not
			// include, so only present troops get an icon.
			if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(g_valueItem, string.Empty) && !Boo.Lang.Runtime.RuntimeServices.EqualityOperator(g_valueItem, "0") && !Boo.Lang.Runtime.RuntimeServices.EqualityOperator(g_valueItem, 0) && Barracks.instance().isIncludedUnit(g_typeId)) {
				g_unitTile = TextureMgr.instance().UnitSpt().GetTile(pathUnit + g_typeId);
				unitPicArray.push(g_unitTile);
				unitNumArray.push(g_valueItem);
			}
				
		}
	}
	
	/// <summary>
	/// Reads one value per entry, using keys "a0" up to "a" + (count - 1), so the input must use
	/// exactly those sequential keys.
	/// </summary>
	private string parseObject(HashObject data) {
		int index = 0;
		Array a;
		a = new Array();
		foreach(System.Collections.DictionaryEntry k in data.Table) {
			a.push(data["a" + index].Value);
			index++;
		}
		return a.join(",");
	}

}
