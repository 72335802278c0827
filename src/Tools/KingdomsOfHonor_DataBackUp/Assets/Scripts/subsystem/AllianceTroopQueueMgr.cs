/*
 * Keeps a cached list of map bookmarks, which is the player's own cities from the seed plus the
 * server's saved bookmarks, and sends adds, edits and deletions back through UnityNet requests.
 * The cache is null until reqServerBookmarks fills it, and getBookmarks returns null before then.
 * Moving or renaming the city, a failed batch save, or a game restart clears it, so the next
 * request reloads it. Edits on items only set a dirty flag, and setLocationsChanged later sends
 * every dirty item in one batch. Server replies come back through CallbackAdapter.
 */
using System;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using KBN;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;



[System.Serializable]
public class Bookmark{
	[System.NonSerialized]
	static Bookmark singleton;
	/// <summary>
	/// Set by init. It must be set before reqServerBookmarks gets a reply, because that reply reads
	/// seed["cities"].
	/// </summary>
	HashObject seed;
	private Array infoArray;

	/// <summary>
	/// The restart hook is registered only when the instance is first created. Dropping the
	/// instance on restart means the next call builds a fresh one with an empty cache.
	/// </summary>
	static public Bookmark instance() {
		if( singleton == null ) {
			singleton = new Bookmark();
			GameMain.instance().resgisterRestartFunc( new System.Func<object>( delegate() {
				singleton=null;
				return null;
			} ) );
		}
		return singleton;
	}
	public virtual void init( HashObject sd ) {
		seed = sd;
	}
	/// <summary>
	/// Sorts the cached array in place by name, case-sensitively, and returns that same shared
	/// array, so callers see and change one list.
	/// </summary>
	public virtual Array getBookmarks() {
		if( infoArray != null ) {
			System.Collections.Generic.List<BookmarkItemInfo> sorted = new System.Collections.Generic.List<BookmarkItemInfo>();
			foreach (object info in infoArray)
				sorted.Add( info as BookmarkItemInfo );
			sorted.Sort( (obja,objb)=>string.Compare(obja.name,objb.name,ignoreCase:false) );
			infoArray.Clear();
			foreach (BookmarkItemInfo info in sorted)
				infoArray.Add( info );
			return infoArray;
		}

		return null;
	}

	/// <summary>
	/// okCallback receives true only when changed items were sent and the server accepted them, and
	/// false when there was nothing to send.
	/// </summary>
	public virtual void setLocationsChanged( ICallable okCallback, ICallable errorFunc ) {
		if( infoArray != null && infoArray.length>0 ) {
			Array tidArray = new Array();
			Array nameArray = new Array();
			Array flagArray = new Array();

			BookmarkItemInfo info;
			foreach (object info1 in infoArray) {
				info = info1 as BookmarkItemInfo;
				if( info != null && info.IsChanged() ) {
					tidArray.Add( info.tileId );
					nameArray.Add( info.name );
					// Three flags per item, in the order favorite, friendly, hostile. For example,
					// two changed items give flags "1,0,0,0,1,0" next to tile ids joined as
					// "t1,t2".
					flagArray.Add( info.isFavorite?1:0 );
					flagArray.Add( info.isFriendly?1:0 );
					flagArray.Add( info.isHostile?1:0 );
					// Dirty flags are cleared before the reply arrives. On failure the error
					// handler discards the whole cache, so stale local edits are not kept.
					info.ResetChangeStatus();
				}
			}

			if( tidArray.length > 0 ) {
				Array param = new Array();
				param.Add( "BOOKMARK_LOCATION" );
				param.Add( tidArray.join(",") );
				param.Add( nameArray.join(",") );
				param.Add( flagArray.join(",") );
				UnityNet.reqSetBookmarkLocation( param,new CallbackAdapter(new System.Action<HashObject>(delegate(HashObject result) {
					if( okCallback != null )
						okCallback.Call( new System.Object[] {true} );
				})),new CallbackAdapter(new System.Action<string, string>(delegate(string errorMsg, string errorCode) {
					infoArray = null;
					if( errorFunc != null )
						errorFunc.Call( new System.Object[] {errorMsg,errorCode} );
				})) );
			}
			else if( okCallback != null )
				okCallback.Call( new System.Object[] {false} );
		}
		else if( okCallback != null )
			okCallback.Call( new System.Object[] {false} );
	}

