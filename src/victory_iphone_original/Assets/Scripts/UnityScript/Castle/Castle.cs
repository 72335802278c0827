/*
 * Castle is a lazily created singleton that keeps the seed HashObject passed to init and sends
 * city and wilderness requests through UnityNet. Each request method builds an argument array and
 * wraps its completion handler in a ResultCallback, so the handler receives the response as a
 * HashObject. Most handlers act only when the response's "ok" value is truthy, then either apply
 * "updateSeed" through UpdateSeed or forward the result to the caller's callable. getCityWilds
 * also rewrites the current city's wilderness entry in the seed, records the survey counters and
 * turns each returned tile into a ConquerItem for the caller. init must run before
 * sanctuaryChange, getCityWilds or the selective-defense checks, because they index into the seed.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public partial class Castle
{
	/// <summary>
	/// Reset to null by the restart function that instance() registers, so the next instance() call
	/// after a restart builds a new Castle.
	/// </summary>
	[NonSerialized]
	private static Castle singleton;
	
	/// <summary>
	/// Held by reference; getCityWilds writes into it, so other holders of the same HashObject see
	/// the new wilderness data.
	/// </summary>
	private HashObject seed;
	
	/// <summary>
	/// Zero until a getCityWilds response carries "surveyCount"; a response without it keeps the
	/// previous value.
	/// </summary>
	private int surveyCount;
	
	/// <summary>
	/// Like surveyCount, this changes only when a getCityWilds response carries "surveyLimit".
	/// </summary>
	private int surveyLimit;
	
	/// <summary>
	/// One wilderness tile. It is filled by parser from a tile HashObject and handed to the
	/// getCityWilds caller.
	/// </summary>
	[Serializable]
	public class ConquerItem
	{
		public int id;
		
		public int type;
		
		public int xCoor;
		
		public int yCoor;
		
		public int level;
		
		public string status;
		
		public string tileName;
		
		/// <summary>
		/// Stays 0 when the tile data has no "freezeEndTime".
		/// </summary>
		public long coldDownTime;
		
		public bool isSurveying;
		
		public string tilePicName;
		
		public ConquerItem()
		{
		}
		
		/// <summary>
		/// Returns false for tile types 201 to 204, with every field except type left unset, and
		/// getCityWilds drops those items. Otherwise it fills all fields and returns true.
		/// </summary>
		public virtual bool parser(HashObject data)
		{
			this.type = KBN._Global.INT32(data["tileType"]);
			if (type == 201 || type == 202 || type == 203 || type == 204)
			{
				return false;
			}
			this.id = KBN._Global.INT32(data["tileId"]);
			this.xCoor = KBN._Global.INT32(data["xCoord"]);
			this.yCoor = KBN._Global.INT32(data["yCoord"]);
			this.level = KBN._Global.INT32(data["tileLevel"]);
			this.status = string.Empty;
			this.tileName = this.tileNameByType(type);
			this.tilePicName = this.getTilePicName(type, level);
			if (data["freezeEndTime"] != null)
			{
				this.coldDownTime = KBN._Global.INT64(data["freezeEndTime"]);
			}
			if (data["inSurvey"] != null)
			{
				// A positive "inSurvey" gives true; zero or a negative value gives false; a
				// missing key leaves the default false.
				this.isSurveying = (KBN._Global.INT32(data["inSurvey"]) <= 0) ? false : true;
			}
			return true;
		}
		
		/// <summary>
		/// Builds "&lt;prefix&gt;_&lt;tier&gt;_1", with tier 1 up to level 3, tier 2 up to level 6
		/// and tier 3 above. For example, type 10 at level 5 gives "w_10_2_1", and type 51 at level
		/// 8 gives "Barbarian_3_1". Type 0 always uses tier 1.
		/// </summary>
		private string getTilePicName(int tileType, int level)
		{
			string text = null;
			int num = 1;
			if (tileType == 51)
			{
				text = "Barbarian";
				if (level <= 3)
				{
					num = 1;
				}
				else if (level <= 6)
				{
					num = 2;
				}
				else
				{
					num = 3;
				}
			}
			else
			{
				text = "w_" + tileType;
				int num2 = tileType;
				if (num2 == 51)
				{
					if (level <= 3)
					{
						num = 1;
					}
					else if (level <= 6)
					{
						num = 2;
					}
					else if (level <= 9)
					{
						num = 3;
					}
					else
					{
						num = 4;
					}
				}
				else if (num2 == 0)
				{
					num = 1;
				}
				else if (level <= 3)
				{
					num = 1;
				}
				else if (level <= 6)
				{
					num = 2;
				}
				else
				{
					num = 3;
				}
			}
			text = string.Concat(new object[]
			{
				text,
				"_",
				num,
				"_1"
			});
			return text;
		}
		
		/// <summary>
		/// Returns the localized name for types 0, 10, 11, 20, 30, 40 and 50, and null for any
		/// other type.
		/// </summary>
		private string tileNameByType(int type)
		{
			string result = null;
			switch (type)
			{
			case 0:
				result = KBN.Datas.getArString("Common.Bog");
				break;
			case 10:
				result = KBN.Datas.getArString("Common.Grassland");
				break;
			case 11:
				result = KBN.Datas.getArString("Common.Lake");
				break;
			case 20:
				result = KBN.Datas.getArString("Common.Woods");
				break;
			case 30:
				result = KBN.Datas.getArString("Common.Hills");
				break;
			case 40:
				result = KBN.Datas.getArString("Common.Mountain");
				break;
			case 50:
				result = KBN.Datas.getArString("Common.Plain");
				break;
			}
			return result;
		}
	}
	
	/// <summary>
	/// Adapts an Action&lt;HashObject&gt; to a Boo callable. The first argument is cast with "as",
	/// so a non-HashObject argument reaches the handler as null.
	/// </summary>
	private class ResultCallback : Boo.Lang.ICallable
	{
		private Action<HashObject> handler;
		
		public ResultCallback(Action<HashObject> handler)
		{
			this.handler = handler;
		}
		
		public object Call(object[] args)
		{
			this.handler(args[0] as HashObject);
			return null;
		}
	}
	
	public Castle()
	{
	}
	
	/// <summary>
	/// On first use, creates the instance and registers a restart function that clears the
	/// singleton and returns null.
	/// </summary>
	public static Castle instance()
	{
		if (RuntimeServices.EqualityOperator(Castle.singleton, null))
		{
			Castle.singleton = new Castle();
			GameMain.instance().resgisterRestartFunc(new Func<object>(() =>
			{
				Castle result = null;
				Castle.singleton = null;
				return result;
			}));
		}
		return Castle.singleton;
	}
	
	public virtual int SurveyCount
	{
		get
		{
			return this.surveyCount;
		}
	}
	
	public virtual int SurveyLimit
	{
		get
		{
			return this.surveyLimit;
		}
	}
	
	public virtual void init(HashObject sd)
	{
		this.seed = sd;
	}
	
	/// <summary>
	/// Sends a request only when the seed's gate value for "city"+cityId differs from sanctype as a
	/// string. For example, gate "1" with sanctype "1" sends nothing and never calls successFunc.
	/// </summary>
	public virtual void sanctuaryChange(int cityId, string sanctype, Boo.Lang.ICallable successFunc)
	{
		if (!RuntimeServices.EqualityOperator(this.seed["citystats"]["city" + cityId]["gate"].Value, sanctype + string.Empty))
		{
			Boo.Lang.ICallable sFunc = new ResultCallback(delegate(HashObject result)
			{
				successFunc.Call(new object[]
				{
					result
				});
			});
			UnityScript.Lang.Array argv = new UnityScript.Lang.Array();
			argv.Add(cityId);
			argv.Add(sanctype);
			// The protobuf path parses sanctype into an integer state. Its callback gives
			// successFunc a one-element array holding null rather than the response.
			if (GameMain.instance().UseProtoBuffer)
			{
				PBData.PBMsgReqGate pBMsgReqGate = new PBData.PBMsgReqGate();
				pBMsgReqGate.cid = cityId;
				pBMsgReqGate.state = KBN._Global.INT32(sanctype);
				KBN.UnityNet.RequestForGPB("gate_proto.php", pBMsgReqGate, delegate(byte[] data)
				{
					successFunc.Call(new object[1]);
				}, null, false);
			}
			else
			{
				// The non-protobuf path forwards the response HashObject to successFunc without
				// checking "ok".
				UnityNet.reqSanctuaryChange(argv, sFunc, null);
			}
		}
	}
	
	/// <summary>
	/// Targets the current city. On success it only applies "updateSeed" and gives no callback to
	/// the caller.
	/// </summary>
	public virtual void raiseGoldModal()
	{
		Boo.Lang.ICallable sFunc = new ResultCallback(delegate(HashObject result)
		{
			if (RuntimeServices.ToBool(result["ok"].Value))
			{
				if (result["updateSeed"] != null)
				{
					UpdateSeed.instance().update_seed(result["updateSeed"]);
				}
			}
		});
		UnityScript.Lang.Array argv = new UnityScript.Lang.Array();
		argv.Add(GameMain.instance().getCurCityId());
		UnityNet.reqraiseGoldModal(argv, sFunc, null);
	}
	
	public virtual void cityActionAbandon(int tileID, int cityID, int xcoord, int ycoord, Boo.Lang.ICallable successFunc)
	{
		Boo.Lang.ICallable sFunc = new ResultCallback(delegate(HashObject result)
		{
			if (RuntimeServices.ToBool(result["ok"].Value))
			{
				successFunc.Call(new object[]
				{
					result
				});
			}
		});
		// Arguments go out in the order city, x, y, tile, which differs from this method's
		// parameter order.
		UnityScript.Lang.Array argv = new UnityScript.Lang.Array();
		argv.Add(cityID);
		argv.Add(xcoord);
		argv.Add(ycoord);
		argv.Add(tileID);
		UnityNet.reqCityActionAbandon(argv, sFunc, null);
	}
	
	public virtual void changeTaxModal(int newTaxRate, Boo.Lang.ICallable successFunc)
	{
		// A negative rate returns without a request, so successFunc is never called.
		if (newTaxRate >= 0)
		{
			Boo.Lang.ICallable sFunc = new ResultCallback(delegate(HashObject result)
			{
				if (RuntimeServices.ToBool(result["ok"].Value))
				{
					successFunc.Call(new object[]
					{
						result
					});
				}
			});
			UnityScript.Lang.Array argv = new UnityScript.Lang.Array();
			argv.Add(GameMain.instance().getCurCityId());
			argv.Add(newTaxRate);
			UnityNet.reqChangeTaxModal(argv, sFunc, null);
		}
	}
	
	/// <summary>
	/// Matches chariotRaceModal except for the fixed second argument.
	/// </summary>
	public virtual void increaseHappinessModal()
	{
		Boo.Lang.ICallable sFunc = new ResultCallback(delegate(HashObject result)
		{
			if (RuntimeServices.ToBool(result["ok"].Value))
			{
				if (result["updateSeed"] != null)
				{
					UpdateSeed.instance().update_seed(result["updateSeed"]);
				}
			}
		});
		UnityScript.Lang.Array argv = new UnityScript.Lang.Array();
		argv.Add(GameMain.instance().getCurCityId());
		argv.Add(2);
		UnityNet.reqIncreaseHappinessModal(argv, sFunc, null);
	}
	
	public virtual void chariotRaceModal()
	{
		Boo.Lang.ICallable sFunc = new ResultCallback(delegate(HashObject result)
		{
			if (RuntimeServices.ToBool(result["ok"].Value))
			{
				if (result["updateSeed"] != null)
				{
					UpdateSeed.instance().update_seed(result["updateSeed"]);
				}
			}
		});
		UnityScript.Lang.Array argv = new UnityScript.Lang.Array();
		argv.Add(GameMain.instance().getCurCityId());
		argv.Add(3);
		UnityNet.reqChariotRaceModal(argv, sFunc, null);
	}
	
	public virtual void getCityWilds(Boo.Lang.ICallable successFunc)
	{
		// The city id is taken before the request, so the response is stored under the city that
		// was current when the request was sent.
		int cId = GameMain.instance().getCurCityId();
		UnityScript.Lang.Array argv = new UnityScript.Lang.Array();
		argv.Add(cId);
		Boo.Lang.ICallable sFunc = new ResultCallback(delegate(HashObject result)
		{
			if (RuntimeServices.ToBool(result["ok"].Value))
			{
				if (result["wilderness"] != null)
				{
					HashObject tmp = null;
					// Keys are "t"+tileId. The whole city entry is replaced, so tiles missing from
					// the response disappear from the seed.
					HashObject tmpWild = new HashObject();
					foreach (object tmpKey in KBN._Global.GetObjectKeys(result["wilderness"]))
					{
						tmp = result["wilderness"][(string)tmpKey];
						tmpWild["t" + tmp["tileId"].Value] = new HashObject(new Boo.Lang.Hash
						{
							{
								"tileId",
								tmp["tileId"].Value
							},
							{
								"xCoord",
								tmp["xCoord"].Value
							},
							{
								"yCoord",
								tmp["yCoord"].Value
							},
							{
								"tileLevel",
								tmp["tileLevel"].Value
							},
							{
								"tileType",
								tmp["tileType"].Value
							},
							{
								"orgTileLevel",
								tmp["orgTileLevel"].Value
							},
							{
								"tileCityId",
								tmp["tileCityId"].Value
							},
							{
								"tileUserId",
								tmp["tileUserId"].Value
							},
							{
								"tileAllianceId",
								tmp["tileAllianceId"].Value
							},
							{
								"tileProvinceId",
								tmp["tileProvinceId"].Value
							},
							{
								"tileBlockId",
								tmp["tileBlockId"].Value
							},
							{
								"freezeEndTime",
								tmp["freezeEndTime"].Value
							},
							{
								"freezeNeedTimes",
								tmp["freezeNeedTimes"].Value
							},
							{
								"inSurvey",
								tmp["inSurvey"].Value
							}
						});
					}
					// Assumes the seed already has a "wilderness" object.
					this.seed["wilderness"]["city" + cId] = tmpWild;
				}
				if (!RuntimeServices.EqualityOperator(result["surveyCount"], null))
				{
					this.surveyCount = KBN._Global.INT32(result["surveyCount"]);
				}
				if (!RuntimeServices.EqualityOperator(result["surveyLimit"], null))
				{
					this.surveyLimit = KBN._Global.INT32(result["surveyLimit"]);
				}
				if (successFunc != null)
				{
					// The list is built from the raw response tiles, not from the copies stored in
					// the seed, and stays empty when the response has no wilderness.
					UnityScript.Lang.Array conquerList = new UnityScript.Lang.Array();
					Castle.ConquerItem ci = null;
					HashObject data = null;
					if (result["wilderness"] != null)
					{
						System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(result["wilderness"].Table);
						while (enumerator.MoveNext())
						{
							var de = (System.Collections.DictionaryEntry)enumerator.Current;
							data = de.Value as HashObject;
							UnityScript.Lang.UnityRuntimeServices.Update(enumerator, de);
							
							ci = new Castle.ConquerItem();
							if (ci.parser(data))
							{
								conquerList.Push(ci);
							}
						}
					}
					successFunc.Call(new object[]
					{
						conquerList
					});
				}
			}
		});
		UnityNet.reqCityWilds(argv, sFunc, null);
	}
	
	public virtual bool HasSelectiveDefense()
	{
		return this.HasSelectiveDefenseByCityId(GameMain.instance().getCurCityId());
	}
	
	/// <summary>
	/// True when seed "selective_defense" has an entry "c"+cityId with any key starting with "u"
	/// whose integer value is above 0. For example, {"u2": 0, "u5": 3} returns true at "u5", and a
	/// missing section or city gives false.
	/// </summary>
	public virtual bool HasSelectiveDefenseByCityId(int cityId)
	{
		HashObject hashObject = this.seed["selective_defense"];
		bool result;
		if (RuntimeServices.EqualityOperator(hashObject, null))
		{
			result = false;
		}
		else
		{
			HashObject hashObject2 = hashObject["c" + cityId];
			if (RuntimeServices.EqualityOperator(hashObject2, null))
			{
				result = false;
			}
			else
			{
				string[] objectKeys = KBN._Global.GetObjectKeys(hashObject2);
				result = false;
				for (int arr_idx = 0; arr_idx < objectKeys.Length; arr_idx++)
				{
					string text = objectKeys[arr_idx];
					if (text.StartsWith("u") && KBN._Global.INT32(hashObject2[text]) > 0)
					{
						result = true;
						break;
					}
				}
			}
		}
		return result;
	}
}
