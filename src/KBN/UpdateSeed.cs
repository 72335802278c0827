/*
 * Declares the abstract contract for requesting and applying seed updates. Callers reach the
 * implementation through the static singleton field, which instance() returns unchanged, so it
 * stays null until something assigns it. UpdateSeedCallback wraps a plain Action as the ICallable
 * that the two-argument update_seed_ajax takes as its done callback.
 */
using System;
using Boo.Lang;

namespace KBN
{
	// Keeps the seed up to date: asks the server (updateSeed.php) and applies the parts of the
	// answer (queues, troops, marches, items, ...). The global UpdateSeed
	// (src/Discover_the_War_of_Empire/Assets/Scripts/UpdateSeed.cs) fills in each part.
	public abstract class UpdateSeed
	{
		// A function to run when a seed update is done, as the ICallable update_seed_ajax takes.
		public class UpdateSeedCallback : ICallable
		{
			/// <summary>
			/// This must not be null, because Call invokes it without a check.
			/// </summary>
			private Action callback;

			public UpdateSeedCallback(Action callback)
			{
				this.callback = callback;
			}

			/// <summary>
			/// The arguments are ignored and null is returned, so the caller gets no result back,
			/// and each call runs the action again.
			/// </summary>
			public object Call(object[] args)
			{
				callback();
				return null;
			}
		}

		/// <summary>
		/// This field is set from outside the class, because instance() does no lazy creation of
		/// its own.
		/// </summary>
		public static UpdateSeed singleton;

		public static UpdateSeed instance()
		{
			return singleton;
		}

		/// <summary>
		/// This property is write-only and typed as object, so callers can set it but never read it
		/// back.
		/// </summary>
		public abstract object DisableUpdateSeed { set; }
		public abstract void init(HashObject sd);
		public abstract void followCheckQuest(int cnt);
		public abstract void followCheckQuestForBuiding(int cnt);
		public abstract void followCheckQuestForMarch(int cnt);
		public abstract bool update_seed_ajax();
		public abstract bool update_seed_ajax_Force();
		public abstract void update_seed_ajax(bool marchForceUpdateFlag, ICallable updateSeedDoneCallback);
		public abstract bool autoUpdateResult(HashObject result);
		public abstract void checkDataUpgrade(HashObject result);
		public abstract void update_serverSetting(HashObject setting);
		public abstract void update_chatNotice(HashObject notices);
		public abstract void update_salesNotice(HashObject notices);
		public abstract void updateCityComingTime();
		public abstract void updateOfferParams();
		public abstract void update_trainslots(HashObject slots);
		public abstract void delete_trainslots(HashObject slots);
		public abstract void update_wallTrainSlots(HashObject slots);
		public abstract void update_inventory(HashObject inventory);
		public abstract void update_cityUnits(HashObject cityUnits);
		public abstract void update_help_research(object updateResearch);
		public abstract void update_help_construct(object updateConstruct);
		public abstract void update_players(HashObject players);
		public abstract void update_allianceNames(HashObject allianceNames);
		public abstract void update_atkinc(HashObject ackinc);
		public abstract void updateMarchId(HashObject updateMarchIdObj);
		public abstract void update_wilderness(HashObject updateWilderness);
		public abstract bool update_march(HashObject updateMarch);
		public abstract bool update_seed(HashObject updateSeed);
		public abstract void addKnights(HashObject knights);
	}
}
