/*
 * Reads the player's AVA march generals from the manager's seed, looks up knight names and
 * textures through General, and asks the server to assign the defending general.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// The generals the player has sent into the AVA event (AVA seed "marchGenerals"), and the one
	// assigned to defend the outpost (avaAssignGeneral.php).
	public class AvaUnits
	{
		private AvaManager manager;

		public AvaUnits(AvaManager manager)
		{
			this.manager = manager;
		}

		public List<GeneralInfoVO> GetMarchGeneralList()
		{
			// Each call builds a fresh list with a new GeneralInfoVO for each value under
			// marchGenerals, in the order GetObjectValues gives them.
			List<GeneralInfoVO> list = new List<GeneralInfoVO>();
			HashObject data = manager.Seed.Data;
			object[] generals = _Global.GetObjectValues(data == null ? null : data["marchGenerals"]);
			for (int i = 0; i < generals.Length; i++)
			{
				GeneralInfoVO vo = new GeneralInfoVO();
				vo.mergeDataFrom(generals[i]);
				list.Add(vo);
			}
			return list;
		}

		public string GetKnightTextureName(int knightId)
		{
			return General.singleton.getKnightTexNameById(knightId);
		}

		public string GetKnightShowName(int knightId)
		{
			return General.singleton.getKnightShowNameById(knightId);
		}

		public void RequestAvaGeneralAssign(int knightId)
		{
			WWWForm form = new WWWForm();
			form.AddField("kid", knightId);
			form.AddField("actId", manager.Event.GetActId());
			UnityNet.shortRequest("avaAssignGeneral.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				// The loaded seed is patched with the new knight id so AssignKnightId returns it
				// at once; with no seed loaded only the notification goes out.
				if (manager.Seed.Data != null)
					manager.Seed.Data["assignKnightId"] = new HashObject(knightId);
				MenuMgr.getInstance().sendNotification("ava_general_assigned", knightId);
			}), null);
		}
	}
}
