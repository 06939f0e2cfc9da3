using System;
using System.Linq;
using Torronix.ApciPlus.ApciPorted.Communication;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using Torronix.ApciPlus.Communication.J1587;
using Torronix.ApciPlus.Communication.J1587.Common;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.ApciPorted.ApciPortedHandlers;

/// <summary>
/// Class for GetFingerprintDateAndBlockingtime call
/// </summary>
internal static class FingerPrintHandler
{
    // Adding PrivateLog to all ApciPorted events and errors
    private static readonly PrivateLog log = new PrivateLog(typeof(FingerPrintHandler));
    /// <summary>
    /// Response code handed back whenever no reply has been decoded.
    /// </summary>
    private const byte DefaultResponseCode = 0xff;

    /// <summary>
    /// Retrieves fingerprint date and blocking time from the specified communication port.
    /// </summary>
    /// <param name="mid">The message identifier to use for communication.</param>
    /// <param name="uchType">The unique identifier type.</param>
    /// <param name="uchId">The unique identifier value for the request.</param>
    /// <param name="pComStruct">Communication properties structure for the request.</param>
    /// <param name="pFingerPrintStruct">Output parameter that will receive the fingerprint data structure.</param>
    /// <param name="puchBlockingTime">Output parameter that will receive the blocking time.</param>
    /// <param name="puchResponseCode">Output parameter that will receive the response code.</param>
    /// <param name="MyPort">The communication port to use for sending and receiving messages.</param>
    /// <returns>A <see cref="Torronix.ApciPlus.ApciWrapper.Apci.ReturnCode"/> indicating success or an error code describing the failure.</returns>
    internal static ReturnCode APCIGetFingerprintDateAndBlockingtime(byte mid, byte uchType, byte uchId, ref ComProps pComStruct,
        out Fingerprint pFingerPrintStruct, out byte puchBlockingTime, out byte puchResponseCode, Port MyPort)
    {
        // Initialize output parameters
        pFingerPrintStruct = null;
        puchBlockingTime = 0;
        puchResponseCode = 0;

        // Validate configuration
        if (MyPort == null)
        {
            // A missing port is reported with this code, and all out values stay at their initial
            // empty state.
            return ReturnCode.PreConDBDCouldNotBeLoaded;
        }

        // The call is refused before anything is sent when this feature switch is off.
        if (!Authorization.ENABLE_GET_FINGERPRINT_DATE_AND_BLOCKINGTIME)
        {
            return ReturnCode.NotAvailableForThisVIN;
        }

        // The caller's ComProps stays unchanged; only this local copy gets the extra attempt.
        ComProps localComStruct = pComStruct;
        localComStruct = PrepareComStruct(localComStruct);

        // Only replies of the two kinds handled below are taken from the bus; both filters share
        // the same identifiers and differ only in the fourth value.
        var filterStructs = new MailboxFilter[]
        {
            new(mid, Defines.BID_ACTECU, Defines.PCMD_TESTER, 0xed, 9999),
            new(mid, Defines.BID_ACTECU, Defines.PCMD_TESTER, 0xe2, 9999)
        };

        // Request frame with the type and id at the end; the decoder later checks that the reply
        // echoes these two bytes.
        var sendMessage = new J1587SendMessage(new byte[] { Defines.PCMD_TESTER, Defines.BID_ACTECU, mid, 0x03, 0x29, uchType, uchId }, 1);

        var retVal = ReturnCode.NoVehicleResponse;
        var retries = localComStruct.numberOfRetries;
        J1587ReceiveMessage mailboxMessage = null;

        // Sends the request and retries while the reply is NoVehicleResponse or Busy and attempts
        // remain; any other result ends the loop at once.
        retVal = SendReceiveWithRetries(MyPort, sendMessage, localComStruct, filterStructs.Select(f => f.filter).ToArray(), ref retries, out mailboxMessage);

        // The caller gets an empty Fingerprint and response code 0xff on every path past this
        // point, including transport errors and rejected replies.
        pFingerPrintStruct = new Fingerprint();
        puchResponseCode = DefaultResponseCode;

        // Only parse the response if the transport returned successfully.
        if (retVal != ReturnCode.NoError)
        {
            return retVal;
        }

        // At least five bytes are needed because the decoder reads index 4 first; shorter or
        // missing replies are logged with 0 as the value.
        if (mailboxMessage?.Message == null || mailboxMessage.Message.Length <= 4)
        {
            log?.Error("M2036 C0001:{0}", 0);
            return ReturnCode.UnknownError;
        }

        return HandleMailboxMessage(mailboxMessage.Message, uchType, uchId, pFingerPrintStruct, out puchBlockingTime, out puchResponseCode);
    }

