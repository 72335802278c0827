/*
 * Keeps one shared in-memory copy of the player's blocked and ignored users and keeps it in step
 * with the server as users are blocked, unblocked, ignored and unignored. Each list holds
 * hashtables with "uid" and "name", and ignoreUserHash works as a set of ignored uids stored as
 * strings. The isGet flags record whether a list has been loaded; while a flag is false, the
 * getters ask the server and the reply handlers leave that local list alone. Server replies come
 * back through the nested callable classes, each holding the caller's callback and the owning
 * instance, and they act only when the reply's "ok" is true.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;

[System.Serializable]
public class UserSetting 
	{
	/// <summary>
	/// Entries are hashtables with "uid" and "name"; BlockUser puts new entries at the front, and
	/// lookups scan the list because there is no matching set.
	/// </summary>
	public UnityScript.Lang.Array blockUserList;
	public System.Collections.Hashtable blockUserHash;
	public UnityScript.Lang.Array ignoreUserList;
	/// <summary>
	/// Keys are the uid joined with an empty string (42 becomes "42") and values are 1; every
	/// writer and reader builds the key the same way.
	/// </summary>
	public System.Collections.Hashtable ignoreUserHash;
	[System.NonSerialized]
	private static  UserSetting instance;
	/// <summary>
	/// Set once a list has been loaded from the server or the login payload; it controls both
	/// whether the getters serve from the cache and whether local edits are applied.
	/// </summary>
	private  bool isGetBlockUserList;
	private  bool isGetIgnoreUserList;
	// finish init public field
	public UserSetting() 
		{
			this.blockUserList = new UnityScript.Lang.Array();
			this.ignoreUserList = new UnityScript.Lang.Array();
			this.blockUserHash = new System.Collections.Hashtable();
			this.ignoreUserHash = new System.Collections.Hashtable();
			this.isGetBlockUserList = false;
			this.isGetIgnoreUserList = false;
		}

	/// <summary>
	/// Loads the ignore list from a payload whose "ignoreList" entries carry "ignoreUserId" and
	/// "displayName"; entries are added to whatever the list and hash already hold.
	/// </summary>
	public virtual  void initIgnoredUsers(HashObject para)
		{
			HashObject tdata = null;
			System.Collections.Hashtable ta = null;
			HashObject idata = null;
			// With no "ignoreList" the flag is cleared, so the next getIgnoreUserList goes to the
			// server; existing contents are kept.
			if ((RuntimeServices.EqualityOperator(para["ignoreList"], null)))
				{
					this.isGetIgnoreUserList = false;
				}
			else
				{
					idata = para["ignoreList"];
					System.Collections.DictionaryEntry entry = default(System.Collections.DictionaryEntry);
					System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator((object)(idata.Table));
					while (enumerator.MoveNext()) {
						entry = (System.Collections.DictionaryEntry)enumerator.Current;
						object value = entry.Value;
						if (!(value is HashObject)) value = RuntimeServices.Coerce(value, typeof(HashObject));
						tdata = (HashObject)value;
						UnityScript.Lang.UnityRuntimeServices.Update(enumerator, entry);
						// Same string key form that isIgnoredUser builds, so lookups match.
						this.ignoreUserHash[RuntimeServices.op_Addition(tdata["ignoreUserId"].Value, string.Empty)] = 1;
						ta = 
							new Boo.Lang.Hash
							{
								{"uid", KBN._Global.INT32(tdata["ignoreUserId"])},
								{"name", tdata["displayName"].Value}
							};
						this.ignoreUserList.Push(ta);
					}
					this.isGetIgnoreUserList = true;
				}
		}

	/// <summary>
	/// Reads only the hash, so it answers false for every uid until one of the load paths or
	/// IgnoreUser has filled it.
	/// </summary>
	public virtual  bool isIgnoredUser(int uid)
		{
			return (this.ignoreUserHash.ContainsKey(RuntimeServices.op_Addition(uid, string.Empty)));
		}

	/// <summary>
	/// Lazy singleton: the first call builds an empty, unloaded instance.
	/// </summary>
	public static  UserSetting getInstance()
		{
			if ((RuntimeServices.EqualityOperator(instance, null)))
				{
					instance = new UserSetting();
					// The registered restart function drops the singleton, so the next getInstance
					// starts again with empty lists and cleared flags.
					GameMain.instance().resgisterRestartFunc((System.Func<object>)(() => 
					    {
					        UserSetting result;
					        result = null;
					        UserSetting.instance = null;
					        return result;
					    }));
				}
			return instance;
		}

	/// <summary>
	/// When loaded, calls resultFunc right away with the cached array; otherwise it sends a request
	/// and calls resultFunc later, only if the reply is ok, since no fail callback is passed.
	/// </summary>
	public virtual  void getIgnoreUserList(Boo.Lang.ICallable resultFunc)
		{
			Boo.Lang.ICallable calllback = null;
			UserSetting_get_ignore_list_closure_1 closure = new UserSetting_get_ignore_list_closure_1();
			closure.resultFunc = resultFunc;
			if (this.isGetIgnoreUserList)
				{
					closure.resultFunc.Call(new object[]{this.ignoreUserList});
				}
			else
				{
					calllback = new UserSetting_get_ignore_list_closure_1_closure_2(closure, this);
					UnityNet.reqIgnoreUserList(calllback, null);
				}
		}

	/// <summary>
	/// Same pattern as getIgnoreUserList: it returns the cached block list, or fetches it once and
	/// calls back later on an ok reply.
	/// </summary>
	public virtual  void getBlockUserList(Boo.Lang.ICallable resultFunc)
		{
			Boo.Lang.ICallable calllback = null;
			UserSetting_get_block_list_closure_2 closure = new UserSetting_get_block_list_closure_2();
			closure.resultFunc = resultFunc;
			if (this.isGetBlockUserList)
				{
					closure.resultFunc.Call(new object[]{this.blockUserList});
				}
			else
				{
					calllback = new UserSetting_get_block_list_closure_2_closure_3(this, closure);
					UnityNet.reqBlockUserList(calllback, null);
				}
		}

	/// <summary>
	/// Turns a server list into the array of {uid, name} hashes; a null list gives an empty array.
	/// </summary>
	private  UnityScript.Lang.Array createArray(bool isBlock, HashObject _data)
		{
			UnityScript.Lang.Array arr = new UnityScript.Lang.Array();
			int tigid = 0;
			int tuid;
			tuid = default(int);
			string tstr = null;
			HashObject tdata = null;
			System.Collections.Hashtable ta = null;
			if ((RuntimeServices.EqualityOperator(_data, null)))
				{
					return (arr);
				}
			tstr = null;
			// Entries whose id equals this value are left out of the result.
			tigid = Datas.instance().tvuid();
			if (isBlock)
				{
					// Block and ignore replies name the id field differently; initIgnoredUsers
					// reads "ignoreUserId" from a different payload.
					tstr = "blockedUserId";
				}
			else
				{
					tstr = "ignoredUserId";
				}

			tdata = null;
			ta = null;
			// Relies on the keys being "a0" to "a(count-1)"; for example, three keys give reads of
			// a0, a1 and a2.
			int count = (KBN._Global.GetObjectKeys(_data).Length);
			for (int index = 0; index < count; index++) {
				tdata = _data[RuntimeServices.op_Addition("a", index)];
				tuid = KBN._Global.INT32(tdata[tstr]);
				if ((tuid != tigid))
					{
						ta = new Boo.Lang.Hash { {"uid", tuid}, {"name", tdata["displayName"].Value} };
						arr.Push(ta);
					}
			}
			return (arr);
		}
		
	/// <summary>
	/// Sends a one-element id array; on an ok reply the uid leaves the local list if it is loaded,
	/// and resultFunc receives the raw reply.
	/// </summary>
	public virtual  void removeBlockUser(int userId, Boo.Lang.ICallable resultFunc)
		{
			UnityScript.Lang.Array ary = null;
			Boo.Lang.ICallable calllback = null;
			UserSetting_remove_block_user_closure_3 closure = new UserSetting_remove_block_user_closure_3();
			closure.userId = userId;
			closure.resultFunc = resultFunc;
			ary = new UnityScript.Lang.Array();
			ary.Add(closure.userId);
			calllback = new UserSetting_remove_block_user_closure_3_closure_4(closure, this);
			UnityNet.reqUnblockUser(ary, calllback, null);
		}

	/// <summary>
	/// Linear scan that removes only the first entry whose uid equals id; it does not touch
	/// ignoreUserHash, so the caller must update it.
	/// </summary>
	private  void deleteByUserId(bool isBlock, int id)
		{
			UnityScript.Lang.Array dary = null;
			System.Collections.Hashtable ta = null;
			if (isBlock)
				{
					dary = this.blockUserList;
				}
			else
				{
					dary = this.ignoreUserList;
				}

			for (int i = (0);
			 i < (dary.length);
			 ++i)
				{
					object item = dary[i];
					if (!(item is System.Collections.Hashtable)) item = RuntimeServices.Coerce(item, typeof(System.Collections.Hashtable));
					ta = (System.Collections.Hashtable)item;
					if ((RuntimeServices.EqualityOperator(ta["uid"], id)))
						{
							// Break is needed because Splice shifts later items down, and the loop
							// only looks for one match.
							dary.Splice(i, 1, new object[0]);
							break;
						}
				}
		}

	/// <summary>
	/// Blocking is sent as a generic action of "blockUser", the message id as a string, and
	/// "inbox"; failFunc goes straight to the request, and successFunc runs only on an ok reply.
	/// </summary>
	public virtual  void BlockUser(string messageId, int userId, string userName, Boo.Lang.ICallable successFunc, Boo.Lang.ICallable failFunc)
		{
			UnityScript.Lang.Array ary = null;
			Boo.Lang.ICallable calllback = null;
			UserSetting_block_user_closure_4 closure = new UserSetting_block_user_closure_4();
			closure.userId = userId;
			closure.userName = userName;
			closure.successFunc = successFunc;
			ary = new UnityScript.Lang.Array();
			ary.Add("blockUser");
			ary.Add(RuntimeServices.op_Addition(messageId, string.Empty));
			ary.Add("inbox");
			calllback = new UserSetting_block_user_closure_4_closure_5(closure, this);
			UnityNet.reqAction(ary, calllback, failFunc);
		}

	/// <summary>
	/// Sends the same request as IgnoreUser, but with 0 as the second element where IgnoreUser
	/// sends 1.
	/// </summary>
	public virtual  void removeIgnoreUser(int userId, Boo.Lang.ICallable resultFunc)
		{
			UnityScript.Lang.Array ary = null;
			Boo.Lang.ICallable calllback = null;
			UserSetting_remove_ignore_user_closure_5 closure = new UserSetting_remove_ignore_user_closure_5();
			closure.userId = userId;
			closure.resultFunc = resultFunc;
			ary = new UnityScript.Lang.Array();
			ary.Add(closure.userId);
			ary.Add(0);
			calllback = new UserSetting_remove_ignore_user_closure_5_closure_6(closure, this);
			UnityNet.reqIgnoreUser(ary, calllback, null);
		}

	/// <summary>
	/// On an ok reply the user is added to the front of the list and to the hash, but only if the
	/// list is loaded and the uid is not already present.
	/// </summary>
	public virtual  void IgnoreUser(int userId, string userName, Boo.Lang.ICallable resultFunc)
		{
			UnityScript.Lang.Array ary = null;
			Boo.Lang.ICallable calllback = null;
			UserSetting_ignore_user_closure_6 closure = new UserSetting_ignore_user_closure_6();
			closure.userId = userId;
			closure.userName = userName;
			closure.resultFunc = resultFunc;
			ary = new UnityScript.Lang.Array();
			ary.Add(closure.userId);
			ary.Add(1);
			calllback = new UserSetting_ignore_user_closure_6_closure_7(closure, this);
			UnityNet.reqIgnoreUser(ary, calllback, null);
		}

	/// <summary>
	/// Holds the caller's callback so the reply handler can reach it.
	/// </summary>
	[System.Serializable] // get_ignore_list
	internal class UserSetting_get_ignore_list_closure_1
		{
		internal Boo.Lang.ICallable resultFunc;
		}

	[System.Serializable] // get_ignore_list
	internal class UserSetting_get_ignore_list_closure_1_closure_2 : Boo.Lang.ICallable
		{
		internal UserSetting_get_ignore_list_closure_1 closure;
		internal UserSetting owner;
		public UserSetting_get_ignore_list_closure_1_closure_2(UserSetting_get_ignore_list_closure_1 closure, UserSetting owner)
				{
					this.closure = closure;
					this.owner = owner;
				}

		public object Call(object[] args)
			{
				Invoke((HashObject)args[0]);
				return null;
			}

		public void Invoke(HashObject result)
			{
				// A reply that is not ok does nothing: the flag stays false, so the next call asks
				// the server again, and resultFunc is never called.
				if ((RuntimeServices.ToBool(result["ok"].Value)))
					{
						owner.isGetIgnoreUserList = true;
						if ((!RuntimeServices.EqualityOperator(result["list"], null)))
							{
								// The list is replaced with the parsed reply, then each uid is
								// added to the hash; keys already in the hash are kept.
								owner.ignoreUserList = owner.createArray(false, result["list"]);
								System.Collections.Hashtable ta = null;
								for (int i = (0);
								 i < (owner.ignoreUserList.length);
								 ++i)
									{
										ta = owner.ignoreUserList[i] as System.Collections.Hashtable;
										owner.ignoreUserHash[RuntimeServices.op_Addition((ta["uid"]), string.Empty)] = 1;
									}
							}
						else
							{
								// An ok reply with no "list" means an empty ignore list, so both
								// the list and the set are reset.
								owner.ignoreUserList = new UnityScript.Lang.Array();
								owner.ignoreUserHash = new System.Collections.Hashtable();
							}

						if (closure.resultFunc != null) {
								closure.resultFunc.Call(new object[] {owner.ignoreUserList});
							}
					}
			}

	}

	[System.Serializable] // get_block_list
	internal class UserSetting_get_block_list_closure_2
		{
		internal Boo.Lang.ICallable resultFunc;
		}

	[System.Serializable] // get_block_list
	internal class UserSetting_get_block_list_closure_2_closure_3 : Boo.Lang.ICallable
		{
		internal UserSetting owner;
		internal UserSetting_get_block_list_closure_2 closure;
		public UserSetting_get_block_list_closure_2_closure_3(UserSetting owner, UserSetting_get_block_list_closure_2 closure)
				{
					this.owner = owner;
					this.closure = closure;
				}

		public object Call(object[] args)
			{
				Invoke((HashObject)args[0]);
				return null;
			}

		public void Invoke(HashObject result)
			{
				if ((RuntimeServices.ToBool(result["ok"].Value)))
					{
						// The flag is set before the list is built, and the callback gets the new
						// array.
						owner.isGetBlockUserList = true;
						if ((!RuntimeServices.EqualityOperator(result["list"], null)))
							{
								owner.blockUserList = owner.createArray(true, result["list"]);
							}
						else
							{
								owner.blockUserList = new UnityScript.Lang.Array();
							}

						if (closure.resultFunc != null) {
								closure.resultFunc.Call(new object[] {owner.blockUserList});
							}
					}
			}

	}

	[System.Serializable] // remove_block_user
	internal class UserSetting_remove_block_user_closure_3
		{
		internal int userId;
		internal Boo.Lang.ICallable resultFunc;
		}

	[System.Serializable] // remove_block_user
	internal class UserSetting_remove_block_user_closure_3_closure_4 : Boo.Lang.ICallable
		{
		internal UserSetting_remove_block_user_closure_3 closure;
		internal UserSetting owner;
		public UserSetting_remove_block_user_closure_3_closure_4(UserSetting_remove_block_user_closure_3 closure, UserSetting owner)
				{
					this.closure = closure;
					this.owner = owner;
				}

		public object Call(object[] args)
			{
				Invoke((HashObject)args[0]);
				return null;
			}

		public void Invoke(HashObject result)
			{
				if ((RuntimeServices.ToBool(result["ok"].Value)))
					{
						// If the block list was never loaded, there is no local copy to edit, so
						// nothing is removed.
						if ((owner.isGetBlockUserList))
							{
								owner.deleteByUserId(true, closure.userId);
							}

						if (closure.resultFunc != null) {
								closure.resultFunc.Call(new object[] {result});
							}
					}
			}

	}

	[System.Serializable] // block_user
	internal class UserSetting_block_user_closure_4
		{
		internal int userId;
		internal string userName;
		internal Boo.Lang.ICallable successFunc;
		}

	[System.Serializable] // block_user
	internal class UserSetting_block_user_closure_4_closure_5 : Boo.Lang.ICallable
		{
		internal UserSetting_block_user_closure_4 closure;
		internal UserSetting owner;
		public UserSetting_block_user_closure_4_closure_5(UserSetting_block_user_closure_4 closure, UserSetting owner)
				{
					this.closure = closure;
					this.owner = owner;
				}

		public object Call(object[] args)
			{
				Invoke((HashObject)args[0]);
				return null;
			}

		public void Invoke(HashObject result)
			{
				System.Collections.Hashtable tHash = null;
				if ((RuntimeServices.ToBool(result["ok"].Value)))
					{
						// Only a loaded list is updated; otherwise it is left for the next
						// getBlockUserList fetch.
						if ((owner.isGetBlockUserList))
							{
								tHash = new Boo.Lang.Hash { {"uid", closure.userId}, {"name", closure.userName} };
								owner.blockUserList.Unshift(tHash);
							}

						if (closure.successFunc != null) {
								closure.successFunc.Call(new object[] {result});
							}
					}
			}

	}

	[System.Serializable] // remove_ignore_user
	internal class UserSetting_remove_ignore_user_closure_5
		{
		internal int userId;
		internal Boo.Lang.ICallable resultFunc;
		}

	[System.Serializable] // remove_ignore_user
	internal class UserSetting_remove_ignore_user_closure_5_closure_6 : Boo.Lang.ICallable
		{
		internal UserSetting_remove_ignore_user_closure_5 closure;
		internal UserSetting owner;
		public UserSetting_remove_ignore_user_closure_5_closure_6(UserSetting_remove_ignore_user_closure_5 closure, UserSetting owner)
				{
					this.closure = closure;
					this.owner = owner;
				}

		public object Call(object[] args)
			{
				Invoke((HashObject)args[0]);
				return null;
			}

		public void Invoke(HashObject result)
			{
				if ((RuntimeServices.ToBool(result["ok"].Value)))
					{
						// Both checks are needed: deleteByUserId edits only the list, so the set
						// entry is removed right after it.
						if ((owner.isGetIgnoreUserList && owner.ignoreUserHash.ContainsKey(RuntimeServices.op_Addition((closure.userId), string.Empty))))
							{
								owner.deleteByUserId(false, closure.userId);
								owner.ignoreUserHash.Remove(RuntimeServices.op_Addition((closure.userId), string.Empty));
							}

						if (closure.resultFunc != null) {
								closure.resultFunc.Call(new object[] {result});
							}
					}
			}

	}

	[System.Serializable] // ignore_user
	internal class UserSetting_ignore_user_closure_6
		{
		internal int userId;
		internal string userName;
		internal Boo.Lang.ICallable resultFunc;
		}

	[System.Serializable] // ignore_user
	internal class UserSetting_ignore_user_closure_6_closure_7 : Boo.Lang.ICallable
		{
		internal UserSetting_ignore_user_closure_6 closure;
		internal UserSetting owner;
		public UserSetting_ignore_user_closure_6_closure_7(UserSetting_ignore_user_closure_6 closure, UserSetting owner)
				{
					this.closure = closure;
					this.owner = owner;
				}

		public object Call(object[] args)
			{
				Invoke((HashObject)args[0]);
				return null;
			}

		public void Invoke(HashObject result)
			{
				System.Collections.Hashtable tHash = null;
				if ((RuntimeServices.ToBool(result["ok"].Value)))
					{
						// The set check stops a second ok reply for the same uid from adding a
						// duplicate list entry.
						if ((owner.isGetIgnoreUserList && !(owner.ignoreUserHash.ContainsKey(RuntimeServices.op_Addition((closure.userId), string.Empty)))))
							{
								tHash = new Boo.Lang.Hash { {"uid", closure.userId}, {"name", closure.userName} };
								owner.ignoreUserList.Unshift(tHash);
								owner.ignoreUserHash[RuntimeServices.op_Addition((closure.userId), string.Empty)] = 1;
							}

						if (closure.resultFunc != null) {
								closure.resultFunc.Call(new object[] {result});
							}
					}
			}

	}
}
