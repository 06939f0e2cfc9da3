/*
 * Serves one RP1210 client id over a shared stream connection. Replies passed to ReceiveMessage
 * are sorted by command into one queue per command, each paired with an AutoResetEvent.
 * SendReceive sends a request, blocks up to ten seconds on the matching event, then dequeues the
 * reply. A lock per command keeps one request of each kind outstanding, while syncObject guards
 * every queue. ReadMessage traffic is drained through GetMessage and WaitForMessage instead, and
 * Close unregisters the handler, wakes a pending read wait and disconnects.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Torronix.ApciPlus.Error;

namespace Torronix.ApciPlus.Vocom2Rp1210Client;

internal class ClientHandler : IClientHandler
{
    /// <summary>
    /// Milliseconds each wait blocks before giving up; 10000 gives the ten-second limit every
    /// WaitFor method uses.
    /// </summary>
    const int TimeOut = 10000;
    private readonly IDebugLog log;

    /// <summary>
    /// Set by Close before it wakes readers, so a WaitForMessage woken by Close can tell a shutdown
    /// from a new message.
    /// </summary>
    bool isClosed;
    private readonly IStreamConnection connection;

    public int ClientId { get; }

    public ClientHandler(int clientId, IStreamConnection connection)
        : this(clientId, connection, NetFactory.Instance)
    {
    }

    /// <summary>
    /// One queue per reply command. Each is filled only by ReceiveMessage and emptied by the
    /// matching WaitFor method or, for ReadMessageQueue, by GetNextMessage.
    /// </summary>
    readonly Queue<Rp1210Message> ReadMessageQueue = new();
    readonly Queue<Rp1210Message> ClientConnectQueue = new();
    readonly Queue<Rp1210Message> SendCommandQueue = new();
    readonly Queue<Rp1210Message> ReadDetailedQueue = new();
    readonly Queue<Rp1210Message> ClientDisconnectQueue = new();
    readonly Queue<Rp1210Message> GetHwStatusQueue = new();
    readonly Queue<Rp1210Message> SendMessageQueue = new();

    readonly AutoResetEvent receivedReadMessage = new(false);
    readonly AutoResetEvent receivedClientConnectMessage = new(false);
    readonly AutoResetEvent receivedSendCommandMessage = new(false);
    readonly AutoResetEvent receivedReadDetailedMessage = new(false);
    readonly AutoResetEvent receivedClientDisconnectMessage = new(false);
    readonly AutoResetEvent receivedGetHwStatusMessage = new(false);
    readonly AutoResetEvent receivedSendMessageMessage = new(false);

    readonly Lock syncObject = new();
    readonly Lock hwStatusSync = new();
    readonly Lock clientConnectSync = new();
    readonly Lock clientDisconnectSync = new();
    readonly Lock readDetailedSync = new();
    readonly Lock sendCommandSync = new();
    readonly Lock sendMessageSync = new();
    readonly Lock sendAuthTokenSync = new();

    public ClientHandler(int clientId, IStreamConnection connection, INetFactory netFactory)
    {
        this.connection = connection;
        ClientId = clientId;
        log = netFactory.CreateLog("APCI-ClientHandler");
        // Registers with the connection's dispatcher and subscribes to StreamDisconnected, so a
        // dropped socket closes this handler.
        connection.Dispatcher.Register(this);
        this.connection.StreamDisconnected += Connection_StreamDisconnected;
        log.Info($"Created Handler for clientId = {clientId}");
    }

    private void Connection_StreamDisconnected()
    {
        log.Info($"Socket disconnected. ClientId = {ClientId}");
        // If Close was already called, for instance because it disconnected the stream itself,
        // this event does nothing.
        if (!isClosed)
        {
            Close();
        }
    }

    public void Close()
    {
        isClosed = true;
        connection.Dispatcher.Remove(ClientId);
        // Signals the read event so a thread blocked in WaitForMessage wakes at once instead of
        // running out its timeout; it then sees isClosed and returns -142.
        receivedReadMessage.Set();
        if (connection.IsConnected)
        {
            connection.Disconnect();
        }

        log.Info($"Closed Client Handler for ClientId = {ClientId}");
    }

    public void ReceiveMessage(Rp1210Message message)
    {
        log.Info(message.ToString());

        // Enqueue and Set happen under syncObject, the lock that GetNextMessage and the WaitFor
        // methods take to dequeue. Commands not listed in the switch are logged above and then
        // dropped.
        using var lck = syncObject.EnterScope();
        var msg = $"Enqueue: {message.ToString()}";

        switch (message.Command)
        {
            case Rp1210StreamCommand.ClientConnect:
                ClientConnectQueue.Enqueue(message);
                log.Info(msg);
                receivedClientConnectMessage.Set();
                break;
            case Rp1210StreamCommand.ClientDisconnect:
                ClientDisconnectQueue.Enqueue(message);
                log.Info(msg);
                receivedClientDisconnectMessage.Set();
                break;
            case Rp1210StreamCommand.GetHardwareStatus:
                GetHwStatusQueue.Enqueue(message);
                log.Info(msg);
                receivedGetHwStatusMessage.Set();
                break;
            case Rp1210StreamCommand.ReadDetailedVersion:
                ReadDetailedQueue.Enqueue(message);
                log.Info(msg);
                receivedReadDetailedMessage.Set();
                break;
            case Rp1210StreamCommand.ReadMessage:
                ReadMessageQueue.Enqueue(message);
                log.Info(msg);
                receivedReadMessage.Set();
                break;
            case Rp1210StreamCommand.SendCommand:
                SendCommandQueue.Enqueue(message);
                log.Info(msg);
                receivedSendCommandMessage.Set();
                break;
            case Rp1210StreamCommand.SendMessage:
                SendMessageQueue.Enqueue(message);
                log.Info(msg);
                receivedSendMessageMessage.Set();
                break;
        }
    }

    private ReadMessageReturn? GetNextMessage()
    {
        using var lck = syncObject.EnterScope();
        if (ReadMessageQueue.Count > 0)
        {
            var msg = ReadMessageQueue.Dequeue() as ReadMessageReturn;
            log.Info($"Dequeue: {msg.ToString()}");
            // Leaving the event set while items remain lets the next WaitForMessage return without
            // blocking. Resetting it when the queue empties makes the next wait block until
            // ReceiveMessage enqueues again.
            if (ReadMessageQueue.Count == 0)
            {
                receivedReadMessage.Reset();
            }
            else
            {
                receivedReadMessage.Set();
            }

            return msg;
        }

        receivedReadMessage.Reset();
        return null;
    }

    /// <summary>
    /// Non-blocking read. Returns 0 when nothing is queued, the message's nonzero ErrorCode with
    /// ApiMessage still placed in message, or otherwise the ApiMessage length: an 8-byte message
    /// with ErrorCode 0 returns 8.
    /// </summary>
    public short GetMessage(out byte[]? message)
    {
        message = null;

        var msg = GetNextMessage();
        if (msg == null)
        {
            return 0;
        }

        if (msg.ErrorCode != 0)
        {
            message = msg.ApiMessage;
            return msg.ErrorCode;
        }

        message = msg.ApiMessage;
        return (short)message.Length;
    }

    /// <summary>
    /// Like GetMessage, but when the queue is empty it blocks up to TimeOut. Returns 0 on timeout
    /// or when the wake-up finds nothing to dequeue, and -142 when Close caused the wake-up.
    /// </summary>
    public short WaitForMessage(out byte[]? message)
    {
        message = null;

        var msg = GetNextMessage();
        if (msg == null)
        {
            if (receivedReadMessage.WaitOne(TimeOut))
            {
                if (isClosed)
                {
                    return -142;
                }

                msg = GetNextMessage();
                if (msg == null)
                {
                    return 0;
                }

                message = msg.ApiMessage;
                if (msg.ErrorCode != 0)
                {
                    message = msg.ApiMessage;
                    return msg.ErrorCode;
                }

                return (short)message.Length;
            }

            return 0;
        }

        message = msg.ApiMessage;
        if (msg.ErrorCode != 0)
        {
            message = msg.ApiMessage;
            return msg.ErrorCode;
        }

        return (short)message.Length;
    }

    /// <summary>
    /// Dispatches by command to a method that takes that command's lock, sends, and waits for the
    /// reply. Any other command, ReadMessage included, sends nothing, sets retMessage to null and
    /// returns 0.
    /// </summary>
    public short SendReceive(Rp1210Message message, out Rp1210Message? retMessage)
    {
        if (message.Command == Rp1210StreamCommand.GetHardwareStatus)
        {
            return SendReceiveHardwareStatus(message, out retMessage);
        }

        if (message.Command == Rp1210StreamCommand.ClientConnect)
        {
            return SendReceiveClientConnect(message, out retMessage);
        }

        if (message.Command == Rp1210StreamCommand.ClientDisconnect)
        {
            return SendReceiveClientDisconnect(message, out retMessage);
        }

        if (message.Command == Rp1210StreamCommand.ReadDetailedVersion)
        {
            return SendReceiveReadDetailed(message, out retMessage);
        }

        if (message.Command == Rp1210StreamCommand.SendCommand)
        {
            return SendReceiveSendCommand(message, out retMessage);
        }

        if (message.Command == Rp1210StreamCommand.SendMessage)
        {
            return SendReceiveSendMessage(message, out retMessage);
        }

        retMessage = null;
        return 0;
    }

    /// <summary>
    /// Holding hwStatusSync across both send and wait makes a second hardware-status request from
    /// another thread wait here until the first reply is dequeued. The other SendReceive methods
    /// follow the same pattern with their own locks.
    /// </summary>
    private short SendReceiveHardwareStatus(Rp1210Message message, out Rp1210Message? retMessage)
    {
        using var lck = hwStatusSync.EnterScope();
        retMessage = null;
        var ret = Send(message);
        if (ret != 0)
        {
            return ret;
        }

        return WaitForGetHwStatus(out retMessage);
    }

    private short SendReceiveClientConnect(Rp1210Message message, out Rp1210Message? retMessage)
    {
        using var lck = clientConnectSync.EnterScope();
        retMessage = null;
        var ret = Send(message);
        if (ret != 0)
        {
            return ret;
        }

        return WaitForClientConnect(out retMessage);
    }

    private short SendReceiveClientDisconnect(Rp1210Message message, out Rp1210Message? retMessage)
    {
        using var lck = clientDisconnectSync.EnterScope();
        retMessage = null;
        var ret = Send(message);
        if (ret != 0)
        {
            return ret;
        }

        return WaitForClientDisconnect(out retMessage);
    }

    private short SendReceiveReadDetailed(Rp1210Message message, out Rp1210Message? retMessage)
    {
        using var lck = readDetailedSync.EnterScope();
        retMessage = null;
        var ret = Send(message);
        if (ret != 0)
        {
            return ret;
        }

        return WaitForReadDetailed(out retMessage);
    }

    private short SendReceiveSendCommand(Rp1210Message message, out Rp1210Message? retMessage)
    {
        using var lck = sendCommandSync.EnterScope();
        retMessage = null;
        var ret = Send(message);
        if (ret != 0)
        {
            return ret;
        }

        return WaitForSendCommand(out retMessage);
    }

    private short SendReceiveSendMessage(Rp1210Message message, out Rp1210Message? retMessage)
    {
        using var lck = sendMessageSync.EnterScope();
        retMessage = null;
        var ret = Send(message);
        if (ret != 0)
        {
            return ret;
        }

        return WaitForSendMessage(out retMessage);
    }

    /// <summary>
    /// Sends under its own lock without waiting for a reply, so retMessage is always null.
    /// </summary>
    private short SendAuthToken(Rp1210Message message, out Rp1210Message? retMessage)
    {
        using var lck = sendAuthTokenSync.EnterScope();
        retMessage = null;
        return Send(message);
    }

    /// <summary>
    /// Returns 0 with the dequeued reply, or 495 with retMessage null when no ClientConnect reply
    /// arrives within TimeOut. The wait happens outside syncObject so ReceiveMessage can take that
    /// lock to enqueue and signal.
    /// </summary>
    private short WaitForClientConnect(out Rp1210Message? retMessage)
    {
        retMessage = null;
        if (receivedClientConnectMessage.WaitOne(TimeOut))
        {
            using var lck = syncObject.EnterScope();
            retMessage = ClientConnectQueue.Dequeue();
            return 0;
        }

        log.Error("WaitForClientConnect timed out.");
        return 495;
    }

    private short WaitForClientDisconnect(out Rp1210Message? retMessage)
    {
        retMessage = null;
        if (receivedClientDisconnectMessage.WaitOne(TimeOut))
        {
            using var lck = syncObject.EnterScope();
            retMessage = ClientDisconnectQueue.Dequeue();
            return 0;
        }

        log.Error("WaitForClientDisconnect timed out.");
        return 495;
    }

    private short WaitForReadDetailed(out Rp1210Message? retMessage)
    {
        retMessage = null;
        if (receivedReadDetailedMessage.WaitOne(TimeOut))
        {
            using var lck = syncObject.EnterScope();
            retMessage = ReadDetailedQueue.Dequeue();
            return 0;
        }

        log.Error("WaitForReadDetailed timed out.");
        return 495;
    }

    private short WaitForSendCommand(out Rp1210Message? retMessage)
    {
        retMessage = null;
        if (receivedSendCommandMessage.WaitOne(TimeOut))
        {
            using var lck = syncObject.EnterScope();
            retMessage = SendCommandQueue.Dequeue();
            return 0;
        }

        log.Error("WaitForSendCommand timed out.");
        return 495;
    }

    private short WaitForGetHwStatus(out Rp1210Message? retMessage)
    {
        retMessage = null;
        if (receivedGetHwStatusMessage.WaitOne(TimeOut))
        {
            using var lck = syncObject.EnterScope();
            retMessage = GetHwStatusQueue.Dequeue();
            return 0;
        }

        log.Error("WaitForGetHwStatus timed out.");
        return 495;
    }

    private short WaitForSendMessage(out Rp1210Message? retMessage)
    {
        retMessage = null;
        if (receivedSendMessageMessage.WaitOne(TimeOut))
        {
            using var lck = syncObject.EnterScope();
            retMessage = SendMessageQueue.Dequeue();
            return 0;
        }

        log.Error("WaitForSendMessage timed out.");
        return 495;
    }

    /// <summary>
    /// Returns 0 when the connection accepts the bytes and ERR_MESSAGE_NOT_SENT when SendData
    /// returns false. Exceptions are logged and rethrown, so callers of SendReceive see them as
    /// well.
    /// </summary>
    public short Send(Rp1210Message message)
    {
        log.Info(message.ToString());

        try
        {
            if (connection.SendData(message.GetMessageBytes()))
            {
                log.Info($"Message sent {message}");
                return 0;
            }

            log.Info("SendData returned false.");
            return (short)ErrorCodes.ERR_MESSAGE_NOT_SENT;
        }
        catch (Exception ex)
        {
            log.Error("Error sending: " + ex.Message);
            throw;
        }
    }
}
