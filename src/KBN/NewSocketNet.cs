/*
 * Holds one TCP link at a time in client; the connect callback and the read thread each keep the
 * TcpClient they were started with and act only while it is still the one in client, so late
 * callbacks of a closed or replaced link change nothing. The flags connected, connecting and
 * lostConnection are written from those threads and read by Update on the game's thread. Callers
 * set enable, the address and the sign-up fields before Creat; the connect callback then sends the
 * sign-up and starts the read thread.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using ProtoBuf;
using UnityEngine;

namespace KBN
{
	// The socket link to the game's event server (seed "newSocket"). A packet is a 4-byte
	// big-endian length, a 4-byte big-endian opcode and a protobuf body. Packets read on the
	// socket thread wait in a queue until Update() hands them to the handler of their opcode
	// on the game's thread. A lost link is tried again every reconnect interval, as many times
	// as the seed allows; after that the link stays closed and the game goes on without it.
	[Serializable]
	public class NewSocketNet
	{
		public const int OPCODE_SIGN_UP = 8001;
		public const int OPCODE_HEART_BEAT = 8002;
		public const int OPCODE_GET_MARCH_LIST = 8003;

		[ProtoContract]
		private class SignUpPacket
		{
			[ProtoMember(1)] public int worldId;
			[ProtoMember(2)] public int userId;
			[ProtoMember(3)] public string name;
			[ProtoMember(4)] public int allianceId;
		}

		[ProtoContract]
		private class HeartBeatPacket
		{
			[ProtoMember(1)] public long time;
		}

		[ProtoContract]
		private class MarchListPacket
		{
			[ProtoMember(1)] public string centerMapTile;
		}

		private class Packet
		{
			public int opcode;
			public byte[] body;
		}

		public static NewSocketNet instance;

		/// <summary>
		/// One handler per opcode; registering a second handler for an opcode replaces the first.
		/// </summary>
		private Dictionary<int, IPacketHandler> handlers = new Dictionary<int, IPacketHandler>();
		/// <summary>
		/// Filled by the read thread and emptied by Update; every access holds receivedLock.
		/// </summary>
		private Queue<Packet> received = new Queue<Packet>();
		private object receivedLock = new object();

		private bool enable;
		private string ip;
		private int port;
		private float heartBeatInterval = 30f;
		private int heartBeatCount = 3;
		private float reconnectInterval = 10f;
		private int reconnectCount = 3;

		private int worldId;
		private int userId;
		private string playerName;
		private int allianceId;

		private TcpClient client;
		private NetworkStream stream;
		private Thread readThread;
		private volatile bool connected;
		private volatile bool connecting;
		private volatile bool lostConnection;

		private float lastHeartBeatTime;
		/// <summary>
		/// Beats sent since a packet last arrived; Update resets it on any packet read, so any
		/// reply counts as an answer.
		/// </summary>
		private int unansweredHeartBeats;
		private float lastReconnectTime;
		/// <summary>
		/// Automatic retries since the last Creat, Reconnect or Clear; Update stops retrying once
		/// it reaches reconnectCount.
		/// </summary>
		private int reconnectTimes;
		private bool handlersRegistered;

		public static NewSocketNet GetInstance()
		{
			return instance;
		}

		public virtual void RegisterAllHandlers()
		{
			handlers.Clear();
		}

		public void RegisterHandler(IPacketHandler handler)
		{
			if (handler == null)
				return;
			handlers[handler.Opcode] = handler;
		}

		public static T GetPacket<T>(byte[] bytes)
		{
			// A null body is read as an empty stream, so the message comes back with its fields at
			// their defaults.
			using (MemoryStream ms = new MemoryStream(bytes == null ? new byte[0] : bytes))
			{
				return Serializer.Deserialize<T>(ms);
			}
		}

		public void SetEnable(bool enable)
		{
			this.enable = enable;
			if (!enable)
				Close();
		}

		public void SetNewSocketIpAndPort(string ip, int port)
		{
			this.ip = ip;
			this.port = port;
		}

		public void SetOtherData(float heartBeatInterval, int heartBeatCount, float reconnectInterval, int reconnectCount)
		{
			this.heartBeatInterval = heartBeatInterval > 0 ? heartBeatInterval : 30f;
			this.heartBeatCount = heartBeatCount > 0 ? heartBeatCount : 3;
			this.reconnectInterval = reconnectInterval > 0 ? reconnectInterval : 10f;
			// Unlike the others a non-positive reconnectCount is kept, and then Update never
			// retries a lost link.
			this.reconnectCount = reconnectCount;
		}

		public void SetSignUpInformation(int worldId, int userId, string name, int allianceId)
		{
			this.worldId = worldId;
			this.userId = userId;
			this.playerName = name;
			this.allianceId = allianceId;
		}

		// Opens the link (the seed said the event server is active).
		public void Creat()
		{
			// Handlers are registered on the first Creat only; later calls keep the map.
			if (!handlersRegistered)
			{
				RegisterAllHandlers();
				handlersRegistered = true;
			}
			reconnectTimes = 0;
			Connect();
		}

		public void Reconnect()
		{
			Close();
			reconnectTimes = 0;
			Connect();
		}

		public void Close()
		{
			connected = false;
			connecting = false;
			lostConnection = false;
			// The field is cleared before the old client is closed, so its read thread and connect
			// callback see c != client and leave the flags of any later link alone.
			TcpClient old = client;
			client = null;
			stream = null;
			if (old != null)
			{
				try
				{
					old.Close();
				}
				catch (Exception e)
				{
					_Global.Log("NewSocketNet close: " + e.Message);
				}
			}
			readThread = null;
		}

		// Called when the player logs out or the game restarts: drops the link and what it read.
		public void Clear()
		{
			Close();
			lock (receivedLock)
			{
				received.Clear();
			}
			reconnectTimes = 0;
			unansweredHeartBeats = 0;
		}

		private void Connect()
		{
			// Does nothing while a connect is pending or a link is up, so at most one connect runs
			// at a time; a missing address or a port of 0 also skips it.
			if (!enable || string.IsNullOrEmpty(ip) || port <= 0 || connecting || connected)
				return;
			connecting = true;
			lostConnection = false;
			// Retry timing counts from the start of this attempt, not from its failure.
			lastReconnectTime = Time.realtimeSinceStartup;
			TcpClient c = new TcpClient();
			client = c;
			try
			{
				c.BeginConnect(ip, port, new AsyncCallback(OnConnected), c);
			}
			catch (Exception e)
			{
				_Global.Log("NewSocketNet connect " + ip + ":" + port + " failed: " + e.Message);
				connecting = false;
				lostConnection = true;
			}
		}

		private void OnConnected(IAsyncResult result)
		{
			TcpClient c = (TcpClient)result.AsyncState;
			try
			{
				c.EndConnect(result);
			}
			catch (Exception e)
			{
				_Global.Log("NewSocketNet connect " + ip + ":" + port + " failed: " + e.Message);
				if (c == client)
				{
					connecting = false;
					lostConnection = true;
				}
				return;
			}
			// A link that finished connecting after Close or a newer Connect is shut and dropped.
			if (c != client)
			{
				c.Close();
				return;
			}
			stream = c.GetStream();
			connecting = false;
			connected = true;
			unansweredHeartBeats = 0;

			SignUpPacket signUp = new SignUpPacket();
			signUp.worldId = worldId;
			signUp.userId = userId;
			signUp.name = playerName;
			signUp.allianceId = allianceId;
			// The sign-up goes out before the read thread starts; a failed send marks the link
			// lost.
			Send(OPCODE_SIGN_UP, signUp);

			readThread = new Thread(ReadLoop);
			readThread.IsBackground = true;
			readThread.Start(c);
		}

		private void ReadLoop(object state)
		{
			TcpClient c = (TcpClient)state;
			try
			{
				NetworkStream s = c.GetStream();
				byte[] head = new byte[8];
				while (c == client)
				{
					if (!ReadFull(s, head, 8))
						break;
					int length = ReadInt(head, 0);
					int opcode = ReadInt(head, 4);
					// The length field counts the opcode's 4 bytes plus the body: a length of 14
					// gives a 10-byte body, and a length under 4 ends the loop as a broken stream.
					int bodyLength = length - 4;
					if (bodyLength < 0)
						break;
					byte[] body = new byte[bodyLength];
					if (bodyLength > 0 && !ReadFull(s, body, bodyLength))
						break;
					Packet p = new Packet();
					p.opcode = opcode;
					p.body = body;
					lock (receivedLock)
					{
						received.Enqueue(p);
					}
				}
			}
			catch (Exception e)
			{
				_Global.Log("NewSocketNet read: " + e.Message);
			}
			// Only the current link's thread marks it lost, which lets Update try again.
			if (c == client)
			{
				connected = false;
				lostConnection = true;
			}
		}

		private static bool ReadFull(NetworkStream s, byte[] buffer, int count)
		{
			int got = 0;
			while (got < count)
			{
				// Read can return fewer bytes than asked, so this loops until count bytes arrive;
				// 0 means the peer closed.
				int n = s.Read(buffer, got, count - got);
				if (n <= 0)
					return false;
				got += n;
			}
			return true;
		}

		private static int ReadInt(byte[] b, int offset)
		{
			// Big-endian: bytes 00 00 01 02 give 258.
			return (b[offset] << 24) | (b[offset + 1] << 16) | (b[offset + 2] << 8) | b[offset + 3];
		}

		private static void WriteInt(byte[] b, int offset, int v)
		{
			b[offset] = (byte)((v >> 24) & 0xff);
			b[offset + 1] = (byte)((v >> 16) & 0xff);
			b[offset + 2] = (byte)((v >> 8) & 0xff);
			b[offset + 3] = (byte)(v & 0xff);
		}

		protected bool Send<T>(int opcode, T message)
		{
			if (!connected || stream == null)
				return false;
			byte[] body;
			using (MemoryStream ms = new MemoryStream())
			{
				Serializer.Serialize<T>(ms, message);
				body = ms.ToArray();
			}
			byte[] frame = new byte[8 + body.Length];
			// Matches what ReadLoop expects: a 10-byte body gets length 14 in an 18-byte frame.
			WriteInt(frame, 0, body.Length + 4);
			WriteInt(frame, 4, opcode);
			Buffer.BlockCopy(body, 0, frame, 8, body.Length);
			try
			{
				stream.Write(frame, 0, frame.Length);
				stream.Flush();
				return true;
			}
			catch (Exception e)
			{
				_Global.Log("NewSocketNet send " + opcode + " failed: " + e.Message);
				connected = false;
				lostConnection = true;
				return false;
			}
		}

		public void SendHeartBeat()
		{
			HeartBeatPacket p = new HeartBeatPacket();
			p.time = DateTime.UtcNow.Ticks / TimeSpan.TicksPerSecond;
			// Counted only when the send succeeded; a failed send has already marked the link
			// lost.
			if (Send(OPCODE_HEART_BEAT, p))
				unansweredHeartBeats++;
			lastHeartBeatTime = Time.realtimeSinceStartup;
		}

		public void SendGetMarchList(string centerMapTile)
		{
			MarchListPacket p = new MarchListPacket();
			p.centerMapTile = centerMapTile;
			Send(OPCODE_GET_MARCH_LIST, p);
		}

		// Runs every frame from GameMain: hands the read packets to their handlers, beats the
		// heart and tries a lost link again.
		public void Update()
		{
			if (!enable)
				return;
			List<Packet> packets = null;
			lock (receivedLock)
			{
				if (received.Count > 0)
				{
					packets = new List<Packet>(received);
					received.Clear();
				}
			}
			if (packets != null)
			{
				// Any packet counts as a sign of life, not only heart-beat replies.
				unansweredHeartBeats = 0;
				for (int i = 0; i < packets.Count; i++)
				{
					IPacketHandler handler;
					// Packets with no registered handler are dropped.
					if (handlers.TryGetValue(packets[i].opcode, out handler))
					{
						try
						{
							handler.Handle(packets[i].body);
						}
						catch (Exception e)
						{
							_Global.Log("NewSocketNet packet " + packets[i].opcode + ": " + e.Message);
						}
					}
				}
			}

			float now = Time.realtimeSinceStartup;
			if (connected)
			{
				if (now - lastHeartBeatTime >= heartBeatInterval)
				{
					// With interval 30 and count 3 and nothing read, three beats go out 30 seconds
					// apart and 30 seconds after the third the link is closed.
					if (unansweredHeartBeats >= heartBeatCount)
					{
						_Global.Log("NewSocketNet: no answer to " + unansweredHeartBeats + " heart beats");
						Close();
						// Close clears lostConnection, so it is set again here to let the retry
						// branch run one reconnect interval from now.
						lostConnection = true;
						lastReconnectTime = now;
					}
					else
					{
						SendHeartBeat();
					}
				}
			}
			else if (lostConnection && !connecting)
			{
				// With count 3 and interval 10, up to three tries start at least 10 seconds apart;
				// after that the link stays down until Creat or Reconnect.
				if (reconnectTimes < reconnectCount && now - lastReconnectTime >= reconnectInterval)
				{
					reconnectTimes++;
					// Drops the failed client so Connect builds a fresh one and the old one's late
					// callbacks are ignored.
					client = null;
					Connect();
				}
			}
		}
	}
}
