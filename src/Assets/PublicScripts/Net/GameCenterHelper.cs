/*
 * Wraps GameCenter calls for achievements, leaderboards and challenges behind an enabled check,
 * and binds or switches the player's game-center identity. isEnabled compares the platform value
 * from Datas. For one value it asks NativeCaller for sign-in state, for another it returns the
 * flag set by SetEnable, and otherwise it gives false. The sync methods turn seed data or a server
 * reply into report calls. Binding sends a signup request, and BindResultHandler handles the
 * reply: it either restarts the game or stores the returned server data and resyncs achievements.
 */
using KBN;
using System;
using System.Runtime.CompilerServices;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using System.Linq;
using System.Collections;
using Array = UnityScript.Lang.Array;

public static class GameCenterHelper
{
	[NonSerialized]
	private static bool gameCenterEnable;

	/// <summary>
	/// No platform value other than the two checked here enables anything.
	/// </summary>
	public static bool isEnabled()
	{
		if ((KBN.Datas.AppStore)2 == KBN.Datas.GetPlatform())
		{
				return NativeCaller.IsSignInGameServices();
		}
		if ((KBN.Datas.AppStore)1 == KBN.Datas.GetPlatform())
		{
			return gameCenterEnable;
		}
		return false;
	}

	public static void SetEnable(bool val)
	{
		gameCenterEnable = val;
	}

	public static void Authenticate()
	{
		GameCenter.Authenticate();
	}

	public static void ReportAchievementProgress(string id, double progress)
	{
		if (isEnabled())
		{
			GameCenter.ReportAchievementProgress(id, progress);
		}
	}

	public static void ShowAchievementsUI()
	{
		if (isEnabled())
		{
			GameCenter.ShowAchievementsUI();
		}
	}

	public static void SyncGameCenterAchievement()
	{
		// The flag is set before the seed checks. It stays on even when the seed has no gameCenter
		// data, and the reports below pass isEnabled on the platform that reads this flag.
		SetEnable(true);
		HashObject seed = GameMain.instance().getSeed();
		if (RuntimeServices.EqualityOperator(seed, (object)null))
		{
			return;
		}
		if (RuntimeServices.EqualityOperator(seed["gameCenter"], null))
		{
			return;
		}
		if (!RuntimeServices.EqualityOperator(seed["gameCenter"]["unfinishedAchievements"], null))
		{
			Hashtable table = seed["gameCenter"]["unfinishedAchievements"].Table;
			int num = 0;
			// Entries are looked up by keys numbered from "a0" up to the table's count, so a table
			// of 3 entries is read as a0, a1 and a2.
			while (num < table.Count)
			{
				object obj = table[RuntimeServices.op_Addition("a", (object)num)];
				if (!(obj is HashObject))
				{
					obj = RuntimeServices.Coerce(obj, typeof(HashObject));
				}
				HashObject hashObject = (HashObject)obj;
				object value = hashObject.Value;
				if (!(value is string))
				{
					value = RuntimeServices.Coerce(value, typeof(string));
				}
				string text = (string)value;
				// Each unfinished achievement is reported as fully complete, at 100.
				ReportAchievementProgress(text, 100f);
				num++;
			}
		}
	}

	public static void ShowLeaderboardUI()
	{
		if (!isEnabled())
		{
			return;
		}
		KBN.Datas.DeviceInfo deviceInfo = Datas.instance().getDeviceInfo();
		GameCenter.ShowLeaderboardUI(deviceInfo);
	}

	public static void ReportScore(long score, string boardId, ICallable callback)
	{
		if (isEnabled())
		{
			GameCenter.ReportScore(score, boardId, (MulticastDelegate)callback);
		}
	}

	public static void SyncGameCenterLeaderBoard()
	{
		// Runs only on iPhone or Android players, and only when isEnabled passes.
		if (isEnabled() && (RuntimePlatform.IPhonePlayer == Application.platform || RuntimePlatform.Android == Application.platform))
		{
			ICallable ackCallback = new CompilerGenerated.uh(on_reqGameCenterLeaderBoardData_OK);
			UnityNet.reqGameCenterLeaderBoardData(ackCallback, null);
		}
	}

