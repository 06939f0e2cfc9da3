/*
 * Drives an RP1210 adapter to request J1939 PGNs and collect their answers, one PGN at a time. A
 * connection message sets the adapter up in a fixed order: take the carrier, claim the tool's
 * address, turn echo off, set the blocking timeout, discard all filters, flush and drain the
 * receive queue, then set the filter type. A request message runs Execute for each PGN, which adds
 * a filter, sends a PGN request and polls in ReadMessages until a timeout, retrying once when
 * nothing answered, and then replies to the sender. All adapter work runs on the actor's thread,
 * so the actor handles no other message while a request is being read.
 */
using System.ComponentModel.DataAnnotations;
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ActorModel.Messages.Bus.J1939;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.J1939.Engine;
using static ElvaRo.Core.J1939.Engine.Rp1210Definitions;
using JetBrains.Annotations;

namespace ElvaRo.Core.ActorModel.Actors.Bus.J1939;

internal class J1939MessengerActor : ProdComActorBase
{
    private readonly ILogService log;

    /// <summary>
    /// Set from the connection message's carrier; every adapter call dereferences it, so a request
    /// must come after a connection message.
    /// </summary>
    private IRp1210Connection? connection;

    /// <summary>
    /// Mirrors the adapter's echo setting and is passed to J1939Message when frames are parsed; it
    /// changes only when the echo command returns 0.
    /// </summary>
    private bool isEchoModeOn = false;
    /// <summary>
    /// A connection message sets it to its requester, so a failed SetConnection is reported there;
    /// each request then replaces it with its sender, which receives the responses.
    /// </summary>
    private IActorRef replyTo = null!;

    /// <summary>
    /// Size of the buffer handed to the adapter for each read; the returned frame is cut to the
    /// length the adapter reports.
    /// </summary>
    private const int MaxBufferSize = 510;

    public J1939MessengerActor([NotNull] ILogService log)
    {
        ArgumentNullException.ThrowIfNull(log);
        this.log = log;
        Become(Idle);
    }

    private void Idle()
    {
        Receive<J1939ConnectionMessage>(message =>
        {
            replyTo = message.ReplyTo;

            SetConnection(message.Connection);

            ClaimAddress();

            SetEchoMode(EchoMode.Off);

            SetBlockTimeout(J1939Definitions.DefaultBlockTimeout);

            SetAllFilterStatesToDiscard();

            ClearRxBuffer();
            SetFilterToAdd();
        });

        Receive<J1939PgnRequestMessage>(message =>
        {
            replyTo = Sender;

            // Each PGN is filtered, requested and read to the end before the next one starts.
            foreach (var pgn in message.Pgns)
            {
                Execute(pgn);
            }

            // Removes the per-PGN filters added by AddFilter once the whole batch is done.
            SetAllFilterStatesToDiscard();
        });
    }


    /// <summary>
    /// With the default of 2, the first pass leaves 1 retry, and a silent bus leads to one more
    /// pass with 0, after which ReadMessages replies even with no responses; so a PGN is requested
    /// at most twice.
    /// </summary>
    private void Execute(J1939PgnMessage message, int retriesLeft = 2)
    {
        log.Info($"Adding filter PGN:{message.Pgn} - SA: {message.SourceAddress}");
        AddFilter(message.Pgn, message.SourceAddress, message.Priority);

        log.Info($"Sending message PGN:{message.Pgn} - SA: {message.SourceAddress}");
        SendMessage(message.SourceAddress, message.Pgn, message.Priority, true);
        retriesLeft--;

        log.Info($"Start reading - PGN:{message.Pgn} - SA:{message.SourceAddress} with retriesLeft: {retriesLeft}");
        ReadMessages(message, retriesLeft);
    }

    private void SetConnection(IConnection connection)
    {
        try
        {
            ArgumentNullException.ThrowIfNull(connection);
            // The adapter is taken from the connection's carrier; a null connection or a carrier
            // of another type lands in the catch, which sends an errored message to replyTo.
            this.connection = (IRp1210Connection)connection.Info.Carrier;
        }
        catch (Exception e)
        {
            var message = $"Error setting Rp1210 Connection: {e.Message}";
            log.Error(message);
            var errorWhileInitializingConnectionMessage = new J1939PgnReadoutErroredMessage(
                new Rp1210ConnectionException(message), null, null);
            replyTo.Tell(errorWhileInitializingConnectionMessage);
        }
    }

    private short SendCommand(IRp1210Connection rp1210, CommandType commandType,
        byte[]? clientMessage = null)
    {
        // A missing payload is sent as an empty array with length 0.
        clientMessage ??= [];

        var intCommand = (short)commandType;
        var returnValue = rp1210.SendCommand(intCommand, clientMessage,
            (short)clientMessage.Length);
        log.Info(
            $"{intCommand,-3} - {commandType,-27}: [{GetStringFromByteArray(clientMessage)}] => {returnValue}");
        return returnValue;
    }

