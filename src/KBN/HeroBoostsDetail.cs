using System;
using UnityEngine;

namespace KBN
{
	// The hero boosts of one side of a battle report (newHeroInfo.heroBoosts.s0 / s1: { <boost>: value }),
	// one line a boost, laid out in the ComposedUIObj that sits on the same object.
	public class HeroBoostsDetail : MonoBehaviour
	{
		public Label title;
		public Label boostTemplate;

		public void refresh(HashObject boosts)
		{
			ComposedUIObj panel = GetComponent(typeof(ComposedUIObj)) as ComposedUIObj;
			if (panel == null || boosts == null || boostTemplate == null)
				return;
			panel.clearUIObject();
			float y = 0;
			if (title != null)
			{
				title.txt = Datas.getArString("Common.HeroInfo_Boosts");
				title.rect.y = y;
				y += title.rect.height;
				panel.addUIObject(title);
			}
			string[] keys = _Global.GetObjectKeys(boosts);
			System.Array.Sort(keys);
			for (int i = 0; i < keys.Length; i++)
			{
				Label line = UnityEngine.Object.Instantiate(boostTemplate) as Label;
				line.txt = Datas.getArString("HeroBoost." + keys[i]) + "  +" + _Global.GetString(boosts[keys[i]]) + "%";
				line.rect.y = y;
				line.SetVisible(true);
				y += line.rect.height;
				panel.addUIObject(line);
			}
			panel.rect.height = y;
		}
	}
}
