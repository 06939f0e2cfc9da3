/*
 * Builds the traffic-log text for an outgoing DoIP frame. ToString first checks for the 0x02 0xFD
 * header and a payload length field that matches the array. A diagnostic message is then shown as
 * its source, FUNC or PHYS, its target and its user data. A routing activation request is shown as
 * its source, the type name and the bytes after the source. Anything else is logged as raw bytes.
 * The copying constructor can shorten a TransferData (0x36) diagnostic message to its first 14
 * bytes before it is logged.
 */
using System.Linq;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.DoIP.Iso13400;

class DoipSendMessage : ILogTraffic
{
    private readonly bool truncate;
    private const int DoipHeaderLength = 8;
    private const int DiagnosticMessageHeaderLength = DoipHeaderLength + 4;
    private byte[]? data;
    private readonly bool isTruncated;

    public DoipSendMessage(byte[] data)
    {
        this.data = data;
    }
    /// <summary>
    /// Copies the other message's bytes instead of sharing its array; when truncate is false the
    /// copy is complete and isTruncated stays false.
    /// </summary>
    internal DoipSendMessage(DoipSendMessage message, bool truncate)
    {
        this.truncate = truncate;
        this.isTruncated = TruncateAndSetData(message.data);
    }

    /// <summary>
    /// Only diagnostic messages whose first user byte is 0x36 are shortened; 14 bytes keep the
    /// 12-byte header plus the 0x36 and the byte after it.
    /// </summary>
    private bool TruncateAndSetData(byte[] data)
    {
        if (truncate && IsOkTransferData(data))
        {
            this.data = data.Take(14).ToArray();
            return true;
        }
        this.data = data.ToArray();
        return false;
    }

    /// <summary>
    /// An invalid or unrecognised frame falls through to the raw dump, so a short or inconsistent
    /// array still yields a log line.
    /// </summary>
    public override string ToString()
    {
        if (IsOkDoipMessage())
        {
            if (IsDiagnosticMessage(data!))
            {
                return FormatDiagnosticMessage();
            }

            if (IsRoutingActivationRequest())
            {
                return FormatRoutingActivationRequest();
            }
        }

        return "SND " + LogFilter.Filter(truncate, data!, true, true);
    }

    private string FormatRoutingActivationRequest()
    {
        // Bytes 8-9 hold the source address, and the logged user data starts two bytes later at
        // offset 10.
        var sourceAddressBytes = (ushort)BitConverterEx.ToUInt64BigEndian(data!, 8, 2);
        var message = "";
        message += "SND ";

        var sAddress = $"{sourceAddressBytes:x4} ";
        
        message += sAddress;

        var funcPhys = $"{PayloadType.RoutingActivationRequest.ToString()} ";
        message += funcPhys;

        var userDataBytes = data!.Skip(DoipHeaderLength + 2).ToArray();
        message += LogFilter.Filter(truncate, userDataBytes, true, false);
        return message;
    }

    private string FormatDiagnosticMessage()
    {
        var sourceAddressBytes = (ushort)BitConverterEx.ToUInt64BigEndian(data!, 8, 2);
        var targetAddressBytes = (ushort)BitConverterEx.ToUInt64BigEndian(data!, 10, 2);
        var message = "SND ";
        var sAddress = $"{sourceAddressBytes:x4} ";
        message += sAddress;

        // Only exactly 0xEFFF prints FUNC; every other target, for example 0xE000, prints PHYS.
        if (targetAddressBytes == 0xEFFF)
        {
            message += "FUNC ";
        }
        else
        {
            message += "PHYS ";
        }

        var sTargetAddress = $"{targetAddressBytes:x4} ";
        message += sTargetAddress;
        var userDataBytes = data!.Skip(DiagnosticMessageHeaderLength).ToArray();
        message += LogFilter.Filter(truncate, userDataBytes, true, false);
        return message;
    }

    private static bool IsDoipMessage(byte[] data)
    {
        var length = data.Length;
        // Requiring more than 12 bytes guarantees that index 12 exists for IsTransferData and that
        // indices 8-11 exist for the address reads.
        return (length > DiagnosticMessageHeaderLength) && (data[0] == 0x02) && (data[1] == 0xFD);
    }

    private static bool IsDiagnosticMessage(byte[] data)
    {
        return data[2] == 0x80 && data[3] == 0x01;
    }

    private static bool IsTransferData(byte[] data)
    {
        return data[DiagnosticMessageHeaderLength] == 0x36;
    }

    private static bool IsOkTransferData(byte[] data)
    {
        return IsDoipMessage(data) && IsDiagnosticMessage(data) && IsTransferData(data);
    }

    private bool IsRoutingActivationRequest()
    {
        return data![2] == 0x00 && data[3] == 0x05;
    }

    private bool IsOkDoipMessage()
    {
        // A truncated copy is accepted without the length check, because its length field still
        // describes the full payload.
        if (isTruncated)
        {
            return true;
        }

        var okDoip = IsDoipMessage(data!);

        if (!okDoip)
        {
            return false;
        }

        // Bytes 4-7 hold the big-endian payload length; for example 0x00000010 matches only a
        // 24-byte array (8 header bytes plus 16).
        var messageLength = (int)BitConverterEx.ToUInt64BigEndian(data!, 4, 4);
        var messageData = data!.Skip(8).ToArray();
        var dataLength = messageData.Length;
        var payloadLengthIsOk = dataLength == messageLength;

        return payloadLengthIsOk;
    }
}
