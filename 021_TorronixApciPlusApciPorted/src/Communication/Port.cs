/*
 * Abstract base for an adapter port on a J1708/J1587 bus. It keeps up to 100 mailbox slots, which
 * PutMessageToMailboxes fills with each message handed to it. It keeps per-ID bus load counters,
 * which UpdateBusLoad accumulates and GetBusStat turns into percentages. It also holds static
 * logging callbacks and runs a baud rate change request built on the abstract SendReceive. The
 * slot array is guarded by csMailbox, the counters by csBusLoad and the callbacks by the static
 * csLog. The constructor hands the port to the DSRHandler singleton and Close hands it null again,
 * while derived classes supply the transport itself.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using Torronix.ApciPlus.ApciPorted.Swdl;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.J1587;
using Torronix.ApciPlus.Communication.J1587.Common;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.ApciPorted.Monitoring;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.ApciPorted.Communication;

internal abstract class Port
{
    /// <summary>
    /// Numeric result codes; methods return them cast to ReturnCode, alongside ReturnCode members
    /// used directly by name.
    /// </summary>
    protected const int ERR_SUCCESS = 0;
    protected const int ERR_DLL_NOT_INITIALIZED = 128;
    public const int ERR_INVALID_CLIENT_ID = 129;
    protected const int ERR_CLIENT_ALREADY_CONNECTED = 130;
    protected const int ERR_CLIENT_AREA_FULL = 131;
    protected const int ERR_FREE_MEMORY = 132;
    protected const int ERR_NOT_ENOUGH_MEMORY = 133;
    protected const int ERR_INVALID_DEVICE = 134;
    protected const int ERR_DEVICE_IN_USE = 135;
    protected const int ERR_INVALID_PROTOCOL = 136;
    protected const int ERR_TX_QUEUE_FULL = 137;
    protected const int ERR_TX_QUEUE_CORRUPT = 138;
    protected const int ERR_RX_QUEUE_FULL = 139;
    protected const int ERR_RX_QUEUE_CORRUPT = 140;
    protected const int ERR_MESSAGE_TOO_LONG = 141;
    protected const int ERR_HARDWARE_NOT_RESPONDING = 142;
    protected const int ERR_COMMAND_NOT_SUPPORTED = 143;
    protected const int ERR_INVALID_COMMAND = 144;
    protected const int ERR_TXMESSAGE_STATUS = 145;
    protected const int ERR_ADDRESS_CLAIM_FAILED = 146;
    protected const int ERR_CANNOT_SET_PRIORITY = 147;
    protected const int ERR_CLIENT_DISCONNECTED = 148;
    protected const int ERR_CONNECT_NOT_ALLOWED = 149;
    protected const int ERR_CHANGE_MODE_FAILED = 150;
    protected const int ERR_BUS_OFF = 151;
    protected const int ERR_COULD_NOT_TX_ADDRESS_CLAIMED = 152;
    protected const int ERR_ADDRESS_LOST = 153;
    protected const int ERR_CODE_NOT_FOUND = 154;
    protected const int ERR_BLOCK_NOT_ALLOWED = 155;
    protected const int ERR_MULTIPLE_CLIENTS_CONNECTED = 156;
    protected const int ERR_ADDRESS_NEVER_CLAIMED = 157;
    protected const int ERR_WINDOW_HANDLE_REQUIRED = 158;
    protected const int ERR_MESSAGE_NOT_SENT = 159;
    protected const int ERR_MAX_NOTIFY_EXCEEDED = 160;
    protected const int ERR_MAX_FILTERS_EXCEEDED = 161;
    protected const int ERR_HARDWARE_STATUS_CHANGE = 162;
    protected const int NO_ERRORS = 0;
    protected const int ERR_INI_FILE_NOT_IN_WIN_DIR = 202;
    protected const int ERR_INI_SECTION_NOT_FOUND = 204;
    protected const int ERR_INI_KEY_NOT_FOUND = 205;
    protected const int ERR_INVALID_KEY_STRING = 206;
    protected const int ERR_DEVICE_NOT_SUPPORTED = 207;
    protected const int ERR_INVALID_PORT_PARAM = 208;
    protected const int ERR_OS_NOT_SUPPORTED = 220;
    protected const int ERR_COMMAND_QUEUE_IS_FULL = 222;
    protected const int ERR_CANNOT_SET_CAN_BAUDRATE = 224;
    protected const int ERR_CANNOT_CLAIM_BROADCAST_ADDRESS = 225;
    protected const int ERR_OUT_OF_ADDRESS_RESOURCES = 226;
    protected const int ERR_ADDRESS_RELEASE_FAILED = 227;
    protected const int ERR_COMM_DEVICE_IN_USE = 230;
    protected const int ERR_DATA_LINK_CONFLICT = 441;
    protected const int ERR_ADAPTER_NOT_RESPONDING = 453;
    protected const int ERR_CAN_BAUD_SET_NONSTANDARD = 454;
    protected const int ERR_MULTIPLE_CONNECTIONS_NOT_ALLOWED_NOW = 455;
    protected const int ERR_J1708_BAUD_SET_NONSTANDARD = 456;
    protected const int ERR_J1939_BAUD_SET_NONSTANDARD = 457;
    protected const int ERR_COMMAND_TIMED_OUT = 213;
    protected const int ERR_ISO15765_BAUD_SET_NONSTANDARD = 458;
    protected const int ERR_INVALID_IOCTL_ID = 600;
    protected const int ERR_NULL_PARAMETER = 601;
    protected const int ERR_HARDWARE_NOT_SUPPORTED = 602;
    protected const int ERR_WRONG_KEY = 194;
    protected const int ERR_NEWER_FIRMWARE_EXIST = 195;
    protected const int ERR_INCOMPATIBLE_FIRMWARE = 196;
    protected const int ERR_ISO9141_WRONG_KEYWORD = 197;
    protected const int ERR_LOST_COMMUNICATION_WITH_ECU = 198;
    protected const int ERR_WZC = 199;
    protected const int ERR_WLAN = 200;
    protected const int ERR_TCPIP = 201;
    protected const int ERR_KEY_OFF = 209;
    protected const int ERR_TCP_TIMEOUT = 210;
    protected const int ERR_TCP_SETUP = 211;
    protected const int ERR_TRANSMISSION_ABORTED = 493;
    protected const int ERR_NOT_SUPPORTED_YET = 494;
    protected const int ERR_FAILURE = 495;
    protected const int ERR_INVALID_PARAMETERS = 496;
    protected const int ERR_CONNECTION_BUSY = 497;
    protected const int ERR_COM_PORT_UNAVAILABLE = 499;
    protected const int ERR_MODULE_INITIALIZATION_ERROR = 500;
    protected const int ERR_INCOMPATIBLE_WLAN_DRIVER = 501;
    protected const int ERR_ADAPTER_BUSY = 502;
    protected const int ERR_CHECKSUM_ERROR = 503;
    protected const int ERR_NEEDS_VEHIC_POWER = 504;
    protected const int ERR_COMMAND_ABORTED = 505;
    protected const int ERR_COMMAND_DELAYED_REPLY = 506;
    protected const int ERR_PIN_SELECTION_ERROR = 507;
    protected const int ERR_PIN_SELECTION_IN_USE_ERROR = 508;
    protected const int ERR_PIN_SELECTION_FORMAT_ERROR = 509;
    protected const int ERR_CANNOT_DETERMINE_BAUD_RATE = 603;
    protected const int DSR_HANDLING_CHECK_DSR = 0;
    protected const int DSR_HANDLING_IGNORE_DSR = 1;
    protected const int DSR_HANDLING_TREAT_VEHICLEPOWER_AS_DSR = 2;
    protected const int APCI_COM_PROVIDER_88890020 = 88890020;
    protected const int APCI_COM_PROVIDER_VocomII = 88894000;
    protected const int MAX_PATH = 260;
    public const int APCI_NODSRREASON_KEY_OFF = 0;
    public const int APCI_NODSRREASON_AXCI_NOT_OPEN = 1;
    public const int APCI_NODSRREASON_HW_NOT_RESPONDING = 2;
    public const int APCI_NODSRREASON_NO_VEHICLE_POWER = 3;
    /// <summary>
    /// Size of MyMailbox; mailbox handles are slot indexes 0..99, so they fit in a byte.
    /// </summary>
    private const int MAX_NUMBER_OF_MAILBOXES = 100;

    /// <summary>
    /// Adapter frame of one J1708 message: the priority byte and up to 255 message bytes, the
    /// most a J1587SendMessage holds.
    /// </summary>
    protected static class Length
    {
        public const int MaxLengthJ1708Message = 256;
    }

    protected readonly PrivateLog log = new(typeof(Port));

    /// <summary>
    /// One past the highest occupied slot, so PutMessageToMailboxes scans only below it; with slots
    /// 0 and 3 in use it is 4.
    /// </summary>
    protected byte uchHigestMailboxNumber;
    /// <summary>
    /// A null entry marks a free handle; MailboxCreate takes the lowest free one.
    /// </summary>
    protected IMailbox[] MyMailbox = new Mailbox[MAX_NUMBER_OF_MAILBOXES];
    protected System.Threading.Lock csMailbox { get; } = new System.Threading.Lock();
    /// <summary>
    /// Incremented by UpdateBusLoad whenever it is called with wId 0x100; reset only by
    /// ClearChecksumErrors.
    /// </summary>
    protected uint ulChecksumErrors;
    /// <summary>
    /// 258 entries: indexes 0..255 per message ID, 0x100 for messages counted as checksum errors,
    /// and 0x101 (0xFF + 2) as running totals over every update.
    /// </summary>
    protected uint[] ulBusTimeForId = new uint[256 + 2];
    protected uint[] ulNumberOfMessages = new uint[256 + 2];
    protected uint[] ulNumberOfCharacters = new uint[256 + 2];
    /// <summary>
    /// Tick count taken at the last ClearBusLoad; GetBusStat measures elapsed time from here.
    /// </summary>
    protected uint ulStartTime;

    /// <summary>
    /// Scale applied to accumulated message times in GetBusStat, so 1500 accumulated units count as
    /// 1.5.
    /// </summary>
    protected double dTimerResolution;

    protected abstract uint GetInqueSize();
    /// <summary>
    /// Static because the callbacks it guards are static and shared by every Port instance.
    /// </summary>
    private static readonly System.Threading.Lock csLog = new();

    /// <summary>
    /// Fed only with messages whose checksum flag is set, see PutMessageToMailboxes.
    /// </summary>
    internal CMonitor Monitor { get; } = new();

    protected bool bLeaveEOL;
    protected bool csMailboxInitialized;
    protected bool csBusLoadInitialized;
    private readonly System.Threading.Lock csBusLoad = new();

    /// <summary>
    /// Optional; when null, SetBaudrateSequence counts retries only by retryCount and reports no
    /// progress.
    /// </summary>
    protected WriteBlockProgress m_pProgress;
    /// <summary>
    /// Used by BaudrateChangeByECU; null makes that method a no-op returning success.
    /// </summary>
    protected CBaudrate m_pBaudrate;

    /// <summary>
    /// Starts a fresh bus load window by way of ClearBusLoad and registers this instance with the
    /// DSRHandler singleton.
    /// </summary>
    public Port()
    {
        m_pProgress = null;
        m_pBaudrate = null;
        bLeaveEOL = false;
        dTimerResolution = 0.001;
        ulChecksumErrors = 0;
        csMailboxInitialized = true;
        csBusLoadInitialized = true;
        ClearBusLoad();
        uchHigestMailboxNumber = 0;
        for (int i = 0; i < MAX_NUMBER_OF_MAILBOXES; i++)
        {
            MyMailbox[i] = null;
        }
        DSRHandler.Instance.SetPortObject(this);
    }

    /// <summary>
    /// Unregisters from DSRHandler first, then empties every slot, so every earlier handle becomes
    /// invalid; uchHigestMailboxNumber is left as is, which is harmless because
    /// PutMessageToMailboxes skips null slots.
    /// </summary>
    public virtual void Close()
    {
        DSRHandler.Instance.SetPortObject(null);
        for (int i = 0; i < MAX_NUMBER_OF_MAILBOXES; i++)
        {
            if (MyMailbox[i] != null)
            {
                MyMailbox[i] = null;
            }
        }
    }

    public void APCIGetSystemTime(out uint ulSystemTime)
    {
        // GetTickCount wraps as a uint; GetBusStat subtracts in uint arithmetic, so one wrap
        // inside a window still yields the right elapsed time.
        ulSystemTime = Helper.GetTickCount();
    }

    public virtual bool KeyOnOffSupported()
    {
        return false;
    }

    /// <summary>
    /// Restarts the measurement window and zeroes the per-ID counters and totals; ulChecksumErrors
    /// is not touched here and needs ClearChecksumErrors.
    /// </summary>
    public void ClearBusLoad()
    {
        using (csBusLoad.EnterScope())
        {
            APCIGetSystemTime(out ulStartTime);
            // Inclusive bound 0xFF + 2 = 257 covers all 258 entries, totals included.
            for (int wId = 0; wId <= 0xFF + 2; wId++)
            {
                ulBusTimeForId[wId] = 0;
                ulNumberOfMessages[wId] = 0;
                ulNumberOfCharacters[wId] = 0;
            }
        }
    }

    public void ClearChecksumErrors()
    {
        using (csBusLoad.EnterScope())
        {
            ulChecksumErrors = 0;
        }
    }

    /// <summary>
    /// Adds one message to slot wId and to the totals at 0x101; wId above 0x101 throws
    /// IndexOutOfRangeException. Example: UpdateBusLoad(0x80, 12, 5) adds 12 time units, 1 message
    /// and 5 characters to index 0x80 and the same amounts to index 0x101.
    /// </summary>
    public void UpdateBusLoad(ushort wId, uint ulMessageTime, uint ulMessageLength)
    {
        using (csBusLoad.EnterScope())
        {
            ulBusTimeForId[wId] += ulMessageTime;
            ulNumberOfMessages[wId]++;
            ulNumberOfCharacters[wId] += ulMessageLength;
            // Index 0x100 doubles as the checksum error bucket, so each call with it also raises
            // the global error count.
            if (wId == 0x100)
            {
                ulChecksumErrors++;
            }
            ulBusTimeForId[0xFF + 2] += ulMessageTime;
            ulNumberOfMessages[0xFF + 2]++;
            ulNumberOfCharacters[0xFF + 2] += ulMessageLength;
        }
    }

    private static LogMsgCallbackDelegate pfMsgCallback;
    private static LogUnexpectedErrorCallbackDelegate pfUnexpectedErrorCallback;
    private static LogInternalErrorCallbackDelegate pfInternalErrorCallback;

    /// <summary>
    /// The delegates are static, so they apply to every Port instance; any of them may be null, and
    /// callers use ?. to skip a missing one.
    /// </summary>
    public void SetCallbacks(LogMsgCallbackDelegate logMessage,
        LogUnexpectedErrorCallbackDelegate logUnexpectedError,
        LogInternalErrorCallbackDelegate logInternalError)
    {
        using (csLog.EnterScope())
        {
            pfMsgCallback = logMessage;
            pfUnexpectedErrorCallback = logUnexpectedError;
            pfInternalErrorCallback = logInternalError;
        }
    }

    /// <summary>
    /// The message callback sees every message with its checksum flag passed as a byte, while
    /// Monitor and logging use CsOk as a boolean.
    /// </summary>
    public virtual void PutMessageToMailboxes(J1587ReceiveMessage message)
    {
        Helper.APCIDEBUG("PutMessageToMailboxes: " + new FormattedArray<byte>(message.Message) + " | " + message.Length + " | " + message.TimeStamp + " | " + Convert.ToBoolean(message.CsOk));
        pfMsgCallback?.Invoke(message.Message, message.Length, message.TimeStamp, Convert.ToByte(message.CsOk));
        if (Convert.ToBoolean(message.CsOk))
        {
            Monitor.MsgReceived(message.Message, message.Length);
        }
        // The lock is taken per slot rather than around the whole loop, so MailboxCreate or
        // MailBoxDelete can run between two slots; the bound is re-read on each pass.
        for (var i = 0; i < uchHigestMailboxNumber; i++)
        {
            using (csMailbox.EnterScope())
            {
                if (MyMailbox[i] != null)
                {
                    MyMailbox[i].PutMessage(message);
                }
            }
        }
    }

    /// <summary>
    /// Percent load is 100 * (busTime * dTimerResolution + messages / 0.96) / (elapsed * 210 /
    /// 222). Example: busTime 2000, 96 messages, 10000 ticks elapsed: (2 + 100) * 100 / 9459.46 =
    /// 1.0783, stored as 1.078.
    /// </summary>
    public byte GetBusStat(ushort wId, BUSSTAT pBusStat)
    {
        uint ulSystemTime;
        int thousandths;

        using (csBusLoad.EnterScope())
        {
            APCIGetSystemTime(out ulSystemTime);
            pBusStat.dPercentBusLoad = 100 * ((ulBusTimeForId[wId] * dTimerResolution) + ulNumberOfMessages[wId] / 0.96) / ((ulSystemTime - ulStartTime) * 210.0 / 222.0);

            // Truncates toward zero to three decimals rather than rounding: 1.07829 becomes 1078,
            // then 1.078.
            thousandths = (int)(pBusStat.dPercentBusLoad * 1000);
            pBusStat.dPercentBusLoad = thousandths / 1000.0;


            if (ulNumberOfCharacters[wId] != 0)
            {
                // Bit time between characters is (busTime * res * 9.6 - 10 * gaps) / gaps, where
                // gaps = characters - messages. Example: busTime 30000, 20 characters, 2 messages:
                // (288 - 180) / 18 = 6.0.
                pBusStat.dAvgBitTimeBetweenChars = (((ulBusTimeForId[wId] * dTimerResolution)) * 9.6 - 10 * ((double)ulNumberOfCharacters[wId] - ulNumberOfMessages[wId])) / ((double)ulNumberOfCharacters[wId] - ulNumberOfMessages[wId]);

                thousandths = (int)(pBusStat.dAvgBitTimeBetweenChars * 1000);
                pBusStat.dAvgBitTimeBetweenChars = thousandths / 1000.0;
            }
            else
            {
                // With no characters counted, a fixed 500.0 is reported instead of dividing.
                pBusStat.dAvgBitTimeBetweenChars = 500.0;
            }

            // The checksum error count is global, not per wId.
            pBusStat.ulNumberOfChecksumErrors = ulChecksumErrors;
            pBusStat.ulNumberOfMessages = ulNumberOfMessages[wId];
            pBusStat.ulNumberOfCharacters = ulNumberOfCharacters[wId];

            pBusStat.ulInQueueSize = GetInqueSize();
        }
        // Always 0; failures surface only as exceptions, such as an out-of-range wId.
        return 0;
    }

    /// <summary>
    /// Zero capacity is rejected with the ERR_WLAN value. The new Mailbox is raw only when
    /// bRawMailbox is exactly 1. When every slot is full, ERR_CODE_NOT_FOUND is returned with
    /// puchMailbox left at 0, which is also a valid handle, so callers must check the return code.
    /// </summary>
    public ReturnCode MailboxCreate(SemaphoreSlim hSemaphore, uint ulMaxNumberOfMessages, byte bRawMailbox, out byte puchMailbox)
    {
        puchMailbox = 0;
        if (ulMaxNumberOfMessages == 0)
            return (ReturnCode)(ERR_WLAN);

        using (csMailbox.EnterScope())
        {
            for (byte uchHandle = 0; uchHandle < MAX_NUMBER_OF_MAILBOXES; uchHandle++)
            {
                if (MyMailbox[uchHandle] == null)
                {
                    var raw = bRawMailbox == 1;
                    MyMailbox[uchHandle] = new Mailbox(ulMaxNumberOfMessages, raw, hSemaphore, uchHandle);
                    // Only a new slot at or above the mark raises it: with slots 0..2 used the
                    // handle is 3 and the mark becomes 4, while reusing a freed lower slot leaves
                    // it.
                    if (uchHandle >= uchHigestMailboxNumber)
                    {
                        uchHigestMailboxNumber = (byte)(uchHandle + 1);
                    }
                    puchMailbox = uchHandle;
                    return (ReturnCode)(ERR_SUCCESS);
                }
            }
        }

        return ReturnCode.ERR_CODE_NOT_FOUND;
    }

    /// <summary>
    /// The range and null check run before csMailbox is taken. The rescan then leaves the mark at
    /// one past the last occupied slot, and if no slot remains it assigns nothing, so the old mark
    /// stays.
    /// </summary>
    public ReturnCode MailBoxDelete(byte uchMailbox)
    {
        if (uchMailbox < MAX_NUMBER_OF_MAILBOXES && MyMailbox[uchMailbox] != null)
        {
            using (csMailbox.EnterScope())
            {
                MyMailbox[uchMailbox] = null;
                for (int i = 0; i < MAX_NUMBER_OF_MAILBOXES; i++)
                {
                    if (MyMailbox[i] != null)
                    {
                        uchHigestMailboxNumber = (byte)(i + 1);
                    }
                }
            }
            return (ReturnCode)(ERR_SUCCESS);
        }
        return ReturnCode.ERR_INVALID_CLIENT_ID;
    }

    public ReturnCode MailBoxAddFilter(byte uchMailbox, ref MailboxFilter.Filter pFilter)
    {
        if (uchMailbox < MAX_NUMBER_OF_MAILBOXES && MyMailbox[uchMailbox] != null)
        {
            // The filter is wrapped in a new MailboxFilter before being added; a false result from
            // AddFilter maps to ERR_CODE_NOT_FOUND.
            if (MyMailbox[uchMailbox].AddFilter(new(pFilter)))
                return (ReturnCode)(ERR_SUCCESS);
            return ReturnCode.ERR_CODE_NOT_FOUND;
        }
        return ReturnCode.ERR_INVALID_CLIENT_ID;
    }

    public ReturnCode MailBoxClearFilters(byte uchMailbox)
    {
        if (uchMailbox < MAX_NUMBER_OF_MAILBOXES && MyMailbox[uchMailbox] != null)
        {
            MyMailbox[uchMailbox].ClearFilters();
            return (ReturnCode)(ERR_SUCCESS);
        }
        return ReturnCode.ERR_INVALID_CLIENT_ID;
    }

    /// <summary>
    /// An empty mailbox yields a null Message and ERR_ADAPTER_NOT_RESPONDING. A bad handle yields
    /// ERR_INVALID_CLIENT_ID, and a found message is handed back as a new J1587ReceiveMessage built
    /// from it.
    /// </summary>
    public ReturnCode MailboxGetNextMessage(byte uchMailbox, out J1587ReceiveMessage? Message)
    {
        if (uchMailbox < MAX_NUMBER_OF_MAILBOXES && MyMailbox[uchMailbox] != null)
        {
            var nextMessage = MyMailbox[uchMailbox].GetNextMessage();
            if (nextMessage != null)
            {
                Message = new(nextMessage);
            }
            else
            {
                Message = null;
                return ReturnCode.ERR_ADAPTER_NOT_RESPONDING;
            }

            if (Message != null)
                return (ReturnCode)(ERR_SUCCESS);
        }
        Message = null;
        return ReturnCode.ERR_INVALID_CLIENT_ID;
    }


    public ReturnCode MailboxSetCount(byte uchMailbox, uint ulCount)
    {
        if (uchMailbox < MAX_NUMBER_OF_MAILBOXES && MyMailbox[uchMailbox] != null)
        {
            MyMailbox[uchMailbox].SetCount(ulCount);
            return (ReturnCode)(ERR_SUCCESS);
        }
        return ReturnCode.ERR_INVALID_CLIENT_ID;
    }

    public ReturnCode MailboxIncCount(byte uchMailbox)
    {
        if (uchMailbox < MAX_NUMBER_OF_MAILBOXES && MyMailbox[uchMailbox] != null)
        {
            // A false result from IncCount maps to ERR_CODE_NOT_FOUND, as with AddFilter.
            if (MyMailbox[uchMailbox].IncCount())
                return (ReturnCode)(ERR_SUCCESS);
            return ReturnCode.ERR_CODE_NOT_FOUND;
        }
        return ReturnCode.ERR_INVALID_CLIENT_ID;
    }

    public void SetProgress(WriteBlockProgress pProgress) { m_pProgress = pProgress; }
    public void SetBaudrateObject(CBaudrate pBaudrate) { m_pBaudrate = pBaudrate; }
    /// <summary>
    /// Accepts any value up to the 115200 constant, including values the switch in
    /// SetBaudrateSequence does not list; that method rejects those with ERR_CONNECTION_BUSY.
    /// </summary>
    public bool IsBaudRateSupported(uint ulBaudRate)
    {
        if (ulBaudRate <= CBaudrate.APCI_BAUDRATE_115200)
            return true;
        return false;
    }

    /// <summary>
    /// Asks ECU uchMID to switch speed and waits for a reply matching one of two filters, with ID
    /// 226 (0xE2) or 0x09. It switches the local side only after a 0x09 reply; 0xE2 returns the
    /// ERR_DLL_NOT_INITIALIZED value, and any other reply is logged and returns
    /// ERR_INVALID_CLIENT_ID.
    /// </summary>
    public ReturnCode SetBaudrateSequence(ComProps pComStruct, byte uchMID, uint ulBaudrate)
    {
        J1587ReceiveMessage? pReceiveMessage = null;
        MailboxFilter[] MyMailboxFilterArray = [
            new MailboxFilter(uchMID, Defines.BID_ACTECU, Defines.PCMD_TESTER, 226, 9999),
            new MailboxFilter(uchMID, Defines.BID_ACTECU, Defines.PCMD_TESTER, 0x09, 9999)];
        byte baudvalue = 0;
        // Maps the rate to the request code 1..6 (9600 → 1, 115200 → 6); any other rate returns
        // before anything is sent.
        switch (ulBaudrate)
        {
            case CBaudrate.APCI_BAUDRATE_9600:
                baudvalue = 1;
                break;
            case CBaudrate.APCI_BAUDRATE_14400:
                baudvalue = 2;
                break;
            case CBaudrate.APCI_BAUDRATE_19200:
                baudvalue = 3;
                break;
            case CBaudrate.APCI_BAUDRATE_38400:
                baudvalue = 4;
                break;
            case CBaudrate.APCI_BAUDRATE_57600:
                baudvalue = 5;
                break;
            case CBaudrate.APCI_BAUDRATE_115200:
                baudvalue = 6;
                break;
            default:
                return (ReturnCode)(ERR_CONNECTION_BUSY);
        }
        // The final byte carries the chosen code; 1 is passed as the second constructor argument.
        var MyMessage = new J1587SendMessage([Defines.PCMD_TESTER, Defines.BID_ACTECU, uchMID, 0x02, 0xFA, baudvalue], 1);

        // With numberOfRetries 0 the loop never runs and ERR_MESSAGE_NOT_SENT is returned without
        // sending.
        byte retryCount = pComStruct.numberOfRetries;
        var returnValue = ReturnCode.ERR_MESSAGE_NOT_SENT;
        byte MessageNr = 0;
        // Repeats only while the send failed or the adapter was busy; any other code, success or
        // error, ends the loop.
        while ((returnValue == ReturnCode.ERR_MESSAGE_NOT_SENT || returnValue == ReturnCode.ERR_ADAPTER_BUSY) && (retryCount > 0))
        {
            if (m_pProgress != null && m_pProgress.IsActive() == true && m_pProgress.IsTimeStepActive() == true)
            {
                m_pProgress.UpdateWorkDone();

                // In remaining-work mode retryCount is not counted down; once GetRemainingWork
                // reaches 0, retryCount is set to 0, so the current attempt is the last.
                if (m_pProgress.UseRemainingWork() == true)
                {
                    if (m_pProgress.GetRemainingWork() == 0)
                    {
                        retryCount = 0;
                    }
                }
                else
                {
                    // In count mode, remaining work reaching 0 asks the progress object to Retry
                    // while attempts continue.
                    retryCount--;         // this checks for retrys.
                    if (m_pProgress.GetRemainingWork() == 0)
                    {
                        m_pProgress.Retry();
                    }
                }
            }
            else
            {
                retryCount--;     // this checks for retrys.
            }

            MailboxFilter.Filter[] filters = MyMailboxFilterArray.Select(f => f.filter).ToArray();
            // Both filters are passed, count 2, on every attempt.
            returnValue = SendReceive(MyMessage, pComStruct.sendTimeout, filters, 2, pComStruct.receiveTimeout, out pReceiveMessage);
            if (m_pProgress != null && m_pProgress.IsActive() == true)
            {
                // The postfix MessageNr++ makes the flag false on the first send and true on later
                // ones.
                m_pProgress.MessageSent(MyMessage.MessageData[4], Convert.ToBoolean(MessageNr++));
                m_pProgress.UpdateWorkDone();
            }
        }

        if (returnValue == ReturnCode.ERR_SUCCESS)
        {
            // Byte 4 of the reply selects the outcome.
            switch (pReceiveMessage.Message[4])
            {
                case 0x09:
                    if (m_pProgress != null && m_pProgress.IsActive() == true)
                    {
                        // Progress is told the new rate before the local ChangeBaudRate runs.
                        m_pProgress.SetBaudrate(ulBaudrate);
                    }
                    if (ChangeBaudRate(ulBaudrate) != ReturnCode.ERR_SUCCESS)
                    {
                        // A failing local switch returns the ERR_CHANGE_MODE_FAILED value even
                        // though the ECU already acknowledged.
                        return (ReturnCode)(ERR_CHANGE_MODE_FAILED);
                    }
                    break;
                case 0xE2:
                    return (ReturnCode)(ERR_DLL_NOT_INITIALIZED);
                default:
                    log.Error("M1023 C0001:{0}", (pReceiveMessage != null) ? pReceiveMessage.Message[4] : 0);
                    return (ReturnCode)(ERR_INVALID_CLIENT_ID);
            }


        }
        return returnValue;
    }

    /// <summary>
    /// Without a baud rate object this reports success and changes nothing.
    /// </summary>
    internal ReturnCode BaudrateChangeByECU(uint ulBaudRate)
    {
        if (m_pBaudrate != null)
        {
            return m_pBaudrate.SetClient(ulBaudRate);
        }
        return ReturnCode.ERR_SUCCESS;
    }

    /// <summary>
    /// Transport-specific operations each derived port implements; SetBaudrateSequence depends on
    /// SendReceive and ChangeBaudRate, and GetBusStat depends on GetInqueSize.
    /// </summary>
    public abstract ReturnCode EnterEOLMode();
    public abstract ReturnCode LeaveEOLMode();
    public abstract ReturnCode Set_KeyOn(uint timeout, bool fromRtKeyOnThread = false);
    public abstract ReturnCode Set_KeyOff();
    public abstract void InternalGetCommunicationStatus(IConnection connection, byte uchClear, ref ComStatus pComStatusStruct);
    public abstract ReturnCode GetReasonForNoDSR(ref uint pulReason, ref uint pulComProvider, System.Text.StringBuilder pszReasonText);
    public abstract void InternalGetCommunicationStatusForLogin(IConnection connection, ref ComStatus pComStatusStruct);
    public abstract ReturnCode SetSendTimeout(J1587SendMessage Message, uint timeout);
    public abstract ReturnCode SendMessage(J1587SendMessage Message);
    public abstract ReturnCode SendReceive(MailboxFilter.Filter[] pFilter, byte uchNumberOfFilters, byte[] puchInData, byte uchInDataLength, byte uchPriority, ComProps comProps, ref byte[] puchOutData, ref byte puchOutDataLength);
    public abstract ReturnCode SendReceive(J1587SendMessage InSendMessage, uint ulSendTimeout, MailboxFilter pMailboxFilter, uint ulReceiveTimeout, out J1587ReceiveMessage MailboxMessage);
    public abstract ReturnCode SendReceive(J1587SendMessage InSendMessage, uint ulSendTimeout, MailboxFilter.Filter[] pMailboxFilter, byte uchNumberOfMailboxFilters, uint ulReceiveTimeout, out J1587ReceiveMessage MailboxMessage);
    public abstract ReturnCode ChangeBaudRate(uint ulBaudRate);
    public abstract IConnection GetPortConnection();
}
