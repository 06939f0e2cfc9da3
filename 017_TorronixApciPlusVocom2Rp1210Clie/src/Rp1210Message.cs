/*
 * Defines the framed messages exchanged over the Vocom2 stream and converts them to and from
 * bytes. Each serialized frame starts with a 10-byte big-endian header: a 4-byte total length, a
 * 2-byte client ID and a 4-byte command, followed by a command-specific body. Incoming bytes go
 * through CreateMessageFromVocom2, which validates the length field, returns null for an
 * incomplete frame and otherwise picks a Return class by command; those classes read their bodies
 * at an offset from the same start index. Outgoing messages are built with the short constructors
 * and turned into bytes by GetMessageBytes, which in most classes recomputes Length from the body
 * and then checks it against the bytes produced.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Vocom2Rp1210Client.Exceptions;

namespace Torronix.ApciPlus.Vocom2Rp1210Client
{
    /// <summary>
    /// Base of all frames; holds the three header fields that AddBaseBytes writes and that
    /// CreateMessageFromVocom2 reads back.
    /// </summary>
    public abstract class Rp1210Message
    {
        internal static readonly DoubleLog Log = new DoubleLog(typeof(Rp1210Message));

        /// <summary>
        /// Header field widths: 4 + 2 + 4 bytes make up Rp1210SerializedHeader, so body data always
        /// starts 10 bytes after a frame's first byte.
        /// </summary>
        private const int Length_ByteLength = 4;
        private const int ClientId_ByteLength = 2;
        private const int Command_ByteLength = 4;
        protected const int Rp1210SerializedHeader = 10;

        /// <summary>
        /// Upper bound for the length field accepted by CreateMessageFromVocom2; a larger value
        /// raises InvalidLengthException instead of being parsed.
        /// </summary>
        private const int MaxMessageLength = 4116;

        private const int PayloadLength = 4095;
        private const int CanHeader = 11;

        protected Rp1210Message(int length, int clientId, Rp1210StreamCommand command)
        {
            Length = length;
            ClientId = clientId;
            Command = command;
        }

        /// <summary>
        /// Total frame size in bytes, header included, as written into the first 4 header bytes.
        /// </summary>
        public int Length { get; set; }
        public int ClientId { get; set; }
        public Rp1210StreamCommand Command { get; set; }

        public abstract byte[] GetMessageBytes();

        /// <summary>
        /// Parses one frame starting at currentIndex, where dataLength is the number of buffered
        /// bytes available from there. Returns null when the frame is not yet complete, so the
        /// caller can try again once more bytes are buffered; otherwise the returned message's
        /// Length tells how many bytes the frame occupies.
        /// </summary>
        public static Rp1210Message CreateMessageFromVocom2(byte[] receivedData, int currentIndex, int dataLength)
        {
            Log.Private.Debug($"Try create message DataLength: {dataLength}, CurrentIndex: {currentIndex}");
            // The length field is the frame's first 4 bytes, big-endian; for example bytes 00 00
            // 00 0E give 14.
            var length = (int)BitConverterEx.ToUInt64BigEndian(receivedData, currentIndex, Length_ByteLength);
            // This check runs before the completeness test, so a length below 10 or above 4116
            // throws even when the frame has not fully arrived.
            if (length < Rp1210SerializedHeader || MaxMessageLength < length)
            {
                throw new InvalidLengthException("The length stated in the message header was incorrect");
            }

            // Example: a header stating 14 with only 12 bytes buffered returns null and nothing is
            // consumed.
            if (dataLength < length)
            {
                return null;
            }


            // The client ID occupies bytes 4 and 5 of the frame and the command bytes 6 to 9.
            var clientId = (int)BitConverterEx.ToUInt64BigEndian(receivedData, Length_ByteLength + currentIndex, ClientId_ByteLength);

            var command = (Rp1210StreamCommand)BitConverterEx.ToUInt64BigEndian(receivedData, Length_ByteLength + ClientId_ByteLength + currentIndex, Command_ByteLength);

            Log.Private.Debug($" Received {command}, Client {clientId}, Length: {length}");

            // Only commands that have a Return class are parsed here; each constructor reads its
            // body starting at currentIndex + 10.
            switch (command)
            {
                case Rp1210StreamCommand.ClientConnect:
                    return new ClientConnectReturn(length, clientId, command, receivedData, currentIndex);

                case Rp1210StreamCommand.ReadMessage:
                    return new ReadMessageReturn(length, clientId, command, receivedData, currentIndex);

                case Rp1210StreamCommand.ReadDetailedVersion:
                    return new ReadDetailedVersionReturn(length, clientId, command, receivedData, currentIndex);

                case Rp1210StreamCommand.SendCommand:
                    return new SendCommandReturn(length, clientId, command, receivedData, currentIndex);

                case Rp1210StreamCommand.GetHardwareStatus:
                    return new GetHardwareStatusReturn(length, clientId, command, receivedData, currentIndex);

                case Rp1210StreamCommand.Ioctl:
                    return new IoctlReturn(length, clientId, command, receivedData, currentIndex);

                case Rp1210StreamCommand.SendMessage:
                    return new SendMessageReturn(length, clientId, command, receivedData, currentIndex);

                case Rp1210StreamCommand.ClientDisconnect:
                    return new ClientDisconnectReturn(length, clientId, command, receivedData, currentIndex);

                // Any other command value still yields a message that keeps the frame's length and
                // client ID, but records command 0 and no body.
                default:
                    return new UnknownMessage(length, clientId);
            }
        }

        /// <summary>
        /// Appends the 10-byte header in wire order, each field big-endian; it must run before any
        /// body bytes are added so the body lands at offset 10.
        /// </summary>
        protected void AddBaseBytes(List<byte> bytes)
        {
            BitConverterEx.AddBytesToListBigEndian(bytes, (ulong)Length, Length_ByteLength);
            BitConverterEx.AddBytesToListBigEndian(bytes, (ulong)ClientId, ClientId_ByteLength);
            BitConverterEx.AddBytesToListBigEndian(bytes, (ulong)Command, Command_ByteLength);
        }

        /// <summary>
        /// Frame length for a header plus a Latin-1 string; Latin-1 uses one byte per character, so
        /// "J1939" gives 10 + 5 = 15.
        /// </summary>
        protected static int CalcLength(string fwVersion)
        {
            return Rp1210SerializedHeader + Encoding.Latin1.GetByteCount(fwVersion);
        }

        public override string ToString()
        {
            return $"[ {nameof(Length)}={Length}, {nameof(ClientId)}={ClientId}, {nameof(Command)}={Command}]";
        }
    }

    /// <summary>
    /// Complete Protocol
    /// </summary>
    public class ClientConnectSend : Rp1210Message
    {
        /// <summary>
        /// Width of the packetizing flag, which sits between the header and the protocol string.
        /// </summary>
        private const int IsAppPacket_ByteLength = 2;

        /// <summary>
        /// The length passed here is overwritten by GetMessageBytes, so only that method's value
        /// reaches the serialized header.
        /// </summary>
        public ClientConnectSend(int clientId, int isPacketizingIncommingMsgs, string protocol) : base(12 + CalcLength(protocol), clientId, Rp1210StreamCommand.ClientConnect)
        {
            this.IsPacketizingIncomingMsgs = isPacketizingIncommingMsgs;
            ProtocolString = protocol;
        }

        public ClientConnectSend(int length, int clientId, Rp1210StreamCommand cmd, byte[] data) : base(length, clientId, cmd)
        { }

        /// <summary>
        /// A value of NonZero means that the client application wants to receive incoming 
        /// messages packetized. A zero means the client application wants to receive 
        /// incoming messages in whatever way the DLL wants to package the messages.
        /// </summary>
        public int IsPacketizingIncomingMsgs { get; set; }

        public string ProtocolString { get; set; }

        /// <summary>
        /// Header fields are rebuilt before serializing: the command is forced to ClientConnect and
        /// Length to 10 header bytes + 2 flag bytes + protocol bytes, e.g. 12 + 5 = 17 for "J1939".
        /// </summary>
        public override byte[] GetMessageBytes()
        {
            Command = Rp1210StreamCommand.ClientConnect;
            byte[] protocolBytes = Encoding.Latin1.GetBytes(ProtocolString);
            Length = 12 + protocolBytes.Length;
            List<byte> bytes = new List<byte>();

            AddBaseBytes(bytes);
            BitConverterEx.AddBytesToListBigEndian(bytes, (ulong)IsPacketizingIncomingMsgs, IsAppPacket_ByteLength);
            bytes.AddRange(protocolBytes);
            // Guards the invariant that the header's length field equals the number of bytes
            // actually produced; the same check ends the other serializers below.
            if (Length != bytes.Count)
            {
                throw new InvalidLengthException("Mismatch in Length! Why???");
            }
            return bytes.ToArray();
        }

        public override string ToString()
        {
            return $"[Send:{base.ToString()}, {nameof(IsPacketizingIncomingMsgs)}={IsPacketizingIncomingMsgs}, {nameof(ProtocolString)}={ProtocolString}]";
        }
    }

    public class UnknownMessage : Rp1210Message
    {
        public UnknownMessage(int length, int clientId) : base(length, clientId, 0)
        { }

        /// <summary>
        /// Marked obsolete so direct calls draw a compiler warning; calling it always throws.
        /// </summary>
        [Obsolete("Not Supported, Implemented due to interface")]
        public override byte[] GetMessageBytes()
        {
            throw new NotSupportedException("Not Supported, Implemented due to interface");
        }
    }

    public class ClientConnectReturn : Rp1210Message
    {
        private const int ReturnValue_ByteLength = 4;
        /// <summary>
        /// 14 = 10 header bytes + 4-byte return value.
        /// </summary>
        private const int TotalByteLength = 14;

        public ClientConnectReturn(int clientId, int returnValue) : base(TotalByteLength, clientId, Rp1210StreamCommand.ClientConnect)
        {
            ReturnValue = returnValue;
        }

        /// <summary>
        /// Parsing constructor used by CreateMessageFromVocom2; the return value is the 4 bytes
        /// right after the header, at startIndex + 10.
        /// </summary>
        public ClientConnectReturn(int length, int clientId, Rp1210StreamCommand cmd, byte[] data, int startIndex = 0) : base(length, clientId, cmd)
        {
            ReturnValue = (int)BitConverterEx.ToUInt64BigEndian(data, Rp1210SerializedHeader + startIndex, ReturnValue_ByteLength);
        }

        public int ReturnValue { get; private set; }

        public override byte[] GetMessageBytes()
        {
            // Command and Length are reset so the output is a 14-byte ClientConnect frame whatever
            // those properties held before.
            Command = Rp1210StreamCommand.ClientConnect;
            Length = TotalByteLength;
            List<byte> bytes = new List<byte>();

            AddBaseBytes(bytes);
            BitConverterEx.AddBytesToListBigEndian(bytes, (ulong)ReturnValue, ReturnValue_ByteLength);
            if (Length != bytes.Count)
            {
                throw new InvalidLengthException("Mismatch in Length! Why???");
            }
            return bytes.ToArray();
        }

        public override string ToString()
        {
            return $"[Receive:{base.ToString()}, {nameof(ReturnValue)}={ReturnValue}]";
        }
    }

    public class ClientDisconnectSend : Rp1210Message
    {
        /// <summary>
        /// A disconnect request is header only, 10 bytes.
        /// </summary>
        public ClientDisconnectSend(int clientId) : base(Rp1210SerializedHeader, clientId, Rp1210StreamCommand.ClientDisconnect)
        { }

        public ClientDisconnectSend(int length, int clientId, Rp1210StreamCommand cmd, byte[] data) : base(length, clientId, cmd)
        { }

        /// <summary>
        /// Length is not recomputed here, so serialization succeeds only while Length is still 10;
        /// any other value triggers the mismatch exception.
        /// </summary>
        public override byte[] GetMessageBytes()
        {
            List<byte> bytes = new List<byte>();

            AddBaseBytes(bytes);
            if (Length != bytes.Count)
            {
                throw new InvalidLengthException("Mismatch in Length! Why???");
            }
            return bytes.ToArray();
        }

        public override string ToString()
        {
            return $"[Send: {base.ToString()}]";
        }
    }

    public class ClientDisconnectReturn : Rp1210Message
    {
        /// <summary>
        /// Only the header fields are kept; any body bytes in the frame are ignored.
        /// </summary>
        public ClientDisconnectReturn(int length, int clientId, Rp1210StreamCommand cmd, byte[] receivedData, int currentIndex) : base(length, clientId, cmd)
        { }

        /// <summary>
        /// As in ClientDisconnectSend, this throws unless Length equals the 10 header bytes.
        /// </summary>
        public override byte[] GetMessageBytes()
        {
            List<byte> bytes = new List<byte>();

            AddBaseBytes(bytes);
            if (Length != bytes.Count)
            {
                throw new InvalidLengthException("Mismatch in Length! Why???");
            }
            return bytes.ToArray();
        }
    }

    public class SendMessageSend : Rp1210Message
    {
        /// <summary>
        /// Frame length is header plus raw payload, so an 8-byte payload gives 18.
        /// </summary>
        public SendMessageSend(int clientId, byte[] messageData): base(Rp1210SerializedHeader + messageData.Length, clientId, Rp1210StreamCommand.SendMessage)
        {
            MessageData = messageData;
        }

        /// <summary>
        /// Expects data to hold a whole frame starting at index 0: everything past the first 10
        /// bytes becomes MessageData, and the length parameter plays no part in the slicing.
        /// </summary>
        public SendMessageSend(int length, int clientId, Rp1210StreamCommand cmd, byte[] data) : base(length, clientId, cmd)
        {
            MessageData = new byte[data.Length - Rp1210SerializedHeader];
            Array.Copy(data, Rp1210SerializedHeader, MessageData, 0, data.Length - Rp1210SerializedHeader);
        }

        public byte[] MessageData { get; set; }

        public override byte[] GetMessageBytes()
        {
            // Length follows the current MessageData, so replacing the array before sending keeps
            // the header consistent.
            Length = Rp1210SerializedHeader + MessageData.Length;
            List<byte> bytes = new List<byte>();

            AddBaseBytes(bytes);
            bytes.AddRange(MessageData);
            if (Length != bytes.Count)
            {
                throw new InvalidLengthException("Mismatch in Length! Why???");
            }
            return bytes.ToArray();
        }

        public override string ToString()
        {
            // Only the first 20 payload bytes at most are formatted, keeping log lines short.
            return $"[Send:{base.ToString()}, {nameof(MessageData)}={new FormattedArray<byte>("{0:X2}", MessageData, Math.Min(MessageData.Length, 20))}]";
        }
    }

    public class SendMessageReturn : Rp1210Message
    {
        private const int ReturnValue_ByteLength = 4;
        /// <summary>
        /// 14 = 10 header bytes + 4-byte return value; GetMessageBytes forces this size and the
        /// SendMessage command.
        /// </summary>
        private const int TotalByteLength = 14;

        /// <summary>
        /// Reads the 4-byte return value directly after the header, at startIndex + 10.
        /// </summary>
        public SendMessageReturn(int length, int clientId, Rp1210StreamCommand cmd, byte[] data, int startIndex) : base(length, clientId, cmd)
        {
            ReturnValue = (int)BitConverterEx.ToUInt64BigEndian(data, Rp1210SerializedHeader + startIndex, ReturnValue_ByteLength);
        }

        public int ReturnValue { get; set; }

        public override byte[] GetMessageBytes()
        {
            Command = Rp1210StreamCommand.SendMessage;
            Length = TotalByteLength;
            List<byte> bytes = new List<byte>();

            AddBaseBytes(bytes);
            BitConverterEx.AddBytesToListBigEndian(bytes, (ulong)ReturnValue, ReturnValue_ByteLength);
            if (Length != bytes.Count)
            {
                throw new InvalidLengthException("Mismatch in Length! Why???");
            }
            return bytes.ToArray();
        }
        public override string ToString()
        {
            return $"Received {base.ToString()}, ReturnValue: {ReturnValue}";
        }
    }

    public class ReadMessageReturn : Rp1210Message
    {
        /// <summary>
        /// Caps how many message bytes are written to debug output and ToString.
        /// </summary>
        const int MaxLengthToLog = 20;

        /// <summary>
        /// Builds a frame whose body is the API message unchanged, so its length is 10 + the
        /// message length.
        /// </summary>
        public ReadMessageReturn(int clientId, byte[] apiMessage) : base(Rp1210SerializedHeader + apiMessage.Length, clientId, Rp1210StreamCommand.ReadMessage)
        {
            ApiMessage = apiMessage;
        }

        /// <summary>
        /// Copies length - 10 bytes from startIndex + 10, so a frame of length 10 yields an empty
        /// ApiMessage; the first 20 bytes at most are then logged at debug level.
        /// </summary>
        public ReadMessageReturn(int length, int clientId, Rp1210StreamCommand command, byte[] data, int startIndex = 0) : base(length, clientId, command)
        {
            ApiMessage = new byte[length - Rp1210SerializedHeader];
            Array.Copy(data, Rp1210SerializedHeader + startIndex, ApiMessage, 0, length - Rp1210SerializedHeader);
            var formatted = new FormattedArray<byte>("{0:X2}", ApiMessage, Math.Min(ApiMessage.Length, ReadMessageReturn.MaxLengthToLog));
            Log.Private.Debug($"ReadMessage Data: {formatted}");
        }

        /// <summary>
        /// Length is taken as given, but GetMessageBytes recomputes it, and ErrorCode is not part
        /// of the serialized bytes.
        /// </summary>
        public ReadMessageReturn(int length, int clientId, byte[] message, short errorCode) : base(length, clientId, Rp1210StreamCommand.ReadMessage)
        {
            ApiMessage = message;
            ErrorCode = errorCode;
        }

        public byte[] ApiMessage { get; set; }
        public short ErrorCode { get; set; }

        public override byte[] GetMessageBytes()
        {
            Length = Rp1210SerializedHeader + ApiMessage.Length;
            List<byte> bytes = new List<byte>();

            AddBaseBytes(bytes);
            bytes.AddRange(ApiMessage);
            if (Length != bytes.Count)
            {
                throw new InvalidLengthException("Mismatch in Length! Why???");
            }
            return bytes.ToArray();
        }

        public override string ToString()
        {
            return $"Receive:{base.ToString()}, message: {new FormattedArray<byte>("{0:X2}", ApiMessage, Math.Min(ApiMessage.Length, ReadMessageReturn.MaxLengthToLog))}";
        }
    }

    public class ReadDetailedVersionSend : Rp1210Message
    {
        public ReadDetailedVersionSend(int clientId) : base(Rp1210SerializedHeader, clientId, Rp1210StreamCommand.ReadDetailedVersion)
        { }

        public ReadDetailedVersionSend(int length, int clientId, Rp1210StreamCommand cmd, byte[] data) : base(length, clientId, cmd)
        { }

        public override byte[] GetMessageBytes()
        {
            List<byte> bytes = new List<byte>();

            AddBaseBytes(bytes);
            if (Length != bytes.Count)
            {
                throw new InvalidLengthException("Mismatch in Length! Why???");
            }
            return bytes.ToArray();
        }

        public override string ToString()
        {
            return $"Send: {base.ToString()}";
        }
    }

    public class ReadDetailedVersionReturn : Rp1210Message
    {
        /// <summary>
        /// Length comes from CalcLength: header plus one byte per character.
        /// </summary>
        public ReadDetailedVersionReturn(int clientId, string fwVersion) : base(CalcLength(fwVersion), clientId, Rp1210StreamCommand.ReadDetailedVersion)
        {
            FwVersion = fwVersion;
        }

        public ReadDetailedVersionReturn(int length, int clientId, Rp1210StreamCommand command, byte[] data, int startIndex = 0) : base(length, clientId, command)
        {
            // The body is decoded as UTF-8 here, while CalcLength and GetMessageBytes encode with
            // Latin-1; for ASCII text both give identical bytes.
            FwVersion = System.Text.Encoding.UTF8.GetString(data, Rp1210SerializedHeader + startIndex, length - Rp1210SerializedHeader);
        }

        public string FwVersion { get; private set; }

        public override byte[] GetMessageBytes()
        {
            byte[] bytesFwVersion = Encoding.Latin1.GetBytes(FwVersion);
            Length = Rp1210SerializedHeader + bytesFwVersion.Length;
            List<byte> bytes = new List<byte>();

            AddBaseBytes(bytes);
            bytes.AddRange(bytesFwVersion);
            if (Length != bytes.Count)
            {
                throw new InvalidLengthException("Mismatch in Length! Why???");
            }
            return bytes.ToArray();
        }

        public override string ToString()
        {
            return $"Receive:{base.ToString()}, {nameof(FwVersion)}={FwVersion}]";
        }
    }

    public class SendCommandSend : Rp1210Message
    {
        /// <summary>
        /// Width of the command number field in the body only; the header written by AddBaseBytes
        /// still uses the base class's own 4-byte command width.
        /// </summary>
        private const int Command_ByteLength = 2;
        /// <summary>
        /// 12 = 10 header bytes + 2-byte command number.
        /// </summary>
        private const int SendCommandHeader_ByteLength = 12;

        /// <summary>
        /// An empty command gives Length 0 here, whereas GetMessageBytes always recomputes 12 +
        /// command length, e.g. 12 for an empty command or 15 for 3 bytes.
        /// </summary>
        public SendCommandSend(int clientId, int commandNr, byte[] clientCommand) : base((clientCommand.Length == 0) ? 0 : SendCommandHeader_ByteLength + clientCommand.Length, clientId, Rp1210StreamCommand.SendCommand)
        {
            CommandNumber = commandNr;
            ClientCommand = clientCommand;
        }

        /// <summary>
        /// Assumes the frame begins at data[0]: the command number is read at offset 10 and the
        /// client command runs from offset 12 to the end of data.
        /// </summary>
        public SendCommandSend(int length, int clientId, Rp1210StreamCommand cmd, byte[] data) : base(length, clientId, cmd)
        {
            CommandNumber = (int)BitConverterEx.ToUInt64BigEndian(data, Rp1210SerializedHeader, Command_ByteLength);
            ClientCommand = new byte[data.Length - SendCommandHeader_ByteLength];
            Array.Copy(data, SendCommandHeader_ByteLength, ClientCommand, 0, data.Length - SendCommandHeader_ByteLength);
        }

        public int CommandNumber { get; private set; }
        public byte[] ClientCommand { get; private set; }

        public override byte[] GetMessageBytes()
        {
            Length = SendCommandHeader_ByteLength + ClientCommand.Length;
            List<byte> bytes = new List<byte>();

            AddBaseBytes(bytes);
            BitConverterEx.AddBytesToListBigEndian(bytes, (ulong)CommandNumber, Command_ByteLength);
            bytes.AddRange(ClientCommand);
            if (Length != bytes.Count)
            {
                throw new InvalidLengthException("Mismatch in Length! Why???");
            }
            return bytes.ToArray();
        }

        public override string ToString()
        {
            return $"Send: {base.ToString()}, CommandNumber={CommandNumber}, ClientCommand={new FormattedArray<byte>("{0:X2}", ClientCommand)}";
        }
    }

    public class SendCommandReturn : Rp1210Message
    {
        private const int ReturnValue_ByteLength = 4;
        /// <summary>
        /// 14 = 10 header bytes + 4-byte return value; the client command bytes follow.
        /// </summary>
        private const int SendCommandReturnHeader_ByteLength = Rp1210SerializedHeader + ReturnValue_ByteLength;

        public SendCommandReturn(int clientId, int returnValue, byte[] clientCommand) : base(SendCommandReturnHeader_ByteLength + clientCommand.Length, clientId, Rp1210StreamCommand.SendCommand)
        {
            ReturnValue = returnValue;
            ClientCommand = clientCommand;
        }

        /// <summary>
        /// Example: length 20 gives a 6-byte ClientCommand copied from startIndex + 14.
        /// </summary>
        public SendCommandReturn(int length, int clientId, Rp1210StreamCommand command, byte[] data, int startIndex = 0) : base(length, clientId, command)
        {
            ReturnValue = (int)BitConverterEx.ToUInt64BigEndian(data, Rp1210SerializedHeader + startIndex, ReturnValue_ByteLength);
            ClientCommand = new byte[length - SendCommandReturnHeader_ByteLength];
            Array.Copy(data, SendCommandReturnHeader_ByteLength + startIndex, ClientCommand, 0, length - SendCommandReturnHeader_ByteLength);
        }

        public int ReturnValue { get; private set; }
        public byte[] ClientCommand { get; private set; }

        public override byte[] GetMessageBytes()
        {
            Length = SendCommandReturnHeader_ByteLength + ClientCommand.Length;
            List<byte> bytes = new List<byte>();

            AddBaseBytes(bytes);
            BitConverterEx.AddBytesToListBigEndian(bytes, (ulong)ReturnValue, ReturnValue_ByteLength);
            bytes.AddRange(ClientCommand);
            if (Length != bytes.Count)
            {
                throw new InvalidLengthException("Mismatch in Length! Why???");
            }
            return bytes.ToArray();
        }

        public override string ToString()
        {
            return $"Receive:{base.ToString()}, {nameof(ReturnValue)}={ReturnValue}, {nameof(ClientCommand)}={new FormattedArray<byte>("{0:X2}", ClientCommand)}";
        }
    }

    public class GetHardwareStatusSend : Rp1210Message
    {
        /// <summary>
        /// A hardware status request is header only, 10 bytes.
        /// </summary>
        public GetHardwareStatusSend(int clientId) : base(Rp1210SerializedHeader, clientId, Rp1210StreamCommand.GetHardwareStatus)
        { }

        public GetHardwareStatusSend(int length, int clientId, Rp1210StreamCommand cmd, byte[] data) : base(length, clientId, cmd)
        { }

        /// <summary>
        /// Length is not recomputed, so this throws unless it is still 10.
        /// </summary>
        public override byte[] GetMessageBytes()
        {
            List<byte> bytes = new List<byte>();

            AddBaseBytes(bytes);
            if (Length != bytes.Count)
            {
                throw new InvalidLengthException("Mismatch in Length! Why???");
            }
            return bytes.ToArray();
        }

        public override string ToString()
        {
            return $"Send: {base.ToString()}";
        }
    }

    public class GetHardwareStatusReturn : Rp1210Message
    {
        public GetHardwareStatusReturn(int clientId, byte[] clientInfo) : base(Rp1210SerializedHeader + clientInfo.Length, clientId, Rp1210StreamCommand.GetHardwareStatus)
        {
            ClientInfo = clientInfo;
        }

        /// <summary>
        /// Everything after the header, length - 10 bytes starting at startIndex + 10, is kept raw
        /// as ClientInfo.
        /// </summary>
        public GetHardwareStatusReturn(int length, int clientId, Rp1210StreamCommand cmd, byte[] data, int startIndex = 0) : base(length, clientId, cmd)
        {
            ClientInfo = new byte[length - Rp1210SerializedHeader];
            Array.Copy(data, Rp1210SerializedHeader + startIndex, ClientInfo, 0, length - Rp1210SerializedHeader);
        }

        public byte[] ClientInfo { get; set; }

        public override byte[] GetMessageBytes()
        {
            Length = Rp1210SerializedHeader + ClientInfo.Length;
            List<byte> bytes = new List<byte>();

            AddBaseBytes(bytes);
            bytes.AddRange(ClientInfo);
            if (Length != bytes.Count)
            {
                throw new InvalidLengthException("Mismatch in Length! Why???");
            }
            return bytes.ToArray();
        }

        public override string ToString()
        {
            return $"Receive:{base.ToString()}, {nameof(ClientInfo)}={new FormattedArray<byte>("{0:X2}", ClientInfo)}";
        }
    }

    public class IoctlSend : Rp1210Message
    {
        private const int Ioctl_ByteLength = 4;
        /// <summary>
        /// 14 = 10 header bytes + 4-byte ioctl number; the input bytes follow.
        /// </summary>
        private const int IoctlSendHeader_ByteLength = Rp1210SerializedHeader + Ioctl_ByteLength;

        /// <summary>
        /// Example: a 2-byte input gives Length 16.
        /// </summary>
        public IoctlSend(int clientId, uint ioctlNumber, byte[] input) : base(IoctlSendHeader_ByteLength + input.Length, clientId, Rp1210StreamCommand.Ioctl)
        {
            IoctlNumber = ioctlNumber;
            InputData = input;
        }

        /// <summary>
        /// Assumes data starts at the frame's first byte; the ioctl number is read at offset 10 and
        /// the input from offset 14 to the end of data.
        /// </summary>
        public IoctlSend(int length, int clientId, Rp1210StreamCommand cmd, byte[] data) : base(length, clientId, cmd)
        {
            IoctlNumber = (uint)BitConverterEx.ToUInt64BigEndian(data, Rp1210SerializedHeader, Ioctl_ByteLength);
            InputData = new byte[data.Length - IoctlSendHeader_ByteLength];
            Array.Copy(data, IoctlSendHeader_ByteLength, InputData, 0, data.Length - IoctlSendHeader_ByteLength);
        }

        public uint IoctlNumber { get; private set; }
        public byte[] InputData { get; private set; }

        public override byte[] GetMessageBytes()
        {
            Length = IoctlSendHeader_ByteLength + InputData.Length;
            List<byte> bytes = new List<byte>();

            AddBaseBytes(bytes);
            BitConverterEx.AddBytesToListBigEndian(bytes, IoctlNumber, Ioctl_ByteLength);
            bytes.AddRange(InputData);
            if (Length != bytes.Count)
            {
                throw new InvalidLengthException("Mismatch in Length! Why???");
            }
            return bytes.ToArray();
        }

        public override string ToString()
        {
            return $"Send:{base.ToString()}, {nameof(IoctlNumber)}={IoctlNumber}, {nameof(InputData)}={new FormattedArray<byte>("{0:X2}", InputData)}";
        }
    }

    public class IoctlReturn : Rp1210Message
    {
        private const int Ioctl_ByteLength = 4;
        /// <summary>
        /// Same layout as IoctlSend: header, 4-byte ioctl number, then output bytes.
        /// </summary>
        private const int IoctlReturnHeader_ByteLength = Rp1210SerializedHeader + Ioctl_ByteLength;

        public IoctlReturn(int clientId, uint ioctlNumber, byte[] output) : base(IoctlReturnHeader_ByteLength + output.Length, clientId, Rp1210StreamCommand.Ioctl)
        {
            IoctlNumber = ioctlNumber;
            OutputData = output;
        }

        /// <summary>
        /// Reads the ioctl number at startIndex + 10 and copies length - 14 output bytes from
        /// startIndex + 14; for example length 20 yields 6 output bytes.
        /// </summary>
        public IoctlReturn(int length, int clientId, Rp1210StreamCommand cmd, byte[] data, int startIndex = 0) : base(length, clientId, cmd)
        {
            IoctlNumber = (uint)BitConverterEx.ToUInt64BigEndian(data, Rp1210SerializedHeader + startIndex, Ioctl_ByteLength);
            OutputData = new byte[length - IoctlReturnHeader_ByteLength];
            Array.Copy(data, IoctlReturnHeader_ByteLength + startIndex, OutputData, 0, length - IoctlReturnHeader_ByteLength);
        }

        public uint IoctlNumber { get; private set; }
        public byte[] OutputData { get; private set; }

        public override byte[] GetMessageBytes()
        {
            Length = IoctlReturnHeader_ByteLength + OutputData.Length;
            List<byte> bytes = new List<byte>();

            AddBaseBytes(bytes);
            BitConverterEx.AddBytesToListBigEndian(bytes, IoctlNumber, Ioctl_ByteLength);
            bytes.AddRange(OutputData);
            if (Length != bytes.Count)
            {
                throw new InvalidLengthException("Mismatch in Length! Why???");
            }
            return bytes.ToArray();
        }

        public override string ToString()
        {
            return $"Receive:{base.ToString()} {nameof(IoctlNumber)}={IoctlNumber}, {nameof(OutputData)}={new FormattedArray<byte>("{0:X2}", OutputData)}]";
        }
    }

}
