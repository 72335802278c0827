/*
 * Extends the base socket client with a lazily created singleton and two packet handlers
 * registered after the base ones. Each handler reports the opcode it answers and decodes its byte
 * payload with GetPacket into a message type. ErrorHandler may close the shared connection, queue
 * a localized popup, then reconnect, in that order; EventRespHandler only closes the scout
 * progress display.
 */
using UnityEngine;
using System;
using System.Net.Sockets;
using KBN;

[Serializable]
public class NewSocketNet : KBN.NewSocketNet
{
    public static new NewSocketNet GetInstance()
    {
        if (instance == null) instance = new NewSocketNet();
        return (NewSocketNet)instance;
    }
 
    public override void RegisterAllHandlers()
    {
        base.RegisterAllHandlers();

        RegisterHandler(new ErrorHandler());
		RegisterHandler(new EventRespHandler());
	}
}

[Serializable]
public class ErrorHandler : IPacketHandler
{
    public int Opcode { get { return 8004; } }
	public void Handle(byte[] bytes)
	{
		egs_nerror.nerror error = NewSocketNet.GetPacket<egs_nerror.nerror>(bytes);
		if (error.code == 100008 || error.code == 100010)
		{
			NewSocketNet.instance.Close();
		}


        if (error.popupSpecified && error.popup > 0 )
            ErrorMgr.instance().PushError("", Datas.getArString("Error.err_"+ error.code), true, Datas.getArString("Common.OK_Button")); // "OK" button
            
        // Reconnect runs after the popup is queued, and applies even to codes that just closed the
        // connection above.
        if (error.restartSpecified && error.restart > 0 ) NewSocketNet.GetInstance().Reconnect();
    }
}

[Serializable]
public class EventRespHandler : IPacketHandler
{
    public int Opcode { get { return 8006; } }
	public void Handle(byte[] bytes)
	{
		egs_event_resp.eventresp error = NewSocketNet.GetPacket<egs_event_resp.eventresp>(bytes);
		Scout.instance().closeScoutProgress();
	}
}
