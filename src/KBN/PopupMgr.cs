/*
 * Polls the server for broadcast pop-ups on a real-time timer and turns each answer into a queue.
 * OnPopups drops expired entries, keeps the maintenance entry apart in curPopInfor, skips entries
 * already queued or, when not repeating, already shown, and sorts the rest. update then shows that
 * queue through ShowNext, one dialog per call, and PlayerPrefs keeps the record of once-only
 * pop-ups across sessions.
 */
using System;
using System.Collections.Generic;
using Boo.Lang;
using UnityEngine;

namespace KBN
{
	// The server's broadcast pop-ups (broadcast.php): notices, update requests and the
	// maintenance notice. MenuMgr ticks it every frame; it asks the server now and then and shows
	// the waiting pop-ups one at a time, the highest priority first, when the player is on the
	// main chrome. While the server is in maintenance the maintenance chat is shown.
	// Answer: { "ok": true, "popups": [ { "id", "type" ("notice" | "update" | "maintenance"),
	//   "priority", "message", "title", "URL", "endTime", "version", "isRepeat" } ] }.
	public class PopupMgr
	{
		/// <summary>
		/// Seconds of real time between requests, counted from when a request starts: a request at
		/// 10s makes the next one due at 310s, whether or not it succeeds.
		/// </summary>
		private const float REQUEST_INTERVAL = 300f;
		private const string SHOWN_KEY = "POPUP_SHOWN_";

		/// <summary>
		/// Wraps a delegate as the ICallable the network call takes; it always returns null.
		/// </summary>
		private class Callable : ICallable
		{
			private readonly Action<object[]> action;

			public Callable(Action<object[]> action)
			{
				this.action = action;
			}

			public object Call(object[] args)
			{
				action(args);
				return null;
			}
		}

		private static PopupMgr s_instance;

		private List<PopupInfor> waiting = new List<PopupInfor>();
		private PopupInfor curPopInfor;
		private bool maintance;
		private float nextRequestTime;
		private bool requesting;

		public static PopupMgr getInstance()
		{
			if (s_instance == null)
			{
				s_instance = new PopupMgr();
			}
			return s_instance;
		}

		public bool getMaintanceFlag()
		{
			return maintance;
		}

		public void clearCurPopInfor()
		{
			curPopInfor = null;
			waiting.Clear();
			// Zero makes the next update ask the server at once.
			nextRequestTime = 0;
		}

		public void update()
		{
			GameMain gameMain = GameMain.instance();
			MenuMgr menuMgr = MenuMgr.getInstance();
			// Nothing is requested or shown until the menu manager is running.
			if (gameMain == null || menuMgr == null || menuMgr.getState() != MENUSTATE.RUNING)
			{
				return;
			}
			if (!requesting && Time.realtimeSinceStartup >= nextRequestTime)
			{
				nextRequestTime = Time.realtimeSinceStartup + REQUEST_INTERVAL;
				requesting = true;
				// The success and error callbacks both clear requesting, so only one request is
				// out at a time.
				global::UnityNet.reqPopupMessage(null, new Callable(OnPopups), new Callable(delegate(object[] args)
				{
					requesting = false;
				}));
			}
			if (maintance)
			{
				if (menuMgr.GetCurMenuName() != "MaintainanceChatMenu")
				{
					// curPopInfor holds the maintenance entry here; testing the current menu first
					// keeps the chat from being pushed again every frame.
					menuMgr.PushMenu("MaintainanceChatMenu", curPopInfor, "trans_immediate");
				}
				return;
			}
			// Pop-ups wait while an error is showing or another menu is on top.
			if (waiting.Count > 0 && menuMgr.GetCurMenuName() == "MainChrom" && (ErrorMgr.instance() == null || !ErrorMgr.instance().IsShow()))
			{
				ShowNext();
			}
		}

		private void OnPopups(object[] args)
		{
			requesting = false;
			HashObject result = args != null && args.Length > 0 ? args[0] as HashObject : null;
			if (result == null)
			{
				return;
			}
			HashObject list = result["popups"];
			bool inMaintance = false;
			long now = GameMain.unixtime();
			for (int i = 0; list != null && list[_Global.ap + i] != null; i++)
			{
				HashObject p = list[_Global.ap + i];
				PopupInfor info = new PopupInfor();
				info.id = _Global.INT32(p["id"]);
				info.type = _Global.GetString(p["type"]);
				info.priority = _Global.INT32(p["priority"]);
				info.message = _Global.GetString(p["message"]);
				info.title = _Global.GetString(p["title"]);
				info.URL = _Global.GetString(p["URL"]);
				info.endTime = _Global.INT64(p["endTime"]);
				info.version = _Global.GetString(p["version"]);
				info.isRepeat = _Global.GetBoolean(p["isRepeat"]);
				// An endTime of 0 means no end; an endTime of 100 with now at 200 is dropped.
				if (info.endTime > 0 && info.endTime < now)
				{
					continue;
				}
				if (info.type == "maintenance")
				{
					inMaintance = true;
					curPopInfor = info;
					continue;
				}
				// This reads as (not repeating and already shown) or already queued, so an entry
				// already waiting or current is skipped even when it repeats.
				if (!info.isRepeat && PlayerPrefs.GetInt(SHOWN_KEY + info.id, 0) == 1 || Contains(info.id))
				{
					continue;
				}
				waiting.Add(info);
			}
			// Leaving maintenance drops the maintenance entry.
			if (maintance && !inMaintance)
			{
				curPopInfor = null;
			}
			maintance = inMaintance;
			// Descending order: priority 5 comes before priority 2.
			waiting.Sort(delegate(PopupInfor a, PopupInfor b) { return b.priority.CompareTo(a.priority); });
		}

		private bool Contains(int id)
		{
			for (int i = 0; i < waiting.Count; i++)
			{
				if (waiting[i].id == id)
				{
					return true;
				}
			}
			return curPopInfor != null && curPopInfor.id == id;
		}

		private void ShowNext()
		{
			PopupInfor info = waiting[0];
			waiting.RemoveAt(0);
			// The entry is marked before the dialog opens, so a non-repeating pop-up counts as
			// shown once it leaves the list.
			if (!info.isRepeat)
			{
				PlayerPrefs.SetInt(SHOWN_KEY + info.id, 1);
			}
			MenuMgr.getInstance().PushConfirmDialog(info.message, info.title, delegate(object param)
			{
				if (!string.IsNullOrEmpty(info.URL))
				{
					Application.OpenURL(info.URL);
				}
			}, null, true);
		}
	}
}
