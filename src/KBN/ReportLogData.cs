using System;
using System.Collections.Generic;

namespace KBN
{
	// A battle report's log (getReportLog.php "log") as the entries ReportLogMenu lists: one
	// entry a round, titled with its number, telling what each side lost in it. A round is
	// { "rnd": n, "s1": { "u<troopId>": lost, ... }, "s0": { ... } } (s1 attacker, s0 defender).
	public class ReportLogData
	{
		public class LogData
		{
			public string title;
			public string content;

			public LogData(string title, string content)
			{
				this.title = title;
				this.content = content;
			}
		}

		public List<LogData> logDatas = new List<LogData>();

		public static ReportLogData CreateReportLogData(HashObject log)
		{
			ReportLogData d = new ReportLogData();
			if (log == null)
				return d;
			string[] keys = _Global.GetObjectKeys(log);
			for (int i = 0; i < keys.Length; i++)
			{
				HashObject round = log["a" + i];
				if (round == null)
					round = log[keys[i]];
				int n = round["rnd"] != null ? _Global.INT32(round["rnd"]) : i + 1;
				string title = string.Format(Datas.getArString("BattleReport.Round"), n);
				string content = Datas.getArString("Common.Attackers") + ": " + LossesText(round["s1"])
					+ "\n" + Datas.getArString("Common.Defenders") + ": " + LossesText(round["s0"]);
				d.logDatas.Add(new LogData(title, content));
			}
			return d;
		}

		// "lost n name, ..." for one side of a round.
		private static string LossesText(HashObject side)
		{
			if (side == null)
				return "-";
			string[] keys = _Global.GetObjectKeys(side);
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			for (int i = 0; i < keys.Length; i++)
			{
				if (!keys[i].StartsWith("u"))
					continue;
				if (sb.Length > 0)
					sb.Append(", ");
				sb.Append("-" + _Global.NumFormat(_Global.INT64(side[keys[i]])) + " " + Datas.getArString("unitName." + keys[i]));
			}
			return sb.Length > 0 ? sb.ToString() : "-";
		}
	}
}
