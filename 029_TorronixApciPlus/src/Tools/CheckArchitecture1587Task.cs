/*
 * Detects J1587 traffic through an RP1210 connection. The adapter is connected with the J1587
 * protocol, a reader thread starts a single read, a fixed four-byte message is sent, and the
 * calling thread waits up to P2Client for the reader to signal. The reader sets found when a
 * message arrives and only signals on certain negative statuses, so the wait ends early in both
 * cases. Close and Connect share syncObject and isClosed, so a Dispose that runs before Connect
 * keeps a connection from being opened. Adapters without J1587 or without an RP1210 carrier
 * complete at once with a null result.
 */
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using static Torronix.ApciPlus.Communication.SaeJ1587;
using static Torronix.ApciPlus.Communication.SaeJ1939;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Rp1210;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tools;

internal class CheckArchitecture1587Task : Architecture.Tasks.Task
{
    private static readonly BothLogs log = new(new DoubleLog(typeof(CheckArchitecture1587Task)));
    private readonly BothLogs trafficLog = new(new DoubleLog("J1587"));
    private readonly IAdapter adapter;
    private IRp1210Connection? rp1210Connection;
    private readonly TimingParameters timingParameters;
    private readonly ManualResetEvent messageReceivedOrClientDisconnected = new(false);
    private readonly Lock syncObject = new();
    private bool found;
    private Thread? readThread;
    private IConnection? connection;
    private bool isClosed;

    public CheckArchitecture1587Task(IAdapter adapter, TimingParameters timingParameters,
            int priority)
        : base(priority)
    {
        this.adapter           = adapter;
        this.timingParameters = timingParameters;
    }

    internal List<J1587Result>? GetResult()
    {
        // Any received message yields a single default-constructed J1587Result; none of the
        // message's content goes into it.
        return found ? [new J1587Result()] : null;
    }

    public override void Execute()
    {
        if (adapter.Protocols.Contains(SaeJ1587.Protocol))
        {
            Connect();
            if (rp1210Connection != null)
            {
                ExecuteRp1210();
            }
        }
        else
        {
            Set(TaskState.Completed);
        }
    }

    public override void Dispose()
    {
        base.Dispose();
        Close();
    }

    private void Close()
    {
        using (syncObject.EnterScope())
        {
            connection?.Close();
            isClosed = true;
        }

        // The reader may still be blocked in ReadMessage; after 1000 ms this only logs a warning
        // and returns.
        if (readThread != null && !readThread.Join(1000))
        {
            log.Warn("Thread still alive after 1000 ms.");
        }
    }

    private void Connect()
    {
        try
        {
            using (syncObject.EnterScope())
            {
                if (isClosed)
                {
                    return;
                }

                connection        = adapter.Connect(SaeJ1587.Protocol);
                // Only RP1210 carriers are handled; any other carrier leaves rp1210Connection null
                // and the task completes with no result.
                rp1210Connection = connection.Info.Carrier as IRp1210Connection;
            }

            if (rp1210Connection == null)
            {
                Set(TaskState.Completed);
            }
        }
        catch (Exception ex)
        {
            Set(ex);
        }
    }

    private void ExecuteRp1210()
    {
        readThread = new Thread(ReadMessages);
        // Because the reader starts before the send, a reply that arrives right after the send can
        // already be read; 1 is handed through as the blocking argument of ReadMessage.
        readThread.Start(1);
        try
        {
            if (SendMessage() is false)
            {
                Set(TaskState.Completed);
                return;
            }
        }
        catch
        {
            // Marks the task completed before rethrowing, so a failed send still leaves the task
            // finished.
            Set(TaskState.Completed);
            throw;
        }

        // If neither a message nor one of the listed read statuses arrives within P2Client, the
        // task completes with found still false.
        messageReceivedOrClientDisconnected.WaitOne(timingParameters.P2Client);
        Set(TaskState.Completed);
    }

    private bool SendMessage()
    {
        var message = new byte[]
        {
            1, 0xAC, 0, 0xF3
        };
        // The first byte is logged as the priority and the remaining three bytes as the message.
        LogSendJ1587Message(message.First(), message.Skip(1).ToArray());
        var commandStatus = rp1210Connection!.SendMessage(message, 4, 1);
        if (commandStatus != 0)
        {
            switch (commandStatus)
            {
                // These four statuses end the task quietly with no result; any other nonzero
                // status is thrown as an Rp1210Exception.
                case 129:
                case 142:
                case 148:
                case 209:
                    return false;
                default:
                    throw log.Error(new Rp1210Exception(Rp1210Function.SendMessage, commandStatus,
                        rp1210Connection, adapter));
            }
        }

        return true;
    }

    private void LogSendJ1587Message(byte prio, byte[] message)
    {
        trafficLog.Traffic(
            $"SEND Prio={prio} {ByteArrayStringFormatter.ByteArrayToFormattedString(message, message.Length, false, false)}");
    }

    private void ReadMessages(object? blocking)
    {
        var message = new byte[255];
        var commandStatus = (short)rp1210Connection!.ReadMessage(message, 255, (short)(int)blocking!);
        // A positive status is used as the message length; even a length under 4 sets found,
        // though the logged payload is then empty.
        if (commandStatus > 0)
        {
            var receivedMessage = InterpretReadRp1210Message(message, commandStatus, out var startTime);
            Tea2PlusContext.CommunicationBroker.ApciService.LogjJ587Message(receivedMessage, (byte)receivedMessage.Length,
                startTime, 1);
            found = true;
            messageReceivedOrClientDisconnected.Set();
        }

        // These are the negated values of three of the codes that SendMessage treats as non-fatal;
        // they release the waiting thread without setting found.
        if (commandStatus is -148 or -142 or -129)
        {
            messageReceivedOrClientDisconnected.Set();
        }
    }

    private static byte[] InterpretReadRp1210Message(byte[] message, short messageLength, out uint startTime)
    {
        startTime = 0;
        if (messageLength < 4)
        {
            return [];
        }

        // The first four bytes are a big-endian timestamp and the rest is payload. For a length of
        // 10, bytes 0–3 give startTime and bytes 4–9 become a six-byte array.
        startTime     = (uint)BitConverterEx.ToUInt64BigEndian(message, 0, 4);
        var actual = new byte[messageLength - 4];
        Array.Copy(message, 4, actual, 0, messageLength - 4);

        return actual;
    }
}