    /// <summary>
    /// Prepares communication properties for sending the message.
    /// </summary>
    /// <param name="localComStruct">The communication properties to prepare.</param>
    /// <returns>The prepared communication properties.</returns>
    private static ComProps PrepareComStruct(ComProps localComStruct)
    {
        // One extra attempt is added to the configured retry count, capped at 255 so the byte does
        // not wrap to zero and suppress every attempt.
        if (localComStruct.numberOfRetries != Byte.MaxValue)
        {
            localComStruct.numberOfRetries++;
        }
        return localComStruct;
    }

    /// <summary>
    /// Sends a message and receives a response with retry logic.
    /// </summary>
    /// <param name="myPort">The communication port to use.</param>
    /// <param name="sendMessage">The message to send.</param>
    /// <param name="localComStruct">The communication properties for the request.</param>
    /// <param name="filterStructs">The filter structures to apply for receiving.</param>
    /// <param name="retries">The number of retries to attempt.</param>
    /// <param name="mailboxMessage">Output parameter for the received message.</param>
    /// <returns>The result code from the communication.</returns>
    private static ReturnCode SendReceiveWithRetries(Port myPort, J1587SendMessage sendMessage, ComProps localComStruct,
        MailboxFilter.Filter[] filterStructs, ref byte retries, out J1587ReceiveMessage mailboxMessage)
    {
        ReturnCode retVal = ReturnCode.NoVehicleResponse;
        mailboxMessage = null;

        // A retry count of zero sends nothing and leaves NoVehicleResponse as the result.
        while ((retVal == ReturnCode.NoVehicleResponse || retVal == ReturnCode.Busy) && (retries > 0))
        {
            retVal = myPort.SendReceive(sendMessage, localComStruct.sendTimeout, filterStructs, (byte)filterStructs.Length,
                                       localComStruct.receiveTimeout, out mailboxMessage);
            retries--;
        }

        return retVal;
    }

    /// <summary>
    /// Processes a mailbox message and extracts fingerprint data.
    /// </summary>
    /// <param name="message">The received message.</param>
    /// <param name="uchType">The expected type.</param>
    /// <param name="uchId">The expected ID.</param>
    /// <param name="fingerPrint">Output parameter for the fingerprint data.</param>
    /// <param name="blockingTime">Output parameter for the blocking time.</param>
    /// <param name="responseCode">Output parameter for the response code.</param>
    /// <returns>The result code indicating success or the type of error.</returns>
    private static ReturnCode HandleMailboxMessage(byte[] message, byte uchType, byte uchId, Fingerprint fingerPrint,
        out byte blockingTime, out byte responseCode)
    {
        blockingTime = 0;
        responseCode = DefaultResponseCode;

        // The byte at index 4 is matched against the two values the mailbox filters let through,
        // so only these two cases are expected here.
        switch (message[4])
        {
            case 0xe2:
                return ReturnCode.ObdCannotSpeak;

            case 0xed:
                return HandleFingerprintAndBlockingtimeResponse(message, uchType, uchId, fingerPrint, out blockingTime, out responseCode);

            default:
                log?.Error("M2036 C0001:{0}", message[4]);
                return ReturnCode.UnknownError;
        }
    }

