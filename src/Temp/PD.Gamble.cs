/*
 * Tracks whether a senior gamble event is active through one shared instance, and pushes changes
 * to the main menu's MainChrom. init sets both the current and the last-shown state from data
 * without notifying the menu. updateActivity and the setting-request reply notify only when the
 * new state differs from oldActivityState. getSeniorGambleSetting sends a request, and the reply
 * or the error goes through handler objects that hold the caller's callbacks.
 */
using KBN;
using System;
using System.Runtime.CompilerServices;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class Gamble
{
	[NonSerialized]
	private static Gamble instance;

	private bool hasActivity;

	private bool oldActivityState;

	public virtual bool HasActivity
	{
		get
		{
			return hasActivity;
		}
	}

	/// <summary>
	/// Created on the first call and reused afterwards.
	/// </summary>
	public static Gamble getInstance()
	{
			if (RuntimeServices.EqualityOperator(instance, (object)null))
			{
				instance = new Gamble();
			}
			return instance;
	}

	public virtual void getSeniorGambleSetting(ICallable callback, ICallable errorCallback)
	{
		SettingCallbacks callbacks = new SettingCallbacks();
		callbacks.callback = callback;
		callbacks.errorCallback = errorCallback;
		ICallable ackCallback = new CompilerGenerated.uh(new SettingResultHandler(this, callbacks).Invoke);
		ICallable nakCallback = new CompilerGenerated.ur(new SettingErrorHandler(callbacks).Invoke);
		UnityNet.reqSeniorGambleSetting(ackCallback, nakCallback);
	}

	public virtual void updateActivity(HashObject data)
	{
		// Only the value 1 counts as active; any other value clears it.
		if (_Global.INT32(data.Value) == 1)
		{
			hasActivity = true;
		}
		else
		{
			hasActivity = false;
		}
		// The menu is touched only on a change, so repeated updates with the same value cost
		// nothing.
		if (hasActivity != oldActivityState)
		{
			MenuMgr.getInstance().MainChrom.setSeniorGambleState(hasActivity);
			oldActivityState = hasActivity;
		}
	}

	public virtual void init(HashObject data)
	{
		// A missing magicalBoxHasEvent counts as no event. Both fields are set equal so the next
		// updateActivity notifies only on a real change.
		if (RuntimeServices.EqualityOperator(data["magicalBoxHasEvent"], (object)null))
		{
			hasActivity = false;
			oldActivityState = hasActivity;
		}
		else if (_Global.INT32(data["magicalBoxHasEvent"]) == 1)
		{
			hasActivity = true;
			oldActivityState = hasActivity;
		}
		else
		{
			hasActivity = false;
			oldActivityState = hasActivity;
		}
	}

	[Serializable]
	internal class SettingCallbacks
	{
		internal ICallable callback;

		internal ICallable errorCallback;
	}

	[Serializable]
	internal class SettingResultHandler
	{
		internal Gamble gamble;

		internal SettingCallbacks callbacks;

		public SettingResultHandler(Gamble gamble, SettingCallbacks callbacks)
		{
			this.gamble = gamble;
			this.callbacks = callbacks;
		}

		public void Invoke(HashObject result)
		{
			// Replies whose "ok" is not true are ignored, and neither callback is called.
			if (RuntimeServices.ToBool(result["ok"].Value))
			{
				SeniorGambleInfor seniorGambleInfor = new SeniorGambleInfor();
				seniorGambleInfor.parser(result["data"]);
				// Only oldActivityState is updated here; hasActivity keeps its earlier value.
				if (seniorGambleInfor.hasActivity != gamble.oldActivityState)
				{
					MenuMgr.getInstance().MainChrom.setSeniorGambleState(seniorGambleInfor.hasActivity);
					gamble.oldActivityState = seniorGambleInfor.hasActivity;
				}
				if (!RuntimeServices.EqualityOperator(callbacks.callback, (object)null))
				{
					callbacks.callback.Call(new object[1] { seniorGambleInfor });
				}
			}
		}
	}

	[Serializable]
	internal class SettingErrorHandler
	{
		internal SettingCallbacks callbacks;

		public SettingErrorHandler(SettingCallbacks callbacks)
		{
			this.callbacks = callbacks;
		}

		/// <summary>
		/// Passes the message and the code on, in that order, when an error callback was given.
		/// </summary>
		public void Invoke(string ErrorMgr, string ErrorCode)
		{
			if (callbacks.errorCallback != null)
			{
				callbacks.errorCallback.Call(new object[2] { ErrorMgr, ErrorCode });
			}
		}
	}
}
