using System.Collections;

namespace KBN
{
	// One step of a new-player guide, read from the fte's steps file (Data/Ftes/<name>):
	// its id (steps run in id order), the guide action it runs (NewFteStep.Begin routes on it),
	// what it shows (NewFteDisplayData), and the server replies the step plays back instead
	// of asking the server while the guide runs (by php name, e.g. "getSeed.php").
	[System.Serializable]
	public class NewFteStepData
	{
		public int id;
		public string guideAction;
		public NewFteDisplayData displayData;
		// The step's json as read, for steps that take more of it (the gear data init steps).
		public HashObject OrgData;

		private Hashtable serverMsgReplays = new Hashtable();

		public NewFteStepData(HashObject jsonData)
		{
			id = -1;
			guideAction = string.Empty;
			OrgData = jsonData;
			if (null == jsonData)
			{
				displayData = new NewFteDisplayData();
				return;
			}
			id = _Global.INT32(jsonData["Id"]);
			guideAction = _Global.GetString(jsonData["GuideAction"]);
			HashObject display = jsonData["DisplayData"];
			displayData = NewFteDisplayData.BuildFromJson(null != display ? display : jsonData);
			HashObject replays = jsonData["ServerMsgReplays"];
			if (null != replays && null != replays.Table)
			{
				foreach (DictionaryEntry entry in replays.Table)
				{
					serverMsgReplays[_Global.GetString(entry.Key)] = entry.Value;
				}
			}
		}

		// The reply this step gives for the php request, or null when it has none.
		public HashObject FindServerMsgReplay(string phpInvoke)
		{
			if (string.IsNullOrEmpty(phpInvoke))
			{
				return null;
			}
			foreach (DictionaryEntry entry in serverMsgReplays)
			{
				string key = (string)entry.Key;
				if (phpInvoke == key || phpInvoke.EndsWith("/" + key) || phpInvoke.Contains(key))
				{
					return entry.Value as HashObject;
				}
			}
			return null;
		}

		public override string ToString()
		{
			return "NewFteStepData id:" + id + " action:" + guideAction;
		}
	}
}
