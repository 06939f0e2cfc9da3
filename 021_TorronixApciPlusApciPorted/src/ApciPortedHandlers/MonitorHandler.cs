/*
 * Static handlers that gate every monitoring call on an open port and a licence flag, then either
 * hand the work to the port's Monitor object or build and send a J1587 request message. Each
 * method returns NotOpen for a null port before it checks Authorization.ENABLE_MONITORING, and
 * only then looks at its other arguments. The CheckMonitored methods come in pairs: numeric
 * overloads fill a double array, and string overloads fill a StringBuilder. Both wrap the PID or
 * PPID definition in a ConversionDefinition for Monitor.CheckPid. The two request senders resend
 * their message while the port reports CommunicationError.
 */
using System.Text;
using Torronix.ApciPlus.ApciPorted.Communication;
using Torronix.ApciPlus.ApciPorted.Monitoring;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using static Torronix.ApciPlus.ApciWrapper.ApciDb;
using Torronix.ApciPlus.Communication.J1587;

namespace Torronix.ApciPlus.ApciPorted.ApciPortedHandlers;

internal static class MonitorHandler
{
    /// <summary>
    /// Value left in p1Time by every CheckMonitored method that returns before Monitor.CheckPid is
    /// reached, so callers can tell that no time was produced.
    /// </summary>
    private const int UninitializedP1Time = -1;
    internal static ReturnCode StartMonitoringEx(Port? myPort, byte mid, List<short> pids, List<short> ppids)
    {
        if (myPort is null) return ReturnCode.NotOpen;
        if (!Authorization.ENABLE_MONITORING) return ReturnCode.ApciPlusNotLicenced;

        return myPort.Monitor.Start(mid, pids, ppids);
    }

    internal static ReturnCode StopMonitoring(Port? myPort, byte mid)
    {
        if (myPort is null) return ReturnCode.NotOpen;
        if (!Authorization.ENABLE_MONITORING) return ReturnCode.ApciPlusNotLicenced;

        return myPort.Monitor.Stop(mid);
    }

    internal static ReturnCode StartMonitoringMids(Port? myPort)
    {
        if (myPort is null) return ReturnCode.NotOpen;
        if (!Authorization.ENABLE_MONITORING) return ReturnCode.ApciPlusNotLicenced;

        return myPort.Monitor.StartMonitoringMids();
    }

    internal static ReturnCode StopMonitoringMids(Port? myPort)
    {
        if (myPort is null) return ReturnCode.NotOpen;
        if (!Authorization.ENABLE_MONITORING) return ReturnCode.ApciPlusNotLicenced;

        return myPort.Monitor.StopMonitoringMids();
    }

    internal static ReturnCode GetMonitoredMids(Port? myPort, out MidMonitorStruct? midMonitorStruct)
    {
        // Assigned before the guard clauses so the out parameter is set on the early NotOpen and
        // ApciPlusNotLicenced returns too.
        midMonitorStruct = null;

        if (myPort is null) return ReturnCode.NotOpen;
        if (!Authorization.ENABLE_MONITORING) return ReturnCode.ApciPlusNotLicenced;

        return myPort.Monitor.GetMonitoredMids(out midMonitorStruct);
    }

    /// <summary>
    /// Numeric overload: pdValue goes to CheckPid and pszValue is passed as null, so the monitor
    /// writes only into the array.
    /// </summary>
    internal static ReturnCode CheckMonitoredPid(Port? myPort, byte mid, PIDStruct? pidStruct, out int p1Time, double[] pdValue)
    {
        p1Time = UninitializedP1Time;

        if (myPort is null) return ReturnCode.NotOpen;
        if (!Authorization.ENABLE_MONITORING) return ReturnCode.ApciPlusNotLicenced;
        // Only format 0 or FormatOldAndSim gives a numeric value here; a null definition or any
        // other format, including FormatEnum, is reported as UnknownPidRequested.
        if (pidStruct is null || (pidStruct.bFormat != 0 && pidStruct.bFormat != (byte)Format.FormatOldAndSim)) return ReturnCode.UnknownPidRequested;

        ConversionDefinition conversion = new(pidStruct);

        return myPort.Monitor.CheckPid(mid, pidStruct.sPIDNumber, conversion, proprietary: false, out p1Time, pdValue, pszValue: null);
    }