	/// <summary>
	/// Expects types to hold at least three entries, in the order favorite, friendly, hostile, each
	/// compared with the integer 1. A duplicate x/y pair pushes an error and returns without a
	/// request or callback.
	/// </summary>
	public virtual void setLocation( string tileId, string bookmarkName, string x, string y, Array types, ICallable okCallback ) {
		if( infoArray != null ) {
			foreach (object info in infoArray) {
				if( (info as BookmarkItemInfo).x == x && (info as BookmarkItemInfo).y == y ) {
					ErrorMgr.instance().PushError( string.Empty, Datas.getArString("Error.err_405") );
					return;
				}
			}
		}

		Array param = new Array();
		param.Add( "BOOKMARK_LOCATION" );
		param.Add( tileId );
		param.Add( string.IsNullOrEmpty(bookmarkName)?string.Empty:bookmarkName);
		param.Add( types.join(",") );
		// The new item is added to the cache only if the cache is already loaded. Its id comes
		// from the reply's "bid".
		UnityNet.reqSetBookmarkLocation( param,new CallbackAdapter(new System.Action<HashObject>(delegate(HashObject result) {
			if( infoArray != null ) {
				BookmarkItemInfo item = new BookmarkItemInfo();
				item.id = _Global.INT32( result["bid"] );
				item.name = bookmarkName;
				item.permitDel = true;
				item.x = x;
				item.y = y;
				item.isFavorite = RuntimeServices.EqualityOperator( types[0], 1 );
				item.isFriendly = RuntimeServices.EqualityOperator( types[1], 1 );
				item.isHostile = RuntimeServices.EqualityOperator( types[2], 1 );
				item.tileId = tileId;

				infoArray.Push( item );
			}

			if( okCallback != null )
				okCallback.Call( new System.Object[] { } );
		})), null );
	}

	/// <summary>
	/// When the cache is already loaded, this calls back at once with no network request. Otherwise
	/// it rebuilds the cache with the cities first, then the server bookmarks.
	/// </summary>
	public virtual void reqServerBookmarks( ICallable okCallback ) {
		if( infoArray != null ) {
			if( okCallback != null )
				okCallback.Call( new System.Object[] { } );
		}
		else {
			Array param = new Array();
			param.Add( "GET_BOOKMARK_INFO" );
			UnityNet.reqBookmarkInfo( param,new CallbackAdapter(new System.Action<HashObject>(delegate(HashObject result) {
				infoArray = new Array();
				BookmarkItemInfo item = null;
				Array cities = _Global.GetObjectValues( seed["cities"] ) as System.Object[];
				foreach (object city in cities) {
					item = new BookmarkItemInfo();
					// City entries keep the default id of 0 and permitDel false, so they cannot be
					// deleted.
					item.name = (city as HashObject)["a" + 1].Value as string;
					item.x = (city as HashObject)["a" + 2].Value as string;
					item.y = (city as HashObject)["a" + 3].Value as string;
					item.attachInfo =Datas.getArString("bookmark.BookmarkYourCity");
					infoArray.Push( item );
				}

				Array bookmarkInfo = _Global.GetObjectValues( result["bookmarkInfo"] ) as System.Object[];
				foreach (object bi in bookmarkInfo) {
					item = new BookmarkItemInfo();
					item.name = (bi as HashObject)["name"].Value as string;
					item.x = (bi as HashObject)["xCoord"].Value as string;
					item.y = (bi as HashObject)["yCoord"].Value as string;
					item.id = _Global.INT32( (bi as HashObject)["bookmarkId"] );
					item.permitDel = true;
					// The server sends these flags as the string "1", unlike setLocation's integer
					// 1.
					item.isFavorite = RuntimeServices.EqualityOperator( (bi as HashObject)["isFavorite"].Value, "1" );
					item.isFriendly = RuntimeServices.EqualityOperator( (bi as HashObject)["isFriendly"].Value, "1" );
					item.isHostile = RuntimeServices.EqualityOperator( (bi as HashObject)["isHostile"].Value, "1" );
					item.tileId = (bi as HashObject)["tileId"].Value as string;

					infoArray.Push( item );
				}

				if( okCallback != null )
					okCallback.Call( new System.Object[] { } );
			})), null );
		}
	}

