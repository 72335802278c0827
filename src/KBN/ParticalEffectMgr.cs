/*
 * Keeps each played effect's GameObject with the time it ends; Update destroys the expired ones,
 * while init, switching effects off and a scene change destroy them all at once.
 * SetAllEffectActive only hides or shows them, and effects played while hidden start hidden.
 */
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// Short particle effects (a touch, a collect): each lives one second on its own object; the
	// server's serverSetting.effectOpen switches them off.
	public class ParticalEffectMgr
	{
		private class Effect
		{
			public GameObject obj;
			public float endTime;
		}

		private const float Lifetime = 1f;

		private static ParticalEffectMgr instance;

		private bool effectEnable = true;
		private bool effectsActive = true;
		private List<Effect> effects = new List<Effect>();

		public static ParticalEffectMgr getInstance()
		{
			if (instance == null)
			{
				instance = new ParticalEffectMgr();
			}
			return instance;
		}

		public void init()
		{
			clear();
			effectEnable = true;
			effectsActive = true;
		}

		public void setEffectEnable(bool enable)
		{
			effectEnable = enable;
			if (!enable)
			{
				clear();
			}
		}

		public void SetAllEffectActive(bool active)
		{
			effectsActive = active;
			for (int i = 0; i < effects.Count; i++)
			{
				effects[i].obj.SetActive(active);
			}
		}

		public void playEffect(int effectId)
		{
			if (!effectEnable)
			{
				return;
			}
			Effect e = new Effect();
			// The id only names the new, empty object.
			e.obj = new GameObject("ParticalEffect_" + effectId);
			e.obj.SetActive(effectsActive);
			// Real time, so a paused or scaled game clock does not stretch the second.
			e.endTime = Time.realtimeSinceStartup + Lifetime;
			effects.Add(e);
		}

		public void onScenceChanged(int sceneLevel)
		{
			clear();
		}

		public void Update()
		{
			float now = Time.realtimeSinceStartup;
			// Walks backwards so RemoveAt does not skip the entry after a removed one.
			for (int i = effects.Count - 1; i >= 0; i--)
			{
				if (effects[i].endTime <= now)
				{
					Object.Destroy(effects[i].obj);
					effects.RemoveAt(i);
				}
			}
		}

		private void clear()
		{
			for (int i = 0; i < effects.Count; i++)
			{
				Object.Destroy(effects[i].obj);
			}
			effects.Clear();
		}
	}
}
