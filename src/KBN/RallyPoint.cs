using System;
using Boo.Lang;
using UnityEngine;

namespace KBN
{
	// The rally point's view of the marches: each city's movements (the marches of March), a
	// march's details from the server (fetchMarch.php: rid -> { ok, march }) and the recall of a
	// march (undefend.php: cid, mid, marchType -> { ok, updateSeed? }).
	public class RallyPoint
	{
		private class CityFilter : ICallable
		{
			private int cityId;

			public CityFilter(int cityId)
			{
				this.cityId = cityId;
			}

			public object Call(object[] args)
			{
				MarchVO march = args.Length > 0 ? args[0] as MarchVO : null;
				return march != null && march.cityId == cityId;
			}
		}

		private static RallyPoint singleton;

		private HashObject seed;

		public static RallyPoint instance()
		{
			if (singleton == null)
			{
				singleton = new RallyPoint();
			}
			return singleton;
		}

		public void init(HashObject seed)
		{
			this.seed = seed;
		}

		// The marches that left the city and are on the way or out there.
		public UnityScript.Lang.Array getMoveMentList(int cityId)
		{
			return March.instance().getMarchListByFilter(new CityFilter(cityId));
		}

		// okFunc: an ICallable or a delegate taking the answer (HashObject); null for none.
		public void viewMarch(int marchId, object okFunc)
		{
			WWWForm form = new WWWForm();
			form.AddField("rid", marchId);
			UnityNet.shortRequest("fetchMarch.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				UnityNet.invoke(okFunc, new object[] { result });
			}), new Action<string, string>(showError));
		}

		public void recall(int marchId, int marchType, int cityId, object okFunc)
		{
			WWWForm form = new WWWForm();
			form.AddField("cid", cityId);
			form.AddField("mid", marchId);
			form.AddField("marchType", marchType);
			UnityNet.shortRequest("undefend.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				if (result["updateSeed"] != null)
				{
					UpdateSeed.instance().update_seed(result["updateSeed"]);
				}
				else
				{
					GameMain.instance().seedUpdate(true);
				}
				UnityNet.invoke(okFunc, new object[] { result });
			}), new Action<string, string>(showError));
		}

		private static void showError(string msg, string errorCode)
		{
			ErrorMgr.instance().PushError(string.Empty, UnityNet.localError(errorCode, msg, null));
		}
	}
}