	internal static void on_reqGameCenterLeaderBoardData_OK(HashObject result)
	{
		// Any non-null "ok" entry counts as success, whatever its value.
		if (null != result["ok"])
		{
			// Each key of gc_leaderboard is a board id, and its value is the score for that board.
			Array array = (Array)(System.Array)_Global.GetObjectKeys(result["gc_leaderboard"]);
			_Global.Log(RuntimeServices.op_Addition("---------------leaderboard count:", (object)array.length));
			int num = default(int);
			for (num = 0; num < array.length; num++)
			{
				string text = RuntimeServices.op_Addition((object)array[num], string.Empty);
				long score = _Global.INT64(result["gc_leaderboard"][text]);
				string text2 = string.Format("-------------score:{0},boardId:{1}", score, text);
				_Global.Log(text2);
				// Sent with no callback; ReportScore checks isEnabled again for each board.
				ReportScore(score, text, null);
			}
		}
	}

	public static void showChallengeUI()
	{
		if (isEnabled())
		{
			KBN.Datas.DeviceInfo deviceInfo = Datas.instance().getDeviceInfo();
			GameCenter.ShowGameCenterChallengesUI(deviceInfo);
		}
	}

	public static void bindGameCenterId(string playerId, string alias, ICallable callback)
	{
		BindRequest bindRequest = new BindRequest();
		bindRequest.playerId = playerId;
		bindRequest.alias = alias;
		bindRequest.callback = callback;
		// The handler captures the request so the reply can use this player id, alias and caller
		// callback.
		ICallable ackCallback = new CompilerGenerated.uh(new BindResultHandler(bindRequest).Invoke);
		UnityNet.signup(Datas.instance().worldid(), ackCallback, null, bindRequest.playerId, bindRequest.alias);
	}

	public static void switchGuestAccount(ICallable callback)
	{
		Datas.instance().clearClientUserData();
		if (!RuntimeServices.EqualityOperator(callback, (object)null))
		{
			callback.Call(new object[1] { (object)true });
		}
		GameMain.instance().restartGame();
	}

	public static void switchGameCenterAccount(string playerId, string alias, ICallable callback)
	{
		// After clearing, both the current and the bound id and alias are set to the same values
		// before the caller gets true and the game restarts.
		Datas.instance().clearClientUserData();
		Datas.instance().SetGameCenterPlayerId(playerId);
		Datas.instance().SetGameCenterAlias(alias);
		Datas.instance().SetGameCenterPlayerId_Binded(playerId);
		Datas.instance().SetGameCenterAlias_Binded(alias);
		if (!RuntimeServices.EqualityOperator(callback, (object)null))
		{
			callback.Call(new object[1] { (object)true });
		}
		GameMain.instance().restartGame();
	}

	[Serializable]
	internal class BindRequest
	{
		internal string playerId;

		internal string alias;

		internal ICallable callback;
	}

	[Serializable]
	internal class BindResultHandler
	{
		internal BindRequest request;

		public BindResultHandler(BindRequest request)
		{
			this.request = request;
		}

		/// <summary>
		/// The bound id and alias are stored whatever the reply says. If the reply's tvuid differs
		/// from the current one, the caller gets true and the game restarts. Otherwise the server
		/// data, tvuid and first world id are saved, achievements are resynced and the caller gets
		/// false.
		/// </summary>
		public void Invoke(HashObject result)
		{
			Datas.instance().SetGameCenterPlayerId_Binded(request.playerId);
			Datas.instance().SetGameCenterAlias_Binded(request.alias);
			int num = _Global.INT32(result["tvuid"]);
			if (num != Datas.instance().tvuid())
			{
				if (!RuntimeServices.EqualityOperator(request.callback, (object)null))
				{
					request.callback.Call(new object[1] { (object)true });
				}
				GameMain.instance().restartGame();
				return;
			}
			HashObject hashObject = result["worldid"];
			// Only the first entry, key "a0", of the worldid list is used.
			int num2 = _Global.INT32(hashObject[RuntimeServices.op_Addition("a", (object)0)]);
			Datas datas = Datas.instance();
			datas.SaveServerDataForClient(result);
			datas.setTvuid(num);
			datas.setWorldid(num2);
			GameCenterHelper.SyncGameCenterAchievement();
			if (!RuntimeServices.EqualityOperator(request.callback, (object)null))
			{
				request.callback.Call(new object[1] { (object)false });
			}
		}
	}
}
