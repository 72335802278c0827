using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace KBN
{
	// The player's mail: the inbox, the system inbox, the sent box and the battle reports. The
	// headers come from the server (getEmail.php, listReports.php) and stay here; a mail's body
	// and a report's detail are fetched when looked at and kept too. The menus page through the
	// headers by index (getMessageHeader) and act on them by id.
	public class Message
	{
		// the version of the device's mail store (CheckSqlVersion)
		private const int SQL_VERSION = 1;
		private const string SQL_VERSION_KEY = "MAIL_SQL_VERSION";

		public const int PAGE_SIZE = 10;

		// Box numbers the mail menus use (EmailMenu.INBOX_TYPE, ...).
		public const int TYPE_SYS_INBOX = 0;
		public const int TYPE_REPORT = 1;
		public const int TYPE_OUTBOX = 2;
		public const int TYPE_AVA_REPORT = 3;
		public const int TYPE_INBOX = 4;

		private static Message singleton;

		private Dictionary<MessageCacheType, List<HashObject>> headers = new Dictionary<MessageCacheType, List<HashObject>>();
		private Dictionary<string, HashObject> bodies = new Dictionary<string, HashObject>();
		private Dictionary<string, MessageDAO.PrizeItems> prizes = new Dictionary<string, MessageDAO.PrizeItems>();
		private Dictionary<string, HashObject> reportDetails = new Dictionary<string, HashObject>();
		private MessageStatistics statistics = new MessageStatistics();
		private HashObject eventCenterTable;
		private bool ready;
		private ReportViewingType reportViewingType = ReportViewingType.REPORT_VIEW_DOMESTIC;

		public static Message getInstance()
		{
			if (singleton == null)
			{
				singleton = new Message();
				GameMain.instance().resgisterRestartFunc(new Func<object>(delegate()
				{
					singleton = null;
					return null;
				}));
			}
			return singleton;
		}

		public static Message Instance
		{
			get { return getInstance(); }
		}

		public Message()
		{
			foreach (MessageCacheType t in Enum.GetValues(typeof(MessageCacheType)))
				headers[t] = new List<HashObject>();
		}

		public MessageStatistics MessageStatistics
		{
			get { return statistics; }
		}

		public ReportViewingType ReportViewingType
		{
			get { return reportViewingType; }
			set { reportViewingType = value; }
		}

		public HashObject EventCenterTable
		{
			get { return eventCenterTable; }
		}

		public bool IsReady
		{
			get { return ready; }
		}

		public int AllReportCount
		{
			get { return headers[MessageCacheType.report].Count; }
		}

		public int UnreadReportCount
		{
			get { return countUnread(MessageCacheType.report); }
		}

		// Whether the mail and reports kept on the device (the "user_" files that
		// Datas.clearMailAndReport deletes) are of this client's store version; if not, the
		// current version is kept and the caller clears them.
		public bool CheckSqlVersion()
		{
			if (PlayerPrefs.GetInt(SQL_VERSION_KEY, 0) == SQL_VERSION)
			{
				return true;
			}
			PlayerPrefs.SetInt(SQL_VERSION_KEY, SQL_VERSION);
			return false;
		}

		public void SetMessageReady()
		{
			ready = true;
		}

		public void UpdateEventCenterTabel(HashObject seed)
		{
			if (seed != null && seed["eventCenter"] != null)
				eventCenterTable = seed["eventCenter"];
		}

		private static MessageCacheType cacheTypeOf(int type)
		{
			switch (type)
			{
				case TYPE_SYS_INBOX: return MessageCacheType.sysInbox;
				case TYPE_REPORT: return MessageCacheType.report;
				case TYPE_OUTBOX: return MessageCacheType.outbox;
				case TYPE_AVA_REPORT: return MessageCacheType.avaReport;
				default: return MessageCacheType.inbox;
			}
		}

		private static string boxName(MessageCacheType t)
		{
			return t.ToString();
		}

		private int countUnread(MessageCacheType t)
		{
			int n = 0;
			List<HashObject> list = headers[t];
			for (int i = 0; i < list.Count; i++)
			{
				if (_Global.INT32(list[i]["unread"]) != 0)
					n++;
			}
			return n;
		}

		private void updateStatistics()
		{
			statistics.AllInboxCount = headers[MessageCacheType.inbox].Count;
			statistics.AllSysMailCount = headers[MessageCacheType.sysInbox].Count;
			statistics.AllOutBoxCount = headers[MessageCacheType.outbox].Count;
			statistics.UnReadInobxCount = countUnread(MessageCacheType.inbox);
			statistics.UnreadSysMailCount = countUnread(MessageCacheType.sysInbox);
			statistics.InboxMaxId = Math.Max(maxId(MessageCacheType.inbox, "messageId"), maxId(MessageCacheType.sysInbox, "messageId"));
			statistics.OutboxMaxId = maxId(MessageCacheType.outbox, "messageId");
			statistics.ReportMaxId = maxId(MessageCacheType.report, "rid");
			statistics.AvaReportMaxId = maxId(MessageCacheType.avaReport, "rid");
		}

		private int maxId(MessageCacheType t, string key)
		{
			int m = 0;
			List<HashObject> list = headers[t];
			for (int i = 0; i < list.Count; i++)
				m = Math.Max(m, _Global.INT32(list[i][key]));
			return m;
		}

		// Newest first, by id (the server numbers them as they come and sends those above the
		// highest held); a header already held (same id) is replaced. The mail menu's rows hold
		// their header's index (EmailItem.resetData, clickReport, setEmailItemRead) and stand at
		// it (EmailMenu.resultGetReportList: rect.y = i * height): a new header moves the ones
		// below it, so its box's rows go and the menu lists the box again, each row at its index.
		private void mergeHeaders(MessageCacheType t, HashObject list, string idKey)
		{
			if (list == null)
				return;
			object[] values = _Global.GetObjectValues(list);
			List<HashObject> cache = headers[t];
			int held = cache.Count;
			for (int i = 0; i < values.Length; i++)
			{
				HashObject h = values[i] as HashObject;
				if (h == null)
					continue;
				int id = _Global.INT32(h[idKey]);
				int found = -1;
				for (int j = 0; j < cache.Count; j++)
				{
					if (_Global.INT32(cache[j][idKey]) == id)
					{
						found = j;
						break;
					}
				}
				if (found >= 0)
					cache[found] = h;
				else
					cache.Add(h);
			}
			cache.Sort(delegate(HashObject a, HashObject b)
			{
				return _Global.INT32(b[idKey]).CompareTo(_Global.INT32(a[idKey]));
			});
			updateStatistics();
			if (cache.Count > held)
				listAgain(t);
		}

		// The box's rows in the mail menu go (the scroll views EmailMenu lists them in: tab 0 the
		// system inbox, 1 the inbox, 2 the reports, 3 the sent mail) and the menu fills its tab again.
		private static void listAgain(MessageCacheType t)
		{
			global::EmailMenu menu = global::EmailMenu.getInstance();
			if (menu == null)
				return;
			if (t == MessageCacheType.sysInbox)
				menu.scrollInbox.clearUIObject();
			else if (t == MessageCacheType.inbox)
				menu.scrollInbox2.clearUIObject();
			else if (t == MessageCacheType.report)
				menu.scrollReport.clearUIObject();
			else if (t == MessageCacheType.outbox)
				menu.scrollSent.clearUIObject();
			menu.resetPageInfor();
		}

		private static void call(object callback, params object[] args)
		{
			if (callback == null)
				return;
			Boo.Lang.ICallable c = callback as Boo.Lang.ICallable;
			if (c != null)
			{
				c.Call(args);
				return;
			}
			UnityNet.invoke(callback, args);
		}

		// ---- downloading ----

		private void downloadBox(MessageCacheType t, object okFunc)
		{
			WWWForm form = new WWWForm();
			form.AddField("requestType", "GET_MESSAGE_HEADERS");
			form.AddField("boxType", boxName(t));
			form.AddField("maxmailid", maxId(t, "messageId"));
			form.AddField("minmailid", 0);
			UnityNet.shortRequest("getEmail.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				mergeHeaders(t, result["messages"], "messageId");
				call(okFunc);
			}), new Action<string, string>(delegate(string msg, string code)
			{
				call(okFunc);
			}));
		}

		public void DownLoadInboxs(bool isSys, MulticastDelegate okFunc)
		{
			downloadBox(isSys ? MessageCacheType.sysInbox : MessageCacheType.inbox, okFunc);
		}

		public void DownLoadInboxs(bool isSys, Boo.Lang.ICallable okFunc)
		{
			downloadBox(isSys ? MessageCacheType.sysInbox : MessageCacheType.inbox, okFunc);
		}

		public void DownLoadOutboxs(Action okFunc)
		{
			downloadBox(MessageCacheType.outbox, okFunc);
		}

		public void DownLoadOutboxs(Boo.Lang.ICallable okFunc)
		{
			downloadBox(MessageCacheType.outbox, okFunc);
		}

		private void downloadReports(bool ava, object okFunc)
		{
			MessageCacheType t = ava ? MessageCacheType.avaReport : MessageCacheType.report;
			WWWForm form = new WWWForm();
			form.AddField("maxReportId", maxId(t, "rid"));
			form.AddField("ava", ava ? 1 : 0);
			UnityNet.shortRequest("listReports.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				mergeHeaders(t, result["reports"], "rid");
				call(okFunc);
			}), new Action<string, string>(delegate(string msg, string code)
			{
				call(okFunc);
			}));
		}

		// The alliance's latest count alliance-boss battle reports (allianceBoss.php act=report);
		// okFunc gets them as a list of Hashtables (one a report: its header and data as the report
		// view reads them).
		public void viewAllianceBossReport(Action<List<Hashtable>> okFunc, int count)
		{
			viewAllianceBossReport((object)okFunc, count);
		}

		public void viewAllianceBossReport(Boo.Lang.ICallable okFunc, int count)
		{
			viewAllianceBossReport((object)okFunc, count);
		}

		private void viewAllianceBossReport(object okFunc, int count)
		{
			WWWForm form = new WWWForm();
			form.AddField("act", "report");
			form.AddField("count", count);
			UnityNet.shortRequest("allianceBoss.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				List<Hashtable> list = new List<Hashtable>();
				object[] reports = _Global.GetObjectValues(result["reports"]);
				for (int i = 0; i < reports.Length; i++)
				{
					HashObject r = reports[i] as HashObject;
					if (r == null)
						continue;
					Hashtable h = new Hashtable();
					h["header"] = r["header"];
					h["data"] = r["data"];
					list.Add(h);
				}
				UnityNet.invoke(okFunc, new object[] { list });
			}), null);
		}

		// A page of the alliance's march reports (listReports.php, group "a"; typeFilter 0 all, 1
		// the members' attacks, 2 attacks on members); okFunc gets the answer (totalPages) and the
		// page's report headers.
		public void ShowAllianceMarchReportsList(int page, string group, int typeFilter, Action<HashObject, UnityScript.Lang.Array> okFunc, bool ava)
		{
			WWWForm form = new WWWForm();
			form.AddField("group", group);
			form.AddField("page", page);
			form.AddField("typeFilter", typeFilter);
			form.AddField("ava", ava ? 1 : 0);
			UnityNet.shortRequest("listReports.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				UnityScript.Lang.Array list = new UnityScript.Lang.Array();
				object[] reports = _Global.GetObjectValues(result["reports"]);
				for (int i = 0; i < reports.Length; i++)
					list.Add(reports[i]);
				if (okFunc != null)
					okFunc(result, list);
			}), null);
		}

		public void DownLoadReports(Action okFunc)
		{
			downloadReports(false, okFunc);
		}

		public void DownLoadReports(Boo.Lang.ICallable okFunc)
		{
			downloadReports(false, okFunc);
		}

		public void DownloadAvaReports()
		{
			downloadReports(true, null);
		}

		// ---- the headers ----

		public HashObject getMessageHeader(int type, int index)
		{
			List<HashObject> list = headers[cacheTypeOf(type)];
			if (index < 0 || index >= list.Count)
				return null;
			return list[index];
		}

		public int getHeadersCount(int type)
		{
			return headers[cacheTypeOf(type)].Count;
		}

		public void clearMessageHeader()
		{
			bodies.Clear();
			reportDetails.Clear();
		}

		// The mail cache was cleared (Settings' clear cache): forget every header, body, prize
		// and report detail, so the boxes load again from the server.
		public void ResetMessage()
		{
			foreach (List<HashObject> list in headers.Values)
				list.Clear();
			bodies.Clear();
			prizes.Clear();
			reportDetails.Clear();
			statistics = new MessageStatistics();
			ready = false;
		}

		public int CountPage(MessageCacheType t)
		{
			int n = headers[t].Count;
			return Math.Max(1, (n + PAGE_SIZE - 1) / PAGE_SIZE);
		}

		private UnityScript.Lang.Array pageHeaders(MessageCacheType t, int page)
		{
			List<HashObject> list = headers[t];
			int count = Math.Min(list.Count, Math.Max(1, page) * PAGE_SIZE);
			UnityScript.Lang.Array result = new UnityScript.Lang.Array();
			for (int i = 0; i < count; i++)
				result.Add(list[i]);
			return result;
		}

		// The headers of boxType ("inbox" or "outbox"; isSys picks the system inbox) up to page;
		// refresh 1 asks the server first.
		public void ShowList(string boxType, int page, Boo.Lang.ICallable okFunc, bool fromCache, Boo.Lang.ICallable errorFunc, int isSys, int refresh)
		{
			MessageCacheType t = boxType == "outbox" ? MessageCacheType.outbox : (isSys != 0 ? MessageCacheType.sysInbox : MessageCacheType.inbox);
			Action show = delegate()
			{
				HashObject result = new HashObject();
				result["ok"] = new HashObject(true);
				result["pageNo"] = new HashObject(page);
				result["totalPages"] = new HashObject(CountPage(t));
				call(okFunc, result, pageHeaders(t, page));
			};
			if (refresh != 0 || headers[t].Count == 0 || !fromCache)
				downloadBox(t, show);
			else
				show();
		}

		public void ShowList(string boxType, int page, Boo.Lang.ICallable okFunc, bool fromCache, Boo.Lang.ICallable errorFunc)
		{
			ShowList(boxType, page, okFunc, fromCache, errorFunc, 0, 0);
		}

		public void ShowReportList(int page, Boo.Lang.ICallable okFunc, Boo.Lang.ICallable errorFunc, int refresh)
		{
			Action show = delegate()
			{
				call(okFunc, pageHeaders(MessageCacheType.report, page));
			};
			if (refresh != 0 || headers[MessageCacheType.report].Count == 0)
				downloadReports(false, show);
			else
				show();
		}

		private HashObject findHeader(MessageCacheType t, string idKey, int id)
		{
			List<HashObject> list = headers[t];
			for (int i = 0; i < list.Count; i++)
			{
				if (_Global.INT32(list[i][idKey]) == id)
					return list[i];
			}
			return null;
		}

		public HashObject GetMessageByRid(int rid)
		{
			HashObject h = findHeader(MessageCacheType.report, "rid", rid);
			return h != null ? h : findHeader(MessageCacheType.avaReport, "rid", rid);
		}

		// A report another player shared (chat): its header, marked as shared by senderID.
		public HashObject GetReportItem(HashObject otherData, int senderID)
		{
			if (otherData == null)
				return null;
			HashObject h = otherData.Clone();
			h["shareSenderId"] = new HashObject(senderID);
			if (h["rid"] != null && h["detail"] != null)
				reportDetails[_Global.INT32(h["rid"]) + "_" + _Global.INT32(h["side"])] = h["detail"];
			return h;
		}

		// ---- reading ----

		// Loads a mail's body (kept after the first time) and marks it read.
		public void view(string boxType, int messageId, Action<HashObject> okFunc, bool isSys)
		{
			MessageCacheType t = boxType == "outbox" ? MessageCacheType.outbox : (isSys ? MessageCacheType.sysInbox : MessageCacheType.inbox);
			string key = t + "_" + messageId;
			HashObject body;
			if (bodies.TryGetValue(key, out body))
			{
				if (okFunc != null)
					okFunc(body);
				return;
			}
			WWWForm form = new WWWForm();
			form.AddField("requestType", "GET_MESSAGE_FOR_ID");
			form.AddField("messageId", messageId);
			form.AddField("boxType", boxName(t));
			UnityNet.shortRequest("getEmail.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				HashObject message = result["message"] != null ? result["message"] : result;
				bodies[key] = message;
				if (message["prizeItems"] != null)
					prizes[key] = MessageDAO.PrizeItems.FromHash(message["prizeItems"]);
				HashObject header = findHeader(t, "messageId", messageId);
				if (header != null)
					header["unread"] = new HashObject(0);
				updateStatistics();
				if (okFunc != null)
					okFunc(message);
			}), null);
		}

		public MessageDAO.PrizeItems GetPrizeInMail(int mailId, bool isSys)
		{
			MessageDAO.PrizeItems p;
			prizes.TryGetValue((isSys ? MessageCacheType.sysInbox : MessageCacheType.inbox) + "_" + mailId, out p);
			return p;
		}

		public void ClaimPrize(int mailId, bool isSys)
		{
			MessageDAO.PrizeItems p = GetPrizeInMail(mailId, isSys);
			if (p != null)
				p.claimed = true;
		}

		private void fetchReport(int rid, int side, bool setRead, Action<HashObject> okFunc)
		{
			string key = rid + "_" + side;
			HashObject detail;
			HashObject header = GetMessageByRid(rid);
			// a report drawn before without setRead is read from the server when it is opened unread
			if (reportDetails.TryGetValue(key, out detail) && !(setRead && header != null && _Global.INT32(header["unread"]) != 0))
			{
				if (setRead)
					markReportRead(rid);
				if (okFunc != null)
					okFunc(detail);
				return;
			}
			WWWForm form = new WWWForm();
			form.AddField("rid", rid);
			form.AddField("side", side);
			form.AddField("setRead", setRead ? 1 : 0);
			UnityNet.shortRequest("fetchReport.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				HashObject report = result["report"] != null ? result["report"] : result;
				reportDetails[key] = report;
				if (setRead)
					markReportRead(rid);
				if (okFunc != null)
					okFunc(report);
			}), null);
		}

		private void markReportRead(int rid)
		{
			HashObject h = GetMessageByRid(rid);
			if (h != null)
				h["unread"] = new HashObject(0);
		}

		public void viewMarchReport(int rid, int side, Action<HashObject> okFunc)
		{
			fetchReport(rid, side, true, okFunc);
		}

		public void viewMarchReport(int rid, int side, Boo.Lang.ICallable okFunc)
		{
			fetchReport(rid, side, true, new Action<HashObject>(delegate(HashObject r) { call(okFunc, r); }));
		}

		public void viewMarchReportWithoutSetRead(int rid, int side, Boo.Lang.ICallable okFunc)
		{
			fetchReport(rid, side, false, new Action<HashObject>(delegate(HashObject r) { call(okFunc, r); }));
		}

		// Did the player win the battle the report tells of? (the detail's winner side, else the header's).
		public bool IsSuccessReport(HashObject header, HashObject data)
		{
			if (header == null)
				return false;
			int side = _Global.INT32(header["side"]);
			if (data != null && data["winner"] != null)
				return _Global.INT32(data["winner"]) == side;
			return _Global.INT32(header["success"]) != 0;
		}

		// The battle's kind and outcome as report.cs names them (its title, renderAttackResult, and
		// its win or defeat picture): the player's attack on a wild tile (wilderness_), on a city
		// without a lord (barbarian_) or on a lord's city or a boss (attack_: no tile in the report),
		// or the player's city defended.
		public string GetAttackReportType(HashObject header, HashObject data)
		{
			if (header == null)
				return string.Empty;
			bool won = IsSuccessReport(header, data);
			if (_Global.INT32(header["side"]) != 1)
				return won ? "defend_victory" : "defend_defeat";
			if (header["tiletype"] != null && _Global.INT32(header["tiletype"]) != 51)
				return won ? "wilderness_win" : "wilderness_lose";
			if (_Global.INT32(header["defid"]) == 0)
				return won ? "barbarian_win" : "barbarian_lose";
			return won ? "attack_win" : "attack_defeat";
		}

		public void GoToMapFromReport(int x, int y)
		{
			if (reportViewingType == ReportViewingType.REPORT_VIEW_AVA)
				GameMain.instance().gotoMap2(x, y);
			else
				GameMain.instance().gotoMap(x, y);
		}

		// ---- sending ----

		public void SendMessage(string to, string subject, string body, Boo.Lang.ICallable okFunc)
		{
			SendMessage(to, subject, body, new ResultCallback(delegate(HashObject result)
			{
				if (okFunc != null)
					okFunc.Call(new object[] { result });
			}));
		}

		public void SendMessage(string to, string subject, string body, ResultCallback okFunc)
		{
			WWWForm form = new WWWForm();
			form.AddField("emailTo", to);
			form.AddField("subject", subject);
			form.AddField("message", body);
			form.AddField("requestType", "SEND_MESSAGE");
			UnityNet.shortRequest("sendeEmail.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				if (result["message"] != null)
				{
					HashObject one = new HashObject();
					one["a0"] = result["message"];
					mergeHeaders(MessageCacheType.outbox, one, "messageId");
				}
				if (okFunc != null)
					okFunc(result);
			}), null);
		}

		// ---- deleting and marking ----

		private static string joinIds(int[] ids)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			for (int i = 0; ids != null && i < ids.Length; i++)
			{
				if (i > 0)
					sb.Append(",");
				sb.Append(ids[i]);
			}
			return sb.ToString();
		}

		// The headers below a deleted one move up, while the menu's rows keep the index they were
		// given (EmailItem.resetData; the Edit's Delete lists the box again only under 10 rows,
		// EmailMenu.changePageWhenDelMessageNew): the box's rows go and are listed again, each at
		// its header's index, so a row's click opens its own.
		private void removeIds(MessageCacheType t, string idKey, int[] ids)
		{
			if (ids == null)
				return;
			List<HashObject> list = headers[t];
			int held = list.Count;
			for (int i = list.Count - 1; i >= 0; i--)
			{
				int id = _Global.INT32(list[i][idKey]);
				if (System.Array.IndexOf(ids, id) >= 0)
					list.RemoveAt(i);
			}
			updateStatistics();
			if (list.Count < held)
				listAgain(t);
		}

		private void markIds(MessageCacheType t, string idKey, int[] ids)
		{
			if (ids == null)
				return;
			List<HashObject> list = headers[t];
			for (int i = 0; i < list.Count; i++)
			{
				if (System.Array.IndexOf(ids, _Global.INT32(list[i][idKey])) >= 0)
					list[i]["unread"] = new HashObject(0);
			}
			updateStatistics();
		}

		// Sends a mail action to the server; done runs on success (after the cache is updated).
		private void messageAction(string action, MessageCacheType t, int[] ids, Action done)
		{
			WWWForm form = new WWWForm();
			form.AddField("requestType", "ACTION_ON_MESSAGES");
			form.AddField("selectedAction", action);
			form.AddField("selectedMessageIds", joinIds(ids));
			form.AddField("boxType", boxName(t));
			UnityNet.shortRequest("getEmail.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				if (done != null)
					done();
			}), null);
		}

		private void deleteMessages(MessageCacheType t, int[] ids, Action okFunc)
		{
			// the rows go at once: the menu lists the cache again right after asking
			removeIds(t, "messageId", ids);
			messageAction("delete", t, ids, delegate()
			{
				if (okFunc != null)
					okFunc();
			});
		}

		public void DeleteInboxMessages(int[] ids, Action okFunc)
		{
			deleteMessages(MessageCacheType.inbox, ids, okFunc);
		}

		public void DeleteInboxMessagesTrue(int[] ids, Action okFunc)
		{
			deleteMessages(MessageCacheType.inbox, ids, okFunc);
		}

		public void DeleteSysMessages(int[] ids, Action okFunc)
		{
			deleteMessages(MessageCacheType.sysInbox, ids, okFunc);
		}

		public void DeleteSysMessagesTrue(int[] ids, Action okFunc)
		{
			deleteMessages(MessageCacheType.sysInbox, ids, okFunc);
		}

		public void DeleteOutboxMessages(int[] ids, Action okFunc)
		{
			deleteMessages(MessageCacheType.outbox, ids, okFunc);
		}

		public void DeleteMessageInbox(int messageId, bool isSys, Action okFunc)
		{
			deleteMessages(isSys ? MessageCacheType.sysInbox : MessageCacheType.inbox, new int[] { messageId }, okFunc);
		}

		public void DeleteMessageOutbox(int messageId, Action okFunc)
		{
			deleteMessages(MessageCacheType.outbox, new int[] { messageId }, okFunc);
		}

		// Reports: side 0 and side 1 reports go in separate lists (deleteCheckedReports.php).
		public void DeleteReportMessages(int[] rids, Action okFunc)
		{
			System.Collections.Generic.List<int> side0 = new System.Collections.Generic.List<int>();
			System.Collections.Generic.List<int> side1 = new System.Collections.Generic.List<int>();
			for (int i = 0; rids != null && i < rids.Length; i++)
			{
				HashObject h = GetMessageByRid(rids[i]);
				if (h != null && _Global.INT32(h["side"]) == 1)
					side1.Add(rids[i]);
				else
					side0.Add(rids[i]);
			}
			WWWForm form = new WWWForm();
			form.AddField("s0rids", joinIds(side0.ToArray()));
			form.AddField("s1rids", joinIds(side1.ToArray()));
			removeIds(MessageCacheType.report, "rid", rids);
			removeIds(MessageCacheType.avaReport, "rid", rids);
			UnityNet.shortRequest("deleteCheckedReports.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				if (okFunc != null)
					okFunc();
			}), null);
		}

		private void emptyBox(MessageCacheType t, Action okFunc)
		{
			messageAction("empty", t, new int[0], delegate()
			{
				headers[t].Clear();
				updateStatistics();
				if (okFunc != null)
					okFunc();
			});
		}

		public void EmptyInboxMessages(Action okFunc)
		{
			emptyBox(MessageCacheType.inbox, okFunc);
		}

		public void EmptySysInboxMessages(Action okFunc)
		{
			emptyBox(MessageCacheType.sysInbox, okFunc);
		}

		public void EmptyOutboxMessages(Action okFunc)
		{
			emptyBox(MessageCacheType.outbox, okFunc);
		}

		public void EmptyReportMessages(Action okFunc)
		{
			int[] all = new int[headers[MessageCacheType.report].Count];
			for (int i = 0; i < all.Length; i++)
				all[i] = _Global.INT32(headers[MessageCacheType.report][i]["rid"]);
			DeleteReportMessages(all, okFunc);
		}

		public void SetInboxsRead(int[] ids, Action okFunc)
		{
			messageAction("markAsRead", MessageCacheType.inbox, ids, delegate()
			{
				markIds(MessageCacheType.inbox, "messageId", ids);
				if (okFunc != null)
					okFunc();
			});
		}

		public void SetSysboxsRead(int[] ids, Action okFunc)
		{
			messageAction("markAsRead", MessageCacheType.sysInbox, ids, delegate()
			{
				markIds(MessageCacheType.sysInbox, "messageId", ids);
				if (okFunc != null)
					okFunc();
			});
		}

		public void SetReportsRead(int[] rids, Action okFunc)
		{
			WWWForm form = new WWWForm();
			form.AddField("rids", joinIds(rids));
			UnityNet.shortRequest("markReportsRead.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				markIds(MessageCacheType.report, "rid", rids);
				if (okFunc != null)
					okFunc();
			}), null);
		}

		public void SetReportRead(int rid)
		{
			SetReportsRead(new int[] { rid }, null);
		}
	}
}