	/// <summary>
	/// Removes items from the cache only after the server confirms. If the cache is not loaded,
	/// okFunction is never called.
	/// </summary>
	public virtual void deleteBookmark( Array bid, ICallable okFunction ) {
		Array param = new Array();
		param.Add( "REMOVE_BOOKMARK" );
		param.Add( bid.Join(",") );
		UnityNet.reqDelBookmark( param,new CallbackAdapter(new System.Action<HashObject>(delegate(HashObject result) {
			if( infoArray == null )
				return;

			for( int i = 0; i < infoArray.length; i++ ) {
				foreach (object id in bid) {
					if( RuntimeServices.EqualityOperator( (infoArray[i] as BookmarkItemInfo).id, id ) ) {
						( infoArray as System.Collections.CollectionBase).RemoveAt( i );
						// Stepping back keeps the next element from being skipped after RemoveAt.
						// For example, with ids [5,7,9] and bid [7], removing index 1 moves 9 into
						// index 1, and the loop revisits it.
						i--;
						break;
					}
				}
			}
			if( okFunction != null )
				okFunction.Call( new System.Object[] { } );
		})), null );
	}
	/// <summary>
	/// The coordinates are ignored. Clearing the cache drops city entries that still hold the old
	/// position.
	/// </summary>
	public virtual void moveCityTo( int tox, int toy ) {
		infoArray = null;
	}

	public virtual void changeCityName() {
		infoArray = null;
	}

	/// <summary>
	/// Wraps a typed delegate as an ICallable. DynamicInvoke requires the argument array to match
	/// the delegate's parameters in count and type.
	/// </summary>
	private class CallbackAdapter : ICallable
	{
		private System.Delegate callback;

		public CallbackAdapter( System.Delegate callback ) {
			this.callback = callback;
		}

		public object Call( object[] args ) {
			return callback.DynamicInvoke( args );
		}
	}

	[System.Serializable]
	public class BookmarkItemInfo
	{
		public bool selectedFlag = false;

		public bool permitDel;
		public int id;
		public string name;
		public string x;
		public string y;
		public bool isFavorite;
		public bool isFriendly;
		public bool isHostile;
		public bool editing;

		public string tileId;
		public string attachInfo;
		private bool changed;

		public BookmarkItemInfo() {
			attachInfo = string.Empty;
		}

		/// <summary>
		/// Each Change method marks the item dirty only when the value really differs. Writing a
		/// field directly leaves it clean and out of the next batch save.
		/// </summary>
		public virtual void ChangeFavorite( bool val ) {
			if( isFavorite != val ) {
				isFavorite = val;
				changed = true;
			}
		}

		public virtual void ChangeHostile( bool val ) {
			if( isHostile != val ) {
				isHostile = val;
				changed = true;
			}
		}

		public virtual void ChangeFriendly( bool val ) {
			if( isFriendly != val ) {
				isFriendly = val;
				changed = true;
			}
		}

		public virtual void ChangeName( string val ) {
			if( name != val ) {
				name = val;
				changed = true;
			}
		}

		public virtual bool IsChanged() {
			return changed;
		}

		public virtual void ResetChangeStatus() {
			changed = false;
		}
	}
}
