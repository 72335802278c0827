/*
 * Holds the player's identity for the maintenance chat and sends get and send requests with it.
 * The constructor's Init fills the author, world id and avatar from the game. Each successful get
 * replaces the author, world id, avatar and badge with the server's values and advances the
 * highest chat id seen. The string getters turn an empty or null value into a default, so every
 * string slot of a request array is filled.
 */
using KBN;
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class MaintenanceChat{
	[System.NonSerialized]
	private static MaintenanceChat singleton;
	 private string m_Author;
	 private int m_WorldId;
	 private string m_MaxChatId;
	 private string m_Avatar;
	 private string m_Badge;
	 private int m_UserId;
	MaintenanceChat (  ){
	   Init();
	}
	 public static MaintenanceChat  getInstance (  ){
		if (singleton == null) {
			singleton = new MaintenanceChat();
			GameMain.instance().resgisterRestartFunc(new System.Func<object>(ResetInstance));
		}
		return singleton;
	}
	 /// <summary>
	 /// Reads the user name, world id, tvuid and player avatar from the game's singletons.
	 /// </summary>
	 private void  Init (  ){
		if (string.IsNullOrEmpty(m_Author))
			m_Author = GameMain.instance().getUserName();
		m_WorldId = Datas.instance().worldid();
		m_UserId = Datas.instance().tvuid();
		m_Avatar = AvatarMgr.instance().PlayerAvatar;
	}
	 public virtual string  getAuthor (  ){
		return !string.IsNullOrEmpty(m_Author) ? m_Author : string.Empty;
	}
	 public virtual void  setAuthor ( string author  ){
		m_Author = author;
	}
	 public virtual int  getWorldId (  ){
		return m_WorldId;
	}
	 public virtual void  setWorldId ( int worldId  ){
		m_WorldId = worldId;
	}
	 public virtual string  getMaxChatId (  ){
		return !string.IsNullOrEmpty(m_MaxChatId) ? m_MaxChatId : string.Empty;
	}
	 /// <summary>
	 /// The stored id only moves forward, and ids are compared as integers, not strings. With "120"
	 /// stored, an incoming "95" is ignored and "130" replaces it.
	 /// </summary>
	 public virtual void  setMaxChatId ( string chatId  ){
		if (_Global.INT32(chatId) > _Global.INT32(m_MaxChatId))
			m_MaxChatId = chatId;
	}
	 public virtual string  getAvatar (  ){
		return !string.IsNullOrEmpty(m_Avatar) ? m_Avatar : "1001";
	}
	 public virtual void  setAvatar ( string avatar  ){
		m_Avatar = avatar;
	}
	 public virtual string  getBadge (  ){
		return !string.IsNullOrEmpty( m_Badge ) ? m_Badge : string.Empty;
	}
	 public virtual void  setBadge ( string badge  ){
		m_Badge = badge;
	}
	 /// <summary>
	 /// Sends get with the author, world id, highest chat id, avatar and badge, in that order. Only
	 /// an ok response updates the state and calls resultFunc with the result, and no failure
	 /// callback is passed.
	 /// </summary>
	 public virtual void  reqGetMaintenanceChat ( Boo.Lang.ICallable resultFunc  ){
		var array = new UnityScript.Lang.Array();
		array.Add("get");
		array.Add( getAuthor() );
		array.Add( getWorldId().ToString() );
		array.Add( getMaxChatId() );
		array.Add( getAvatar() );
		array.Add( getBadge() );
		UnityNet.reqGetMaintenanceChat( array, delegate(HashObject result){
			if (Boo.Lang.Runtime.RuntimeServices.ToBool(result["ok"].Value)){
				setMaxChatId(_Global.GetString(result["chatId"]));
				setAuthor(_Global.GetString(result["author"]));
				setWorldId(_Global.INT32(result["serverId"]));
				setAvatar(_Global.GetString(result["portraitname"]));
				setBadge(_Global.GetString(result["badge"]));
				if (resultFunc != null)resultFunc.Call( new object[]{ result } );
			}
		}, null);
	}
	 /// <summary>
	 /// Uses the same slots as get but puts the message content where the chat id goes. An ok
	 /// response calls resultFunc with no arguments and changes no stored value.
	 /// </summary>
	 public virtual void  reqSendMaintenanceChat ( string content, Boo.Lang.ICallable resultFunc  ){
		var array = new UnityScript.Lang.Array();
		array.Add("send");
		array.Add( getAuthor() );
		array.Add( getWorldId().ToString() );
		array.Add( content );
		array.Add( getAvatar() );
		array.Add( getBadge() );
		UnityNet.reqSendMaintenanceChat( array, delegate(HashObject result ) {
			if(Boo.Lang.Runtime.RuntimeServices.ToBool(result["ok"].Value)){
				if(resultFunc != null)resultFunc.Call(new object[0]);
			}
		}, null);
	}
	
	[Boo.Lang.DuckTyped]
	internal static object ResetInstance (){
				singleton = null;
				return null;
			}
}