    /// <summary>
    /// Reads one frame for the given PGN, with block sent as 1 or 0. A return value of 0 or below
    /// yields an empty array; otherwise the first returnValue bytes of the adapter's buffer are
    /// copied out, e.g. 12 bytes out of the 510-byte buffer.
    /// </summary>
    private static byte[] ReadMessage(IRp1210Connection rp1210, bool block, int pgn)
    {
        byte[] clientMessage = new byte[MaxBufferSize];
        var shouldBlock = block ? (short)1 : (short)0;
        var (returnValue, data) = rp1210.ReadMessageBytes(clientMessage, clientMessage.Length, shouldBlock, pgn);
        clientMessage = data;

        //This would be an error
        if (returnValue <= 0)
        {
            return [];
        }

        var receivedBytes = new byte[returnValue];
        Array.Copy(clientMessage, receivedBytes, returnValue);
        return receivedBytes;
    }

    private static string GetStringFromByteArray(byte[] buffer)
    {
        if (buffer is null || buffer.Any() == false)
        {
            return string.Empty;
        }

        // Formats bytes as upper-case hex pairs, e.g. {0x0A, 0xFF} becomes "0A FF"; null or empty
        // input gives an empty string.
        return string.Join(" ", buffer.Select(b => b.ToString("X2")));
    }

    private static bool IsTimedOut(DateTime startTime, TimeSpan timeout)
    {
        // Uses the local clock; true once more than timeout has passed since startTime.
        return startTime + timeout < DateTime.Now;
    }

    /// <summary>
    /// Polls the adapter without blocking until the PGN's timeout runs out, keeping at most one
    /// answer per source address, then either replies or hands the message back to Execute for
    /// another attempt.
    /// </summary>
    private void ReadMessages(J1939PgnMessage message, int retriesLeft)
    {
        var responses = new List<J1939Message>();
        var start = DateTime.Now;

        J1939Message? data;
        while (true)
        {
            if (IsTimedOut(start, message.Timeout))
            {
                log.Info($"timeout for {message.Pgn} with threshold {message.Timeout.TotalSeconds} seconds");
                break;
            }

            var rawData = ReadMessage(connection!, false, message.Pgn);
            if (rawData == null || rawData.Any() == false)
            {
                // Nothing waiting: pause 25 ms before polling again so the loop does not spin.
                Thread.Sleep(25);
                continue;
            }

            data = new J1939Message(rawData, rawData.Length, isEchoModeOn);
            // Frames whose parsed PGN is 0 or below are skipped.
            if (data.Pgn > 0)
            {
                // A request that the unit acknowledges (ShouldAcknowledge: DM3, DM11) is answered by the
                // acknowledgement (PGN 59392) that names its PGN in data bytes 5-7 (J1939-21).
                var isAnswer = data.Pgn == message.Pgn || message.ShouldAcknowledge && data.AcknowledgeStatus != J1939Acknowledge.NA
                    && (data.Response.Data[5] | data.Response.Data[6] << 8 | data.Response.Data[7] << 16) == message.Pgn;
                // Only the first answer from each source address is kept; repeats from the same
                // node are ignored.
                if (responses.Any(received => received.SourceAddress == data.SourceAddress) == false && isAnswer)
                {
                    responses.Add(data);
                    log.Info(CreateReadMessageLog(data, rawData));

                    // For a global request every new responder restarts the timeout, so the window
                    // stays open while new nodes keep answering and closes one timeout after the
                    // last new one.
                    if (message.SourceAddress == J1939Definitions.DaGlobalAddress)
                    {
                        start = DateTime.Now;
                    }
                }

                //With some modules we must stop and make a new request
                if (message.ShouldStopAfterFirstResponse && data.Pgn == message.Pgn && data.Pgn != J1939Definitions.PgnAddressClaimed && responses.Any())
                {
                    log.Info($"{data.Pgn}: stop after first response.");
                    break;
                }
            }
        }

        // Replies when at least one answer came in or no retries are left; the response carries
        // the request's SourceAddress, not the responders', so the coordinator can match it to its
        // key.
        if (responses.Any() || retriesLeft == 0)
        {
            var response = new J1939PgnResponseMessage(message.Pgn, responses, message.SourceAddress, J1939MessageState.Processed);
            replyTo.Tell(response);
            return;
        }

        Execute(message, retriesLeft);
    }

    private string CreateReadMessageLog(J1939Message data, byte[] rawData)
    {
        return
            $"<-- RES: {data.SourceAddress:X2} ~ {J1939Definitions.SaDiagnosticTool1:X2} (PGN:{data.Pgn}) [{GetStringFromByteArray(rawData)}]";
    }

    /// <summary>
    /// Protects the tool's address with a 10-byte payload: byte 0 is the tool's source address,
    /// bytes 1-8 are a name made of random values from 0 to 99, and the last byte is 0. Failures
    /// are only logged.
    /// </summary>
    private void ClaimAddress()
    {
        try
        {
            var random = new Random();
            var message = new byte[10];
            message[0] = J1939Definitions.SaDiagnosticTool1;

            for (var i = 1; i <= 8; i++)
            {
                var nameByte = random.Next(0, 100);
                message[i] = Convert.ToByte(nameByte);
            }

            message[9] = 0;
            SendCommand(connection!, CommandType.ProtectJ1939Address, message);
        }
        catch (Exception e)
        {
            log.Error($"{e}");
        }
    }


