/*
 * Owns the AVA parts and hands itself to the seed, units, tile share and inventory, which reach
 * the event and seed through it. Init reads the game seed's "ava" branch and the alliance level;
 * Update moves the event to its next status once the current stage's end time has passed; ClearAll
 * resets the event, seed and alliance.
 */
namespace KBN
{
	// The Alliance-vs-Alliance event for GameMain (GameMain.Ava): its status, read from the seed.
	public class AvaManager
	{
		private AvaEvent avaEvent = new AvaEvent();
		private AvaPlayerSkill playerSkill = new AvaPlayerSkill();
		private AvaAlliance alliance = new AvaAlliance();
		private AvaSeed avaSeed;
		private AvaUnits units;
		private AvaTileShare tileShare;
		private AvaInventory inventory;
		private HashObject seed;

		public AvaManager()
		{
			avaSeed = new AvaSeed(this);
			units = new AvaUnits(this);
			tileShare = new AvaTileShare(this);
			inventory = new AvaInventory(this);
		}

		public AvaUnits Units
		{
			get { return units; }
		}

		public AvaTileShare TileShare
		{
			get { return tileShare; }
		}

		public AvaInventory Inventory
		{
			get { return inventory; }
		}

		public AvaAlliance Alliance
		{
			get { return alliance; }
		}

		public AvaPlayerSkill PlayerSkill
		{
			get { return playerSkill; }
		}

		public AvaEvent Event
		{
			get { return avaEvent; }
		}

		public AvaSeed Seed
		{
			get { return avaSeed; }
		}

		// seed["ava"] = { status, statusEndTime }.
		public void Init()
		{
			HashObject gameSeed = GameMain.instance().getSeed();
			seed = gameSeed == null ? null : gameSeed["ava"];
			if (gameSeed != null && gameSeed["allianceLevel"] != null)
				alliance.Level = _Global.INT32(gameSeed["allianceLevel"]);
			if (seed != null && seed["actId"] != null)
				avaEvent.SetActId(_Global.INT32(seed["actId"]));
			if (seed != null && seed["status"] != null)
				avaEvent.SetStatus((AvaEvent.AvaStatus)_Global.INT32(seed["status"]), _Global.INT64(seed["statusEndTime"]));
		}

		public void Update()
		{
			// nextStatus is cleared after use so the switch happens once, and the new status gets
			// end time 0, so Update does nothing more until Init or a seed sets a new end time.
			if (avaEvent.StatusEndTime > 0 && GameMain.unixtime() >= avaEvent.StatusEndTime && seed != null && seed["nextStatus"] != null)
			{
				avaEvent.SetStatus((AvaEvent.AvaStatus)_Global.INT32(seed["nextStatus"]), 0);
				seed["nextStatus"] = null;
			}
		}

		public void ClearAll()
		{
			seed = null;
			// Units, tile share and inventory are kept: they go through this manager's properties,
			// so they see the new event and seed.
			avaEvent = new AvaEvent();
			avaSeed = new AvaSeed(this);
			alliance = new AvaAlliance();
		}
	}
}