    /// <summary>
    /// String overload for enumerated PIDs: a null pszValue is rejected as UnknownPidRequested, as
    /// are a null definition and any format other than FormatEnum.
    /// </summary>
    internal static ReturnCode CheckMonitoredPid(Port? myPort, byte mid, PIDStruct? pidStruct, out int p1Time, StringBuilder pszValue)
    {
        p1Time = UninitializedP1Time;

        if (myPort is null) return ReturnCode.NotOpen;
        if (!Authorization.ENABLE_MONITORING) return ReturnCode.ApciPlusNotLicenced;
        if (pszValue is null || pidStruct is null || pidStruct.bFormat != (byte)Format.FormatEnum) return ReturnCode.UnknownPidRequested;

        ConversionDefinition conversion = new(pidStruct);

        return myPort.Monitor.CheckPid(mid, pidStruct.sPIDNumber, conversion, proprietary: false, out p1Time, pdValue: null, pszValue);
    }

    /// <summary>
    /// Same checks as the PID version, but it passes SPPIDNumber with proprietary set to true so
    /// the monitor looks the number up among proprietary values.
    /// </summary>
    internal static ReturnCode CheckMonitoredPpid(Port? myPort, byte mid, PPIDStruct? ppidStruct, out int p1Time, double[] pdValue)
    {
        p1Time = UninitializedP1Time;

        if (myPort is null) return ReturnCode.NotOpen;
        if (!Authorization.ENABLE_MONITORING) return ReturnCode.ApciPlusNotLicenced;
        if (ppidStruct is null || (ppidStruct.BFormat != 0 && ppidStruct.BFormat != (byte)Format.FormatOldAndSim)) return ReturnCode.UnknownPidRequested;

        ConversionDefinition conversion = new(ppidStruct);

        return myPort.Monitor.CheckPid(mid, ppidStruct.SPPIDNumber, conversion, proprietary: true, out p1Time, pdValue, pszValue: null);
    }

    internal static ReturnCode CheckMonitoredPpid(Port? myPort, byte mid, PPIDStruct? ppidStruct, out int p1Time, StringBuilder pszValue)
    {
        p1Time = UninitializedP1Time;

        if (myPort is null) return ReturnCode.NotOpen;
        if (!Authorization.ENABLE_MONITORING) return ReturnCode.ApciPlusNotLicenced;
        if (pszValue is null || ppidStruct is null || ppidStruct.BFormat != (byte)Format.FormatEnum) return ReturnCode.UnknownPidRequested;

        ConversionDefinition conversion = new(ppidStruct);

        return myPort.Monitor.CheckPid(mid, ppidStruct.SPPIDNumber, conversion, proprietary: true, out p1Time, pdValue: null, pszValue);
    }

