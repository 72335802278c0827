/*
 * Displays one row of a combat statistics list. SetRowData takes a Hashtable for the row and fills
 * the key and value labels from whichever known stat key it holds. Draw then paints a divider
 * line, the key label and the value label inside the row's rect. Init sets up the two labels and
 * the divider background. Whether real numbers or "--" placeholders appear depends on
 * PlayerProfile.bNum at the moment SetRowData runs.
 */
using System;
using Boo.Lang.Runtime;
using System.Collections;
using UnityEngine;
using KBN;

[Serializable]
public class MyCombatStatsItem
{
	/// <summary>
	/// 数值列
	/// </summary>
	public string mValue;
}

/// <summary>
/// One row widget pairing a localized stat name with its value, with a divider line drawn beneath
/// both.
/// </summary>
[Serializable]
public class CombatStatsItem : ListItem
{
	/// <summary>
	/// The _value
	/// </summary>
	public SimpleLabel mValue;

	/// <summary>
	/// The _key
	/// </summary>
	public SimpleLabel mKey;

	public SimpleLabel mLine;

	/// <summary>
	/// The _data
	/// </summary>
	[NonSerialized]
	public Hashtable _data = new Hashtable();

	public CombatStatsItem()
	{
	}

	public override void SetRowData(object obj)
	{
		// The as-cast yields null for anything that is not a Hashtable, so the first key lookup
		// below would then throw.
		_data = ((obj as Hashtable));
		// This flag decides the display: when set, real values are formatted; otherwise every
		// matched stat shows "--" so the row layout stays the same.
		if (PlayerProfile.bNum)
		{
			// A missing Hashtable key reads as null, so each check passes only for keys the row
			// actually carries. Every match overwrites both labels, so if several keys are
			// present, the last matching check in this order sets the text.
			if (null != _data["lossedMight"])
			{
				this.mKey.txt = Datas.getArString("MainChrome.lossedMight") + ": ";
				// Count values are parsed to a 64-bit integer, then passed to NumFormat for
				// display; kills below is shown as its raw string instead.
				this.mValue.txt = _Global.NumFormat(_Global.INT64(_data["lossedMight"].ToString()));
			}
			if (null != _data["kills"])
			{
				this.mKey.txt = Datas.getArString("MainChrome.Kills_Title") + ": ";
				this.mValue.txt = _data["kills"].ToString();
			}
			if (null != _data["combatVicitries"])
			{
				this.mKey.txt = Datas.getArString("MainChrome.combatVicitries") + ": ";
				this.mValue.txt = _Global.NumFormat(_Global.INT64(_data["combatVicitries"].ToString()));
			}
			if (null != _data["combatLossers"])
			{
				this.mKey.txt = Datas.getArString("MainChrome.combatLossers") + ": ";
				this.mValue.txt = _Global.NumFormat(_Global.INT64(_data["combatLossers"].ToString()));
			}
			if (null != _data["victoryRate"])
			{
				this.mKey.txt = Datas.getArString("MainChrome.victoryRate") + ": ";
				// Rate values get a percent sign appended without any numeric formatting, so a
				// stored 57 shows as "57%".
				this.mValue.txt = _data["victoryRate"] + "%";
			}
			if (null != _data["attackVictories"])
			{
				this.mKey.txt = Datas.getArString("MainChrome.attackVictories") + ": ";
				this.mValue.txt = _Global.NumFormat(_Global.INT64(_data["attackVictories"].ToString()));
			}
			if (null != _data["attackVictoriesRate"])
			{
				this.mKey.txt = Datas.getArString("MainChrome.attackVictoriesRate") + ": ";
				this.mValue.txt = _data["attackVictoriesRate"] + "%";
			}
			if (null != _data["defenseVictories"])
			{
				this.mKey.txt = Datas.getArString("MainChrome.defenseVictories") + ": ";
				this.mValue.txt = _Global.NumFormat(_Global.INT64(_data["defenseVictories"].ToString()));
			}
			if (null != _data["defenseVictoriesRate"])
			{
				this.mKey.txt = Datas.getArString("MainChrome.defenseVictoriesRate") + ": ";
				this.mValue.txt = _data["defenseVictoriesRate"] + "%";
			}
			if (null != _data["lossedMight"])
			{
				this.mKey.txt = Datas.getArString("MainChrome.lossedMight") + ": ";
				this.mValue.txt = _Global.NumFormat(_Global.INT64(_data["lossedMight"].ToString()));
			}
			if (null != _data["scoutCount"])
			{
				this.mKey.txt = Datas.getArString("MainChrome.scoutCount") + ": ";
				this.mValue.txt = _Global.NumFormat(_Global.INT64(_data["scoutCount"].ToString()));
			}
		}
		else
		{
			if (null != _data["lossedMight"])
			{
				this.mKey.txt = Datas.getArString("MainChrome.lossedMight") + ": ";
				this.mValue.txt = "--";
			}
			if (null != _data["kills"])
			{
				this.mKey.txt = Datas.getArString("MainChrome.Kills_Title") + ": ";
				this.mValue.txt = "--";
			}
			if (null != _data["combatVicitries"])
			{
				this.mKey.txt = Datas.getArString("MainChrome.combatVicitries") + ": ";
				this.mValue.txt = "--";
			}
			if (null != _data["combatLossers"])
			{
				this.mKey.txt = Datas.getArString("MainChrome.combatLossers") + ": ";
				this.mValue.txt = "--";
			}
			if (null != _data["victoryRate"])
			{
				this.mKey.txt = Datas.getArString("MainChrome.victoryRate") + ": ";
				this.mValue.txt = "--";
			}
			if (null != _data["attackVictories"])
			{
				this.mKey.txt = Datas.getArString("MainChrome.attackVictories") + ": ";
				this.mValue.txt = "--";
			}
			if (null != _data["attackVictoriesRate"])
			{
				this.mKey.txt = Datas.getArString("MainChrome.attackVictoriesRate") + ": ";
				this.mValue.txt = "--";
			}
			if (null != _data["defenseVictories"])
			{
				this.mKey.txt = Datas.getArString("MainChrome.defenseVictories") + ": ";
				this.mValue.txt = "--";
			}
			if (null != _data["defenseVictoriesRate"])
			{
				this.mKey.txt = Datas.getArString("MainChrome.defenseVictoriesRate") + ": ";
				this.mValue.txt = "--";
			}
			if (null != _data["lossedMight"])
			{
				this.mKey.txt = Datas.getArString("MainChrome.lossedMight") + ": ";
				this.mValue.txt = "--";
			}
			if (null != _data["scoutCount"])
			{
				this.mKey.txt = Datas.getArString("MainChrome.scoutCount") + ": ";
				this.mValue.txt = "--";
			}
		}
	}

	public override int Draw()
	{
		// BeginGroup makes the children's rects relative to this row, and every Begin needs the
		// matching EndGroup below. The line is drawn first so the key and value labels paint over
		// it.
		GUI.BeginGroup(this.rect);
		this.mLine.Draw();
		this.mKey.Draw();
		this.mValue.Draw();
		GUI.EndGroup();
		return 0;
	}

	public override void Init()
	{
		this.mKey.Init();
		this.mValue.Init();
		// The divider gets its texture here rather than in the constructor, so Init must run
		// before Draw shows the line.
		this.mLine.setBackground("between line_list_small", TextureType.DECORATION);
	}
}