    private void SetEchoMode(short echoMode)
    {
        var mode = new byte[1];
        mode[0] = Convert.ToByte(echoMode);
        try
        {
            var succeeded = SendCommand(connection!, CommandType.SetEchoTransmittedMessages, mode) == 0;
            if (succeeded)
            {
                isEchoModeOn = echoMode == EchoMode.On;
            }
        }
        catch (Exception e)
        {
            log.Error($"{e}");
        }
    }

    /// <summary>
    /// Encodes timeout as two bytes whose product comes close to it. Up to 255 the first byte is 1
    /// (0 for a timeout of 0) and the second is timeout itself, e.g. 100 gives [1, 100]. Above that
    /// the first byte is ceil(timeout / 255) and the second is near 255, e.g. 1000 gives 4 and 255
    /// - floor((1020 - 1000) / 4) = 250, and 4 x 250 = 1000. Errors are only logged.
    /// </summary>
    private void SetBlockTimeout(int timeout)
    {
        try
        {
            var message = new byte[2];
            float byteTimeout = 0;
            byteTimeout = timeout / 255f;
            byteTimeout = (float)Math.Ceiling(byteTimeout);
            message[0] = (byte)byteTimeout;
            if (message[0] > 1)
            {
                byteTimeout = (byteTimeout * 255) - timeout;
                byteTimeout = (float)Math.Floor(byteTimeout / message[0]);
                message[1] = (byte)(255 - byteTimeout);
            }
            else
            {
                message[1] = (byte)timeout;
            }

            SendCommand(connection!, CommandType.SetBlockingTimeout, message);
        }
        catch (Exception e)
        {
            log.Error($"{e}");
        }
    }

    private void SetAllFilterStatesToDiscard()
    {
        SendCommand(connection!, CommandType.SetAllFilterStatesToDiscard);
    }

    private void ClearRxBuffer()
    {
        // Flushes the adapter's transmit and receive buffers, then reads with PGN 0 until a read
        // comes back empty, so no stale frame is taken as an answer to the first request.
        SendCommand(connection!, CommandType.FlushTxRxBuffers);
        try
        {
            while (ReadMessage(connection!, false, 0).Length != 0)
            {
                //read process is done inside ReadMessage.
            }
        }
        catch (Exception e)
        {
            log.Error($"Error trying to Clear Buffer: {e}");
        }
    }

    private void SetFilterToAdd()
    {
        // Sends the filter-type command with a single zero byte; it runs last in the setup, after
        // all filters were set to discard.
        SendCommand(connection!, CommandType.SetJ1939FilterType, new byte[1]);
    }

    /// <summary>
    /// Builds a 7-byte filter: a flag byte of 0x01 for the global address or 0x05 otherwise, the
    /// PGN's three low bytes, the priority, the requested source address and the tool's address as
    /// destination.
    /// </summary>
    private void AddFilter(int pgn, byte sourceAddress, byte priority)
    {
        var message = new byte[7];
        message[0] = sourceAddress == J1939Definitions.DaGlobalAddress ? (byte)0x01 : (byte)0x05;
        // BitConverter gives the host's byte order, least significant first on little-endian
        // machines, so PGN 0x00FECA is written as CA FE 00.
        Array.Copy(BitConverter.GetBytes(pgn), 0, message, 1, 3);
        message[4] = priority;
        message[5] = sourceAddress; // Source address
        message[6] = J1939Definitions.SaDiagnosticTool1; // Destination address
        SendCommand(connection!, CommandType.SetMessageFilteringForJ1939, message);
    }

    private void SendMessage(byte destinationAddress, int pgn,
        byte priority, bool block)
    {
        var message = CreatePgnRequestMessage(destinationAddress, pgn, priority);
        var requestString = $"\t--> REQ: {J1939Definitions.SaDiagnosticTool1:X2} ~ {destinationAddress:X2} (PGN:{pgn}) [{GetStringFromByteArray(message)}]";

        log.Info(requestString);

        // The block flag goes to the adapter as byte 1 or 0.
        connection!.SendMessage(message, message.Length, Convert.ToByte(block));
    }

    /// <summary>
    /// Lays out a 9-byte request: bytes 0-2 hold the request PGN, byte 3 the priority, byte 4 the
    /// tool as source, byte 5 the destination, and bytes 6-8 the requested PGN as payload, each PGN
    /// in BitConverter's byte order.
    /// </summary>
    private static byte[] CreatePgnRequestMessage(byte destinationAddress, int pgn, byte priority)
    {
        var message = new byte[9];
        Array.Copy(BitConverter.GetBytes(J1939Definitions.PgnReq), 0, message, 0, 3);
        message[3] = priority;
        message[4] = J1939Definitions.SaDiagnosticTool1;
        message[5] = destinationAddress;
        Array.Copy(BitConverter.GetBytes(pgn), 0, message, 6, 3);
        return message;
    }
}
