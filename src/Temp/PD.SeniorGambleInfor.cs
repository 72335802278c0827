/*
 * Fills the event state, description, token cost and reward list from one senior gamble data
 * object.
 */
using KBN;
using System;

using Boo.Lang.Runtime;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class SeniorGambleInfor
{
	public int needToken;

	public Array rewardsArr;

	public string title;

	public string description;

	public bool hasActivity;

	public virtual void parser(HashObject data)
	{
		// hasEvent 0 means no event; any other value means an event.
		if (_Global.INT32(data["hasEvent"].Value) == 0)
		{
			hasActivity = false;
		}
		else
		{
			hasActivity = true;
		}
		// The title is always set empty.
		title = string.Empty;
		description = RuntimeServices.op_Addition(data["eventDesc"].Value, string.Empty);
		needToken = _Global.INT32(data["token"].Value);
		HashObject hashObject = data["icon"];
		Array array = (Array)(System.Array)_Global.GetObjectKeys(hashObject);
		GambleReward gambleReward = null;
		rewardsArr = new Array();
		// Rewards are read by keys a0 to a(n-1), where n is the number of icon keys. Entries whose
		// parser fails, meaning id 0, are skipped, so rewardsArr can be shorter than n.
		for (int i = 0; i < array.length; i++)
		{
			gambleReward = new GambleReward();
			if (gambleReward.parser(hashObject[RuntimeServices.op_Addition("a", (object)i)]))
			{
				rewardsArr.Push(gambleReward);
			}
		}
	}
}
