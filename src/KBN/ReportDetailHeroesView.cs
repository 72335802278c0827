using System;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// The heroes one side of a battle took along, in a battle report's detail (DetailObj): a
	// line a hero with its name, level, attack, life and wisdom, from the report's hero part of
	// that side ("s1Hero", "s0Hero" or a rally member's "heros"): { "<id>": { "NAME",
	// "levelInfo": { "RENOWN_LEVEL", "ATTACK", "LIFE", "WISE" } }, ... }. No heroes: no lines.
	[Serializable]
	public class ReportDetailHeroesView : UIObject
	{
		public const float ROW_HEIGHT = 30f;

		public class Hero
		{
			public string name;
			public int level;
			public int attack;
			public int life;
			public int wise;
		}

		public class Data
		{
			public List<Hero> heroes = new List<Hero>();

			public static Data Create(string key, HashObject reportData)
			{
				Data d = new Data();
				if (reportData == null || reportData[key] == null)
					return d;
				HashObject all = reportData[key];
				string[] keys = _Global.GetObjectKeys(all);
				for (int i = 0; i < keys.Length; i++)
				{
					HashObject h = all[keys[i]];
					if (h == null || h["NAME"] == null)
						continue;
					Hero hero = new Hero();
					hero.name = Datas.getArString(_Global.GetString(h["NAME"]));
					HashObject lv = h["levelInfo"];
					if (lv != null)
					{
						hero.level = _Global.INT32(lv["RENOWN_LEVEL"]);
						hero.attack = _Global.INT32(lv["ATTACK"]);
						hero.life = _Global.INT32(lv["LIFE"]);
						hero.wise = _Global.INT32(lv["WISE"]);
					}
					d.heroes.Add(hero);
				}
				return d;
			}
		}

		// Style of the lines (prefab data); the labels are made for each view.
		public Label rowTemplate;

		[NonSerialized] private Data data = new Data();
		[NonSerialized] private List<Label> rows = new List<Label>();

		public Data CurrentData
		{
			get { return data; }
		}

		public override void Init()
		{
			base.Init();
			if (rect.width <= 0f)
				rect = new Rect(0f, 0f, 560f, 0f);
			rows = new List<Label>();
		}

		public override void SetUIData(object param)
		{
			data = param as Data;
			if (data == null)
				data = new Data();
			rows = new List<Label>();
			for (int i = 0; i < data.heroes.Count; i++)
			{
				Hero h = data.heroes[i];
				Label l = new Label();
				if (rowTemplate != null)
					l.mystyle = rowTemplate.mystyle;
				l.rect = new Rect(0f, i * ROW_HEIGHT, rect.width, ROW_HEIGHT);
				l.txt = h.name + "  " + string.Format(Datas.getArString("HeroHouse.Collection_Level"), h.level)
					+ "  " + h.attack + " / " + h.life + " / " + h.wise;
				rows.Add(l);
			}
			rect.height = rows.Count * ROW_HEIGHT;
		}

		public override int Draw()
		{
			if (!visible)
				return -1;
			GUI.BeginGroup(rect);
			for (int i = 0; i < rows.Count; i++)
				rows[i].Draw();
			GUI.EndGroup();
			return 0;
		}

		public override void Clear()
		{
			data = new Data();
			rows = new List<Label>();
			rect.height = 0f;
		}
	}
}
