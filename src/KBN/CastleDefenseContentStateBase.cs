using System;
using System.Collections;

namespace KBN
{
	// One state of the castle's selective-defense (hidden troops) panel; CastleDefenseContent forwards
	// its drawing, updates and button presses to the current state.
	[Serializable]
	public abstract class CastleDefenseContentStateBase
	{
		public CastleDefenseContent owner;

		public abstract CastleDefenseContent.StateType GetStateType();

		public virtual void OnEnter()
		{
			RefreshDefenseAmount();
		}

		public virtual void OnExit()
		{
			owner.HideTroopsDetailTip.txt = "";
		}

		public virtual void Update()
		{
			owner.HideTroopsSwitch.Update();
		}

		// What every state shows: the switch, its caption and the line under them.
		public virtual void Draw()
		{
			owner.HideTroopsSwitch.Draw();
			owner.SplitLine.Draw();
		}

		// The server answered the hide / unhide switch: take its seed changes.
		public virtual void OnHideTroopsSuccess(HashObject result)
		{
			if (result != null && result["updateSeed"] != null)
			{
				UpdateSeed.instance().update_seed(result["updateSeed"]);
			}
			RefreshDefenseAmount();
		}

		// The switch was pressed: ask the server to hide (or show again) the city's troops.
		public virtual void OnHideTroopsSwitch()
		{
			owner.RequestHideTroops(!owner.HideTroopsSwitch.on);
		}

		public virtual void OnChooseTroops()
		{
			MenuMgr.getInstance().PushMessage(Datas.getArString("SelectiveDefense.Tips_2"));
		}

		public virtual void OnRechooseTroops()
		{
			OnChooseTroops();
		}

		public virtual void OnDismissTroops()
		{
			MenuMgr.getInstance().PushMessage(Datas.getArString("SelectiveDefense.Tips_2"));
		}

		public virtual void OnDismissSuccess()
		{
			MoveSelectiveDefenseBackToCityUnits();
			RefreshDefenseAmount();
		}

		public virtual void OnDeployStarted()
		{
			RefreshDefenseAmount();
		}

		public virtual void OnSelectiveDefenseCountChanged()
		{
			RefreshDefenseAmount();
		}

		// Troops standing in the city's selective defense (seed selective_defense.c<cityId>.u<typeId>).
		protected virtual int CalculateSelectiveDefenseAmount()
		{
			int amount = 0;
			HashObject all = owner.Seed == null ? null : owner.Seed["selective_defense"];
			HashObject city = all == null ? null : all["c" + owner.CurrentCityId];
			if (city == null)
			{
				return 0;
			}
			foreach (DictionaryEntry e in city.Table)
			{
				string key = e.Key as string;
				if (key != null && key.StartsWith("u"))
				{
					amount += _Global.INT32(e.Value);
				}
			}
			return amount;
		}

		protected void RefreshDefenseAmount()
		{
			owner.DefenseAmount.txt = CalculateSelectiveDefenseAmount() + "/" + owner.DefenseCapacity;
		}

		// The hidden troops go back to the city's troops (seed units.city<id>.unt<typeId>).
		protected void MoveSelectiveDefenseBackToCityUnits()
		{
			HashObject seed = owner.Seed;
			HashObject all = seed == null ? null : seed["selective_defense"];
			HashObject city = all == null ? null : all["c" + owner.CurrentCityId];
			if (city == null)
			{
				return;
			}
			object[] keys = _Global.GetObjectKeys(city);
			for (int i = 0; i < keys.Length; i++)
			{
				string key = keys[i].ToString();
				if (!key.StartsWith("u"))
				{
					continue;
				}
				int typeId = _Global.INT32(key.Substring(1));
				int count = _Global.INT32(city[key]);
				if (count > 0)
				{
					BarracksBase.baseSingleton.addUnitsToSeed(typeId, count, owner.CurrentCityId);
				}
			}
			all.Remove("c" + owner.CurrentCityId);
			MenuMgr.getInstance().sendNotification("SelectiveDefenseCountChanged", null);
		}
	}
}