    /// <summary>
    /// Processes a fingerprint and blocking time response.
    /// </summary>
    /// <param name="message">The response message.</param>
    /// <param name="uchType">The expected type.</param>
    /// <param name="uchId">The expected ID.</param>
    /// <param name="fingerPrint">Output parameter for the fingerprint data.</param>
    /// <param name="blockingTime">Output parameter for the blocking time.</param>
    /// <param name="responseCode">Output parameter for the response code.</param>
    /// <returns>The result code indicating success or the type of error.</returns>
    private static ReturnCode HandleFingerprintAndBlockingtimeResponse(byte[] message, byte uchType, byte uchId,
        Fingerprint fingerPrint, out byte blockingTime, out byte responseCode)
    {
        blockingTime = 0;
        responseCode = DefaultResponseCode;

        // The reply must echo the type and id that were asked for at indexes 5 and 6; a reply for
        // another request is rejected before anything is decoded.
        if (message[5] != uchType || message[6] != uchId)
        {
            return ReturnCode.GenerallyBadParameter;
        }

        return HandleResponseLength(message, uchType, fingerPrint, out blockingTime, out responseCode);
    }

    /// <summary>
    /// Processes the response based on its length.
    /// </summary>
    /// <param name="message">The response message.</param>
    /// <param name="uchType">The type value.</param>
    /// <param name="fingerPrint">Output parameter for the fingerprint data.</param>
    /// <param name="blockingTime">Output parameter for the blocking time.</param>
    /// <param name="responseCode">Output parameter for the response code.</param>
    /// <returns>The result code indicating success or the type of error.</returns>
    private static ReturnCode HandleResponseLength(byte[] message, byte uchType, Fingerprint fingerPrint,
        out byte blockingTime, out byte responseCode)
    {
        blockingTime = 0;
        responseCode = DefaultResponseCode;

        // The byte at index 3 tells the reply kind and so how many of the following bytes carry
        // data; any other value is reported as InvalidLength.
        switch (message[3])
        {
            case 0x03: // -> Valid dateretrieval without fingerprint is available
                responseCode = 0;
                return ReturnCode.NoError;

            case 0x04: // -> Invalid dateretrieval due to blockingtimer is active
                responseCode = 1;
                // With an active blocking timer only the remaining blocking time is sent, at index
                // 7, and no fingerprint or date.
                blockingTime = message[7];
                return ReturnCode.NoError;

            case 0x0e: // -> Valid dateretrieval with fingerprint
                responseCode = 2;
                // A fingerprint reply carries seven text bytes at 7..13, day, month and year at
                // 14..16, and the blocking time at 17, so the message must reach index 17.
                PopulateFingerprint(message, uchType, fingerPrint, out blockingTime);
                return ReturnCode.NoError;

            default:
                return ReturnCode.InvalidLength;
        }
    }

    /// <summary>
    /// Populates the fingerprint data from the message.
    /// </summary>
    /// <param name="message">The message to extract data from.</param>
    /// <param name="uchType">The type value.</param>
    /// <param name="fingerPrint">The fingerprint structure to populate.</param>
    /// <param name="blockingTime">Output parameter for the blocking time.</param>
    private static void PopulateFingerprint(byte[] message, byte uchType, Fingerprint fingerPrint, out byte blockingTime)
    {
        var tempValue = new byte[7];
        // The fingerprint text is the seven bytes starting at index 7, read as ASCII.
        Array.Copy(message, 7, tempValue, 0, 7);
        fingerPrint.Value = System.Text.Encoding.ASCII.GetString(tempValue);

        if (uchType == 0)
        {
            // For type 0 the day byte is scaled by four, e.g. a byte of 5 gives day 20; the cast
            // to byte wraps any product above 255.
            fingerPrint.Day = (byte)(message[14] * 4);
            fingerPrint.Month = message[15];
            // For type 0 the year byte is shifted by 15 and wrapped to two digits, e.g. a byte of
            // 9 gives 24 and a byte of 90 gives 5.
            fingerPrint.Year = (byte)((message[16] + 15) % 100);
        }
        else
        {
            fingerPrint.Day = message[14];
            fingerPrint.Month = message[15];
            fingerPrint.Year = message[16];
        }

        blockingTime = message[17];
    }
}
