using System;
using UnityEngine;
using KBN;

// A row of the AVA and league boards (AvAEventMenu): the alliance's place, name and points or league.
[Serializable]
public class AvaRankItem : ListItem
{
	public Label lblRank;
	public Label lblName;
	public Label lblScore;

	public override void SetRowData(object data)
	{
		HashObject row = data as HashObject;
		lblRank.txt = _Global.GetString(row["rank"]);
		lblName.txt = _Global.GetString(row["allianceName"]);
		if (row["score"] != null)
			lblScore.txt = _Global.NumSimlify(_Global.INT64(row["score"]), 3, false);
		else
			lblScore.txt = Datas.getArString("LeagueName.League_" + _Global.GetString(row["league"]));
	}

	public override void DrawItem()
	{
		lblRank.Draw();
		lblName.Draw();
		lblScore.Draw();
	}
}
