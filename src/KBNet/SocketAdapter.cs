/*
 * Keeps one TCP connection to a server, sends a subscribe message for a player, and reads replies
 * asynchronously. Each read is decoded as UTF-8 and split into whole top-level JSON objects. For
 * each object, the handler registered under the same Operation as its "type" field gets the object
 * as its Param and is put into HandlersQueue. Connect must run first, because it stores the host,
 * port and player that checkSocket later uses to reconnect. Update must be called repeatedly with
 * elapsed time so that this reconnect check runs every five seconds.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

using Boo.Lang;
using KBN;
using UnityEngine;

[Serializable]
public class  SocketCallBack {
	/// <summary>
	/// Key matched against the "type" field of each incoming message.
	/// </summary>
	public string Operation;
	public ICallable Method;
	public object Param;
	
	/// <summary>
	/// ReadMessage sets Param to the parsed message before queuing this callback, so Method gets
	/// that message as its single argument.
	/// </summary>
	public virtual void Do() {
		string ss = "socket notice:" + this.Operation;
		_Global.Log(ss);
		Method.Call(new object[]{ Param });		
	}
}


// socket 链接器
// 
public static class SocketAdapter
{
	[NonSerialized]
	static TcpClient client;
	
	[NonSerialized]
	static string hostAddress;
	
	[NonSerialized]
	static int hostPort;
	
	[NonSerialized]
	static NetworkStream stream;
	
	[NonSerialized]
	static byte[] buffer;
	
	[NonSerialized]
	static int size = 8192; 
	
	[NonSerialized]
	// what is read but not yet a whole message: a message may come in several reads, several in one read
	static StringBuilder pending = new StringBuilder();
	
	[NonSerialized]
	// keeps the bytes of a character split across reads
	static Decoder decoder = Encoding.UTF8.GetDecoder();
	
	[NonSerialized]
	// for auto retry
	static string curPlayer;
	
	[NonSerialized]
	static float poll_inverval = 5.0f;

	[NonSerialized]
	static JSONParse jsonPaser;
	
	[NonSerialized]
	private static  AsyncCallback asyncCallback;

	[NonSerialized]
	private static UnityScript.Lang.Array handlers;
	
	[NonSerialized]
	private static UnityScript.Lang.Array handlersQueue;
	
	public static UnityScript.Lang.Array HandlersQueue {
		get {return handlersQueue;}
	}
	
	/// <summary>
	/// Adds the handler only if no handler with the same Operation exists, so a later duplicate is
	/// dropped rather than replacing the first; returns false either way.
	/// </summary>
	public static bool RegisterHandler(SocketCallBack handler)
	{
		if (handlers == null) handlers = new UnityScript.Lang.Array();
		bool flag = false;
		for( var i=0; i<handlers.length; i++) {
			if ((handlers[i] as SocketCallBack).Operation == handler.Operation) {
				flag = true;
				break;
			}
		}
		
		if( flag == false)
			handlers.Add(handler);
		return false;
	}

	/// <summary>
	/// Removes the first handler whose Operation equals the given text; with no match the list is
	/// unchanged.
	/// </summary>
	public static bool RemoveHandler(string handler)
	{
		int pos = -1;
		for( var i=0; i<handlers.length; i++) {
			if ((handlers[i] as SocketCallBack).Operation == handler) {
				pos = i;
				break;
			}
		}
		
		if( pos >= 0 )
			handlers.splice( pos, 1 );
		return false;
	}

	/// <summary>
	/// Linear search by Operation; returns null when nothing matches.
	/// </summary>
	private static SocketCallBack FindCallback( string handler ) {
		SocketCallBack result = null;
		int pos = -1;
		for( var i=0; i<handlers.length; i++) {
			if ((handlers[i] as SocketCallBack).Operation == handler) {
				result = (SocketCallBack)handlers[i];
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Text that does not parse as an IP returns at once, leaving the stored host, port and player
	/// untouched. Partial text and decoder bytes left from the previous connection are cleared
	/// before the subscribe message is sent and reading starts.
	/// </summary>
	public static void Connect(string ip, int port, string player)
	{
		try
		{
			IPAddress ipAddress = null;
			if (!IPAddress.TryParse(ip, out ipAddress)) return;

			hostAddress = ip;
			curPlayer = player;
			hostPort = port;
			client = new TcpClient();
			client.Connect(ipAddress, hostPort);
			stream = client.GetStream();
			pending.Length = 0;
			decoder.Reset();
			
			authenticateUser(player);
				
			StartRead();
		}
		catch (Exception e)
		{
			if (SocketAdapter.client != null) SocketAdapter.client.Close();
			_Global.Log(e.Message);
		}
	}
		
	private static void authenticateUser (string player){
		stream = client.GetStream();
		if (stream.CanWrite)
		{
			// The player text is inserted without quoting, so it must already be JSON value text:
			// "42" gives {"type":"subscribe", "data":42}.
			string jsonstring = "{\"type\":\"subscribe\", \"data\":" + player +"}";
			
			byte[] msg = System.Text.Encoding.UTF8.GetBytes( jsonstring );
			stream.Write(msg , 0, msg.Length);
			stream.Flush();
		}
	}

	
	private static void StartRead() 
	{
		// The delegate is created once and reused for every read.
		if(asyncCallback == null) {
		    asyncCallback = new  AsyncCallback(ReadMessage);
		}
		if( stream != null  &&  stream.CanRead) {
			buffer = new byte[size];
			stream.BeginRead(buffer, 0, size, asyncCallback, null);
		}
	}

	static   JSONParse JSONParser {
		get {
			if( jsonPaser == null )
				jsonPaser = new JSONParse();
			return jsonPaser;
		}
	}

	
	private static void ReadMessage(IAsyncResult result) 
	{
		_Global.Log("read start");
		
		int bytesRead = 0;
		if( stream == null ) return;
		try{			
			if( stream.CanRead ){
				bytesRead = stream.EndRead(result);
				if(bytesRead == 0) {
					client.Close();
					stream.Close();
					return;
				}			
				// The decoder holds back the trailing bytes of an incomplete UTF-8 character until
				// the next call, so chars can be fewer than bytesRead.
				char[] chars = new char[decoder.GetCharCount(buffer, 0, bytesRead)];
				pending.Append(chars, 0, decoder.GetChars(buffer, 0, bytesRead, chars, 0));
				string recMsg = pending.ToString();
				_Global.Log( "reading:" + recMsg  );
				// each whole top-level JSON object is one message; the rest waits for the next read
				int depth = 0, start = 0;
				bool inString = false, escaped = false;
				// Braces inside quoted strings are skipped. For example, pending {"a":"}"}{"b"
				// yields {"a":"}"} as one message, and {"b" stays for the next read.
				for( int i = 0; i < recMsg.Length; i++ ) {
					char c = recMsg[i];
					if( escaped ) escaped = false;
					else if( inString ) { if( c == '\\' ) escaped = true; else if( c == '"' ) inString = false; }
					else if( c == '"' ) inString = true;
					else if( c == '{' ) depth++;
					else if( c == '}' && --depth == 0 ) {
						string one = recMsg.Substring(start, i + 1 - start);
						// Earlier messages in this pass were already removed from the front, so
						// removing this length takes exactly this message.
						pending.Remove(0, one.Length);
						start = i + 1;
						HashObject got = JSONParser.Parse( one );
				
						SocketCallBack callBack = SocketAdapter.FindCallback((string)got["type"].Value); 
						if( callBack != null ){
							callBack.Param = got;
							if( handlersQueue == null) handlersQueue = new UnityScript.Lang.Array();
							// Unshift puts the newest callback at index 0.
							handlersQueue.Unshift(callBack);
						}
					}
				}
			}
		}catch (Exception e) {
			_Global.Log(e.Message);
		}
		finally {
			// Runs after success and after an exception, so a message that fails to parse does not
			// stop further reads.
			buffer = new byte[size]; 	
			StartRead();
		}
	}
	
	/// <summary>
	/// time is elapsed seconds; called with 0.02 each time, checkSocket runs about every 250 calls.
	/// </summary>
	public static void Update( float time ) {
		if( client != null ){
			poll_inverval -= time;
			if( poll_inverval <= 0 ){
				poll_inverval = 5.0f;
				checkSocket();
			}
		}
	}
	
	public static void checkSocket( ) 
	{
		Boolean flag = false;
		if (client != null && client.Client != null)
		{
			// A zero timeout makes Poll return at once; a writable socket counts as still
			// connected.
			bool blockingState = client.Client.Poll(0, System.Net.Sockets.SelectMode.SelectWrite);
			flag = blockingState;
		}
		
		// retry connect to login server ip and port
		if( flag == false && hostAddress != null && hostPort > 0 && curPlayer != null) 
		 	Connect(hostAddress, hostPort, curPlayer);

	}	
		
	public static Boolean Ready()
	{
		// Same writability test as checkSocket, without reconnecting; false before any Connect.
		return ( client==null || client.Client==null) ? false : client.Client.Poll(0, System.Net.Sockets.SelectMode.SelectWrite);
	}
}