    /// <summary>
    /// Sends a request for one PID to the given mid; it only sends and does not wait for the reply
    /// (NumberOfWantedAnswers is 0).
    /// </summary>
    internal static ReturnCode ApciSendRequestForPid(Port? myPort, byte mid, short pid, ComProps pComStruct)
    {
        if (myPort is null) return ReturnCode.NotOpen;
        if (!Authorization.ENABLE_MONITORING) return ReturnCode.ApciPlusNotLicenced;

        // The high byte marks a two-byte PID. For pid 500, numberOfPidBytes is 1 and pidLowByte is
        // 244; pids of 512 or more give a high byte above 1 and are rejected below.
        byte numberOfPidBytes = (byte)(pid / 256);
        byte pidLowByte = (byte)(pid % 256);
        const byte decode_multi_controller_address = 0x80;

        const byte pGN = 172; // J1939-73 Request PGN

        if (numberOfPidBytes > 1) return ReturnCode.UnknownPidRequested;

        // Resulting layout is PGN, the optional 255, 0x80, low PID byte, then mid. For pid 500
        // sent to mid 128 that is 172, 255, 128, 244, 128.
        List<byte> messageBytes = [pGN];

        // Iff this is a two-byte PID, insert 255 = PID Supported for all CAN bus addresses
        if (numberOfPidBytes == 1) messageBytes.Add(255);

        messageBytes.Add(decode_multi_controller_address);
        messageBytes.Add(pidLowByte);
        messageBytes.Add(mid); // Destination address

        J1587SendMessage request = new(messageBytes.ToArray(), 1)
        {
            MailboxNumber = 0xFF,
            NumberOfWantedAnswers = 0
        };

        ReturnCode returnCode = ReturnCode.CommunicationError;
        int numRetries = pComStruct.numberOfRetries;

        // With numberOfRetries 2 the loop makes three attempts. A count already at byte.MaxValue
        // or above is not raised, so it gives exactly that many attempts.
        if (numRetries < byte.MaxValue) numRetries++; // First loop is not a retry, so we need to increment the counter by one.

        // Retries only on CommunicationError. Any other result, success or failure, ends the loop
        // at once and is returned. The timeout is set again before each attempt.
        while (returnCode == ReturnCode.CommunicationError && numRetries-- > 0)
        {
            myPort.SetSendTimeout(request, pComStruct.sendTimeout);
            returnCode = myPort.SendMessage(request);
        }

        return returnCode;
    }

    /// <summary>
    /// Sends a request for a proprietary PID. Its high byte (0 to 7) picks the PGN byte placed in
    /// the message, and larger values return UnknownPidRequested before anything is sent.
    /// </summary>
    internal static ReturnCode ApciSendRequestForPpid(Port? myPort, byte mid, short ppid, ComProps pComStruct)
    {
        if (myPort is null) return ReturnCode.NotOpen;
        if (!Authorization.ENABLE_MONITORING) return ReturnCode.ApciPlusNotLicenced;

        byte numberOfPidBytes = (byte)(ppid / 256);
        byte pidLowByte = (byte)(ppid % 256);
        byte pGN;

        // For ppid 0x0305 the high byte is 3, so pGN becomes 0xDE and pidLowByte is 0x05.
        switch (numberOfPidBytes)
        {
            case 0:
                pGN = 0xD4;
                break;
            case 1:
                pGN = 0xD3;
                break;
            case 2:
                pGN = 0xD2;
                break;
            case 3:
                pGN = 0xDE;
                break;
            case 4:
                pGN = 0xF5;
                break;
            case 5:
                pGN = 0xF6;
                break;
            case 6:
                pGN = 0xF7;
                break;
            case 7:
                pGN = 0xF8;
                break;
            default:
                return ReturnCode.UnknownPidRequested;
        }

        // The mid appears twice, once in the fixed header and again as the destination. The chosen
        // pGN and low PID byte sit in the fifth and seventh positions.
        J1587SendMessage request = new([
                        0xAC,          /* J1939 - 73 Request */
                            0xFE,
                            mid,
                            0x04,
                            pGN,
                            0x80,
                            pidLowByte, /*  The J1587 PID */
                            mid, /* Destination Address */
                            ], 1)
        {
            MailboxNumber = 0xFF,
            NumberOfWantedAnswers = 0
        };

        ReturnCode returnCode = ReturnCode.CommunicationError;
        int numRetries = pComStruct.numberOfRetries;

        // Same attempt count as the PID sender: configured retries plus the first send, unless the
        // count is already at byte.MaxValue or above.
        if (numRetries < byte.MaxValue) numRetries++; // First loop is not a retry, so we need to increment the counter by one.

        while (returnCode == ReturnCode.CommunicationError && numRetries-- > 0)
        {
            myPort.SetSendTimeout(request, pComStruct.sendTimeout);
            returnCode = myPort.SendMessage(request);
        }

        return returnCode;
    }
}
