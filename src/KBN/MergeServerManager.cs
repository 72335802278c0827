using System;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// The server merge as the seed tells it (seed serverMerge: the player's merge and the merge
	// schedule) and the player's choice of the account to keep (serverMergeChoice.php).
	public class MergeServerManager
	{
		private static MergeServerManager singleton;

		private HashObject source;
		private ServerMergeDetail myDetail;
		private List<MergerServerUnit> allMerges = new List<MergerServerUnit>();

		public static MergeServerManager getInstance()
		{
			if (singleton == null)
				singleton = new MergeServerManager();
			return singleton;
		}

		// The player's merge, read again whenever the seed's serverMerge was replaced; null while
		// the seed has none.
		public ServerMergeDetail MyServerMergeDetail
		{
			get
			{
				priv_readSeed();
				return myDetail;
			}
		}

		public List<MergerServerUnit> AllMergerServerList
		{
			get
			{
				priv_readSeed();
				return allMerges;
			}
		}

		// Tells the server which account to keep (0 takes the choice back); when it agrees the
		// choice is kept and the merge menu is told (SaveServerOK).
		public void RequestChoice(int serverId)
		{
			WWWForm form = new WWWForm();
			form.AddField("serverId", serverId);
			UnityNet.shortRequest("serverMergeChoice.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				ServerMergeDetail detail = MyServerMergeDetail;
				if (detail != null)
				{
					detail.LastChoiceServerId = serverId;
					if (source != null)
						source["lastChoiceServerId"] = new HashObject(serverId);
				}
				MenuMgr.getInstance().sendNotification("SaveServerOK", null);
			}), null);
		}

		private void priv_readSeed()
		{
			HashObject seed = GameMain.instance() == null ? null : GameMain.instance().getSeed();
			HashObject node = seed == null ? null : seed["serverMerge"];
			if (object.ReferenceEquals(node, source))
				return;
			source = node;
			myDetail = node == null ? null : ServerMergeDetail.FromHash(node);
			allMerges = new List<MergerServerUnit>();
			HashObject list = node == null ? null : node["allMerge"];
			for (int i = 0; list != null && list["a" + i] != null; i++)
				allMerges.Add(MergerServerUnit.FromHash(list["a" + i]));
		}
	}
}
