/*
 * Saves the conversation list to one tab-separated text file and reads it back. Each conversation
 * becomes a "C" line and each of its messages an "M" line after it. Text fields are
 * percent-escaped so tabs or newlines inside them cannot split a line. WriteData rewrites the
 * whole file, and ReadData rebuilds the objects by tying each message line to the conversation
 * line before it. WriteData, ReadData and DeleteDBFile catch and log their exceptions, so the
 * caller never sees an I/O failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace KBN
{
	// The local cache of the private conversations (a file per player under the persistent data
	// path), so the conversation list shows at once before the server answers.
	public class ChatMsgDB
	{
		private static ChatMsgDB instance;

		public static ChatMsgDB GetInstance()
		{
			if (instance == null)
				instance = new ChatMsgDB();
			return instance;
		}

		private string FilePath
		{
			// Rebuilt on every access, so each call uses the tvuid value current at that moment.
			get { return Path.Combine(Application.persistentDataPath, "chatmsg_" + Datas.instance().tvuid() + ".txt"); }
		}

		private static string Esc(string s)
		{
			// A null string is written as an empty field, so it reads back as empty, not null.
			return Uri.EscapeDataString(s == null ? string.Empty : s);
		}

		private static string Unesc(string s)
		{
			return Uri.UnescapeDataString(s);
		}

		// Line "C" + the conversation's fields, then a line "M" + fields for each message.
		public void WriteData(List<SingleConvData> datas)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < datas.Count; i++)
			{
				SingleConvData c = datas[i];
				if (c == null)
					continue;
				// Ten tab-separated fields in all, counting the "C" marker, which is what
				// ReadData's f.Length >= 10 test expects.
				sb.Append("C\t").Append(c.targetId).Append('\t').Append(Esc(c.targetName)).Append('\t').Append(Esc(c.targetAvatar)).Append('\t')
					.Append(Esc(c.targetBadge)).Append('\t').Append(c.targetAllianceId).Append('\t').Append(Esc(c.targetAllianceName)).Append('\t')
					.Append(c.newestChatId).Append('\t').Append(Esc(c.newestDateTime)).Append('\t').Append(c.lastestReadedChatId).Append('\n');
				for (int j = 0; j < c.Count; j++)
				{
					ChatItemData m = c[j];
					if (m == null)
						continue;
					// Fourteen fields counting the "M" marker; isIgnored is stored as 1 or 0.
					sb.Append("M\t").Append(m.chatId).Append('\t').Append(Esc(m.chatType)).Append('\t').Append(m.chatState).Append('\t').Append(m.isIgnored ? 1 : 0).Append('\t')
						.Append(m.userId).Append('\t').Append(Esc(m.userName)).Append('\t').Append(Esc(m.msgContent)).Append('\t').Append(Esc(m.msgDateTime)).Append('\t')
						.Append(m.msgDateTimeHash).Append('\t').Append(Esc(m.allianceName)).Append('\t').Append(m.allianceId).Append('\t').Append(Esc(m.avatar)).Append('\t')
						.Append(Esc(m.badge)).Append('\n');
				}
			}
			try
			{
				File.WriteAllText(FilePath, sb.ToString());
			}
			catch (Exception e)
			{
				_Global.Log("ChatMsgDB write: " + e.Message);
			}
		}

		/// <summary>
		/// Appends to datas without clearing it, so reading twice into one list duplicates every
		/// conversation; a missing file leaves the list unchanged.
		/// </summary>
		public void ReadData(List<SingleConvData> datas)
		{
			string path = FilePath;
			if (!File.Exists(path))
				return;
			string[] lines;
			try
			{
				lines = File.ReadAllLines(path);
			}
			catch (Exception e)
			{
				_Global.Log("ChatMsgDB read: " + e.Message);
				return;
			}
			SingleConvData cur = null;
			for (int i = 0; i < lines.Length; i++)
			{
				string[] f = lines[i].Split('\t');
				// Lines with too few fields or an unknown marker, such as a trailing empty line,
				// are skipped; extra fields are ignored.
				if (f.Length >= 10 && f[0] == "C")
				{
					cur = new SingleConvData();
					cur.targetId = _Global.INT32(f[1]);
					cur.targetName = Unesc(f[2]);
					cur.targetAvatar = Unesc(f[3]);
					cur.targetBadge = Unesc(f[4]);
					cur.targetAllianceId = _Global.INT32(f[5]);
					cur.targetAllianceName = Unesc(f[6]);
					cur.newestChatId = _Global.INT32(f[7]);
					cur.newestDateTime = Unesc(f[8]);
					cur.lastestReadedChatId = _Global.INT32(f[9]);
					datas.Add(cur);
				}
				else if (f.Length >= 14 && f[0] == "M" && cur != null)
				{
					ChatItemData m = new ChatItemData();
					m.chatId = _Global.INT32(f[1]);
					m.chatType = Unesc(f[2]);
					m.chatState = _Global.INT32(f[3]);
					m.isIgnored = f[4] == "1";
					m.userId = _Global.INT32(f[5]);
					m.userName = Unesc(f[6]);
					m.msgContent = Unesc(f[7]);
					m.msgDateTime = Unesc(f[8]);
					m.msgDateTimeHash = _Global.INT64(f[9]);
					m.allianceName = Unesc(f[10]);
					m.allianceId = _Global.INT32(f[11]);
					m.avatar = Unesc(f[12]);
					m.badge = Unesc(f[13]);
					cur.Add(m);
				}
			}
		}

		public void DeleteDBFile()
		{
			try
			{
				if (File.Exists(FilePath))
					File.Delete(FilePath);
			}
			catch (Exception e)
			{
				_Global.Log("ChatMsgDB delete: " + e.Message);
			}
		}
	}
}
