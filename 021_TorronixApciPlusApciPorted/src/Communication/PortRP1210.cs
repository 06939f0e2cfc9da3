/*
 * Drives a J1587/J1708 port over an RP1210 connection. The constructor configures the adapter,
 * creates a send/receive mailbox and starts four worker threads, all sharing this object's state.
 * The receive thread reads framed messages, strips a timestamp and echo header, checks the
 * checksum and passes the messages to the base mailboxes. SendMessage and SendReceive write
 * through the same connection, and SendReceive waits on the mailbox semaphore for its answer. A
 * connection thread reconnects after hardware errors, a port thread reacts to connected,
 * not-responding and kill events, and a hardware-status thread polls key state; they coordinate
 * through CurrentState and manual-reset events. Close must run last: it raises the kill event,
 * joins the threads and only then drops the connection.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.J1587;
using Torronix.ApciPlus.Communication.J1587.Common;
using J1587 = Torronix.ApciPlus.Communication.J1587;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.GenericRp1210;
using Torronix.ApciPlus.Rp1210;
using static Torronix.ApciPlus.ApciPorted.Communication.Port;
using RP1210CommandNumber = Torronix.ApciPlus.Rp1210.Command;
using RP1210GetSetBlockingTimeoutCommandNumber = Torronix.ApciPlus.Rp1210.Command;

namespace Torronix.ApciPlus.ApciPorted.Communication;

/// <summary>
/// Port whose adapter calls all go through the IConnection passed to the constructor. The RP1210_*
/// methods are virtual, so a derived class can replace any driver call.
/// </summary>
internal class PortRP1210 : Port
{
    #region Public Constants

    /// <summary>
    /// Connection states read by the worker threads. OPEN_DSRON shares value 1 with OPEN, so the
    /// two cannot be told apart at run time and a switch can list only one of them.
    /// </summary>
    public enum State
    {
        CONNECTING = 0,
        OPEN = 1,
        // Key on: the port is open as usual.
        OPEN_DSRON = OPEN,
        /// <summary>
        /// Set by Reconnect; the connection thread then suspends the connection and moves on to
        /// CONNECTING.
        /// </summary>
        DISCONNECTING = 2,
        /// <summary>
        /// Set by HandleHWNotResponding. In this state the receive thread only calls CheckKey, and
        /// the connection thread polls DSR until it is back.
        /// </summary>
        OPEN_DSROFF = 3,
        CONNECTING_CANTSETMODE = 4,
        /// <summary>
        /// Set first by Close, so the connection thread takes no action on the pass where it sees
        /// the kill event.
        /// </summary>
        CLOSING = 5,
    }

    /// <summary>
    /// Adapter commands of the ported layer; key control goes through the generic driver command,
    /// whose first data bytes select the adapter's own function (as EOL mode does).
    /// </summary>
    public enum Protocol : short
    {
        KEY_CONTROL = RP1210CommandNumber.GenericDriverCommand
    }

    #endregion

    #region Static Protected Variables
    /// <summary>
    /// Used in two ways: a MailboxNumber of 255 means no answer count is set on send, and together
    /// with TimeStampAndEchoSize it bounds the longest accepted read at 255 + 5 = 260 bytes.
    /// </summary>
    private const int MAX_MESSAGE_LENGTH_MAILBOX = 255;
    /// <summary>
    /// Milliseconds after the last received message during which GetKeyState reports key on without
    /// asking the hardware.
    /// </summary>
    private const int DSR_TIMEOUT = 200; // ms

    /// <summary>
    /// Block flag passed to hardware-status queries made for status checks; GetKeyState passes 1
    /// instead.
    /// </summary>
    internal const int GetHWStatusBlockingMode = 0;

    /// <summary>
    /// Header at the front of every read message: four big-endian timestamp bytes followed by one
    /// echo byte, as AddMessageToMailboxes unpacks them.
    /// </summary>
    private const int TimeStampAndEchoSize = 5;

    private const string Rp1210ConnectionIsNullMessage = "rp1210Connection is null";

    /// <summary>
    /// Caps the derived driver file name at 260 characters.
    /// </summary>
    private const int _MAX_PATH = 260;
    private const int _MAX_DRIVE = 3;
    private const int _MAX_DIR = 256;
    private const int _MAX_FNAME = 256;
    private const int _MAX_EXT = 256;

    #endregion

    /// <summary>
    /// Written by SetState from several threads and read without a lock by the worker loops.
    /// </summary>
    protected State CurrentState = State.CONNECTING;

    protected string m_RP1210DllName;

    /// <summary>
    /// Set in the constructor and set to null by Close. Every RP1210_* wrapper dereferences it, so
    /// none of them may be called after Close.
    /// </summary>
    protected IConnection? m_TheRP1210;


    protected Thread? m_hConnectionThread;

    protected Thread? m_hReceiveThread;

    protected Thread? m_hPortThread;


    protected Thread? m_hHWStatusThread;


    /// <summary>
    /// First entry in the receive, connection and hardware-status wait arrays. WaitAny returns the
    /// lowest signalled index, so a pending kill wins over those threads' run events.
    /// </summary>
    protected ManualResetEvent m_KillThread;

    /// <summary>
    /// Set by the receive thread on a not-responding read error; the port thread resets it and
    /// starts recovery.
    /// </summary>
    protected ManualResetEvent m_HWNotResponding;

    /// <summary>
    /// Set by the connection thread once the connection or DSR is back; the port thread resets it,
    /// returns to OPEN and resumes reading.
    /// </summary>
    protected ManualResetEvent m_Connected;

    protected ManualResetEvent m_SendComplete;
    protected ManualResetEvent m_SendRequest;
    protected ManualResetEvent m_SendInterrupted;


    /// <summary>
    /// Mailbox used only by SendReceive; MailboxCreate fills in its number.
    /// </summary>
    protected byte uchSendReceiveMailbox;

    /// <summary>
    /// Passed to MailboxCreate and waited on in SendReceive for each answer; it starts at zero with
    /// a maximum count of 45.
    /// </summary>
    protected SemaphoreSlim? m_hSendReceiveSemaphore;


    protected short m_nDeviceID;


    protected short m_nClient;

    /// <summary>
    /// Tick count of the last message added to the mailboxes, read by GetKeyState.
    /// </summary>
    protected uint m_lastSystemTime;

    /// <summary>
    /// Compared with each requested send timeout; SetSendTimeout only talks to the adapter when the
    /// two differ.
    /// </summary>
    protected uint m_ulCurrentTimeout = 500;

    /// <summary>
    /// High and low words of the adapter timestamp. The high word goes up by one each time the
    /// 32-bit low word goes backwards.
    /// </summary>
    protected uint m_ulLastMessageTimeHigh;
    protected uint m_ulLastMessageTimeLow;

    /// <summary>
    /// Timestamp of the last echoed message of our own. SendReceive uses it to skip answers older
    /// than that send.
    /// </summary>
    protected uint m_ulLastSendTime;
    /// <summary>
    /// Timestamp weight taken from the adapter. A value of 1000 leaves timestamps raw; any other
    /// value makes AddMessageToMailboxes rescale them.
    /// </summary>
    protected int m_lTimeStampWeight;

    protected short m_LastRP1210ReturnCode;
    protected short m_APCIDSRReason;
    /// <summary>
    /// Reason and text of the last DSR loss. SetDSRDown writes it under csDSRState, and
    /// InitialSetup presets it to key off.
    /// </summary>
    protected ReasonForNoDsr LastReason = new();

    protected bool m_csDSRStateInitialized;

    /// <summary>
    /// Set by SetSendTimeout after a successful adapter update and cleared after each SendReceive
    /// send; SendMessage only logs when it is false.
    /// </summary>
    protected bool m_csTimeoutIsSet;

    /// <summary>
    /// Called by the port thread with 0 and the client id on connect, 1 and -1 on not responding,
    /// and 2 and -1 on kill.
    /// </summary>
    protected Rp1210ConnectionCallbackDelegate? m_StatusCallback;

    #region Threads
    /// <summary>
    /// Manual-reset run events. While an event is set, its worker loops without waiting; once
    /// reset, the worker cycles through one-second wait timeouts until it is resumed or killed.
    /// </summary>
    private readonly ManualResetEvent connectionThreadRun = new(false);
    private readonly ManualResetEvent receiveThreadRun = new(false);
    private readonly ManualResetEvent portThreadRun = new(false);
    internal readonly ManualResetEvent hwStatusThreadRun = new(false);
    #endregion

    /// <summary>
    /// Guards DSRHandler flag updates and LastReason against concurrent status callers.
    /// </summary>
    protected Lock csDSRState { get; } = new();

    /// <summary>
    /// Builds the port and reports the outcome through uchRet instead of throwing, except when the
    /// adapter or info type is wrong. On every failure path Close runs before the return, and the
    /// threads are never started.
    /// </summary>
    public PortRP1210(IConnection connection, out ReturnCode uchRet)
    {
        // A null connection still runs InitialSetup, so that Close finds its events created.
        if (connection == null)
        {
            log.Error("M14001 C0001");
            uchRet = ReturnCode.ERR_NO_CONNECTION;
            InitialSetup();
            Close();
            return;
        }

        m_TheRP1210 = connection;


        if (connection.Adapter is not Rp1210Adapter rp1210Adapter)
        {
            throw new NotSupportedException("Not valid Adapter. Adapter must be of type Rp1210Adapter.");
        }

        InitialSetup();

        m_nDeviceID = rp1210Adapter.DeviceId;
        m_lTimeStampWeight = rp1210Adapter.TimestampWeight;
        // Builds the driver file name from the adapter's RP1210 name with a dll extension, for
        // example ABC becomes ABC.dll, cut to at most _MAX_PATH characters.
        m_RP1210DllName = new string(Path.ChangeExtension(rp1210Adapter.Rp1210Name, "dll").Take(_MAX_PATH).ToArray());

        if (connection.Info is not Rp1210Info rp1210Info)
        {
            throw new NotSupportedException($"{connection.Info.GetType()} is not a valid this context.");
        }
        m_StatusCallback = rp1210Info.Rp1210ConnectionCallback;

        // For version B adapters that treat vehicle power as DSR, DSR handling is switched to
        // never-DSR.
        if (rp1210Adapter.Rp1210Version == "B" && DSRHandler.Instance.GetTreatVehiclePowerAsDsr())
        {
            DSRHandler.Instance.SetDsrHandling(DSRHandler.DSRHandling.NEVERDSR);
        }

        // Only client ids 0 to 126 are taken; for any other carrier or id, m_nClient keeps the 129
        // set by InitialSetup.
        if (rp1210Info.Carrier is Rp1210Connection rp1210Connection && rp1210Connection.ClientId is >= 0 and < 0x7F)
        {
            m_nClient = rp1210Connection.ClientId;
        }

        // With the default 129 (0x81) this branch runs, and CheckInitialConnectionStatus falls
        // through to its default case, giving ERR_WRONG_VEH_OS.
        if (m_nClient > 0x7F)
        {
            CheckInitialConnectionStatus(out uchRet);

            log.Trace($"{nameof(PortRP1210)} Error: {uchRet} (ClientID: {m_nClient})");
            Close();
            return;
        }


        try
        {
            if (connection.Settings.AdapterSettings is Rp1210AdapterSettingsBase baseSettings)
            {
                baseSettings.SetAllFiltersToPass = true; // Filtering is performed by controller software.
                // Echo is needed because AddMessageToMailboxes reads the echo byte to track
                // m_ulLastSendTime, which SendReceive depends on.
                baseSettings.EchoOn = true;
            }

            // Only J1587 settings get the J1708 mode, receive and blocking-timeout commands. A
            // failing command throws here and is reported as ERR_CONNECT_FAILED.
            if (connection.Settings.CommunicationSettings is SaeJ1587Settings)
            {
                IntializeConnection(connection);
            }

            connection.ApplySettings();
        }
        catch (Exception e)
        {
            log.Error(e);
            uchRet = ReturnCode.ERR_CONNECT_FAILED;
            Close();
            return;
        }

        try
        {
            SetupThreadsAndMailbox(connection);
        }
        catch (Exception e)
        {
            log.Error(e);
            Close();
            uchRet = ReturnCode.ERR_CRITICAL_ERROR;
            return;
        }

        // The state is OPEN before the threads start, so the receive thread reads from its first
        // pass.
        SetState(State.OPEN);

        // The port, receive and status threads get this object as their parameter, while the
        // connection thread captures it in its lambda. The connection thread is not resumed below
        // and stays idle until Reconnect or HandleHWNotResponding wakes it.
        m_hPortThread.Start(this);

        m_hReceiveThread.Start(this);

        m_hHWStatusThread.Start(this);

        m_hConnectionThread.Start();


        ResumePortThread();
        ResumeReceiveThread();
        ResumeHwStatusThread();

        uchRet = ReturnCode.NO_ERROR;
    }

    /// <summary>
    /// Puts handles, events and state back to their starting values; runs on both the success path
    /// and the null-connection path. m_nClient starts at 129, outside the accepted range of 0 to
    /// 126, which is how the constructor detects that no client id was obtained.
    /// </summary>
    private void InitialSetup()
    {
        m_hPortThread = null;
        m_hConnectionThread = null;
        m_hReceiveThread = null;
        m_hHWStatusThread = null;

        m_KillThread = new ManualResetEvent(false);
        m_HWNotResponding = new ManualResetEvent(false);
        m_Connected = new ManualResetEvent(false);
        m_SendComplete = new ManualResetEvent(false);
        m_SendRequest = new ManualResetEvent(false);
        m_SendInterrupted = new ManualResetEvent(false);

        m_hSendReceiveSemaphore = null;

        CurrentState = State.CONNECTING;

        m_csDSRStateInitialized = false;

        m_csTimeoutIsSet = false;

        m_LastRP1210ReturnCode = 0;
        m_APCIDSRReason = 0;

        m_nClient = 129;
        m_ulLastMessageTimeHigh = 0;
        m_ulLastMessageTimeLow = 0;

        LastReason.ReasonText = "Key OFF.";
        LastReason.Reason = NoDsrReason.IGNOFF;
        LastReason.ComProvider = 0;

        m_csDSRStateInitialized = true;
    }

    private void SetupThreadsAndMailbox(IConnection connection)
    {
        // The semaphore is handed to MailboxCreate, which returns the mailbox number that
        // SendReceive later filters and waits on.
        m_hSendReceiveSemaphore = new SemaphoreSlim(0, 45);
        MailboxCreate(m_hSendReceiveSemaphore, 300, 0, out uchSendReceiveMailbox);

        m_hReceiveThread = new Thread(ReceiveThread);
        m_hConnectionThread = new Thread(() => ConnectionThread(connection, this));
        m_hPortThread = new Thread(PortThread);
        m_hHWStatusThread = new Thread(HWStatusThread);
    }

    /// <summary>
    /// Maps an error client id to a ReturnCode. Unlisted values go to ERR_WRONG_VEH_OS and are
    /// logged with the id, as are the two nonspecific codes.
    /// </summary>
    private void CheckInitialConnectionStatus(out ReturnCode uchRet)
    {
        switch (m_nClient)
        {
            case 0x89:
                uchRet = ReturnCode.ERR_PORT_IN_USE;
                break;
            case 0x1F4:
                uchRet = ReturnCode.CONNECT_ERR;
                break;

            case 0x8D:
                uchRet = ReturnCode.ERR_NOT_LOADED;
                break;
            case 0x1EF:
                uchRet = ReturnCode.CONNECT_ERR_DLLINUSE;
                break;
            case 0x85:
                uchRet = ReturnCode.CONNECT_ERR_NOMEMORY;
                break;
            case 0x86 or 0xCC or 0xCD:
                uchRet = ReturnCode.CONNECT_ERR_UNKNOWN;
                break;
            case 0x88:
            case 0x8E:
            case 0x9F:
            case 0x1C5:
                uchRet = ReturnCode.CONNECT_ERR_DLLNOTLOADED;
                break;
            case 0xC4:
                uchRet = ReturnCode.CONNECT_ERR_DLLNOTFOUND;
                break;
            case 0xC3:
                uchRet = ReturnCode.CONNECT_ERR_DLLINVALID;
                break;
            case 0x83:
            case 0x87:
            case 0x95:
            case 0xE6:
            case 0x1F6:
                uchRet = ReturnCode.CONNECT_ERR_DEVICEIDINVALID;
                break;
            case 0xC8:
            case 0xD2:
            case 0x1F5:
                uchRet = ReturnCode.CONNECT_ERR_INVALID_COMPUTERNAME;
                break;
            case 0xC9:
            case 0xD3:
                uchRet = ReturnCode.CONNECT_ERR_STARTBUS;
                break;
            case 0xC7:
                uchRet = ReturnCode.CONNECT_ERR_HARDWARE;
                break;
            case 0x80:
            case 0xCA:
                uchRet = ReturnCode.ERR_NONSPECIFIC;
                log.Error($"M14001 C0006 {m_nClient}");
                break;
            default:
                uchRet = ReturnCode.ERR_WRONG_VEH_OS;
                log.Error($"M14001 C0005 {m_nClient}");
                break;
        }
    }

    /// <summary>
    /// Sends three setup commands in order and stops at the first non-zero result by throwing
    /// Rp1210Exception, which the constructor catches.
    /// </summary>
    private void IntializeConnection(IConnection connection)
    {
        // Raw mode is the default when no J1587 settings are present.
        bool enableRawMode = true;

        if (connection.Settings.CommunicationSettings is SaeJ1587Settings settings)
        {
            enableRawMode = settings.J1708ModeRaw;
        }

        if (connection.Info.Carrier is not IRp1210Connection rp1210Connection)
        {
            throw new ConnectionException("Carrier is not RP1210.");
        }

        // Sends 0 when raw mode is wanted and 1 otherwise.
        byte cmdValue = (byte)(enableRawMode ? 0x00 : 0x01);

        short result = rp1210Connection.SendCommand((short)RP1210CommandNumber.SetJ1708Mode, [cmdValue], 1);
        if (result != 0)
        {
            string errorMessage = $"SendCommand(SetJ1708Mode) returned {result}";
            throw new Rp1210Exception(Rp1210Function.SendCommand, result, connection.Adapter, errorMessage);
        }

        result = rp1210Connection.SendCommand((short)RP1210CommandNumber.SetMessageReceive, [0x01], 1);
        if (result != 0)
        {
            string errorMessage = $"SendCommand(SetMessageReceive) returned {result}";
            throw new Rp1210Exception(Rp1210Function.SendCommand, result, connection.Adapter, errorMessage);
        }

        // Under the first-times-second pairing that SetSendTimeout builds, these bytes multiply to
        // 50 × 10 = 500, the same as the initial m_ulCurrentTimeout.
        var timeouts = new byte[] { 0x32, 0x0A };
        result = rp1210Connection.SendCommand((short)RP1210GetSetBlockingTimeoutCommandNumber.SetBlockingTimeout, timeouts, (short)timeouts.Length);
        if (result != 0)
        {
            string errorMessage = $"SendCommand(SetBlockingTimeout) returned {result}";
            throw new Rp1210Exception(Rp1210Function.SendCommand, result, connection.Adapter, errorMessage);
        }
    }

    /// <summary>
    /// Sends the two timeout bytes as given. A non-zero driver result throws, so whenever the
    /// method returns, its value is 0.
    /// </summary>
    private byte CommandSetBlockingTimeout(IConnection connection, byte timeout1, byte timeout2)
    {
        var timeouts = new byte[2];
        timeouts[0] = timeout1;
        timeouts[1] = timeout2;

        if (connection.Info.Carrier is not IRp1210Connection rp1210Connection)
        {
            throw new ConnectionException("Carrier is not RP1210.");
        }

        short result = rp1210Connection.SendCommand((short)RP1210GetSetBlockingTimeoutCommandNumber.SetBlockingTimeout, timeouts, 2);
        if (result != 0)
        {
            string errorMessage = $"SendCommand(SetBlockingTimeout) returned {result}";
            throw new Rp1210Exception(Rp1210Function.SendCommand, result, connection.Adapter, errorMessage);
        }

        return (byte)result;
    }

    /// <summary>
    /// Stops the port in a fixed order. It first sets CLOSING and raises the kill event, then joins
    /// each thread for up to ten seconds, then releases the mailbox and semaphore and drops the
    /// connection reference. The connection thread closes the connection itself as it exits, so
    /// clearing the reference before the joins would leave that thread with null.
    /// </summary>
    public override void Close()
    {
        SetState(State.CLOSING);

        m_KillThread.Set();

        if (m_hReceiveThread != null)
        {
            // A thread that misses the timeout is logged and its handle kept, so a later Close
            // would join it again.
            if (m_hReceiveThread.Join(10000))
            {
                m_hReceiveThread = null;
            }
            else
            {
                log.State("ReceiveThread did not terminate!");
            }
        }

        if (m_hPortThread != null)
        {
            if (m_hPortThread.Join(10000))
            {
                m_hPortThread = null;
            }
            else
            {
                log.State("PortThread did not terminate!");
            }
        }

        if (m_hHWStatusThread != null)
        {
            if (m_hHWStatusThread.Join(10000))
            {
                m_hHWStatusThread = null;
            }
            else
            {
                log.State("HWStatusThread did not terminate!");
            }
        }

        if (m_hConnectionThread != null)
        {
            if (m_hConnectionThread.Join(10000))
            {
                m_hConnectionThread = null;
            }
            else
            {
                log.State("ConnectionThread did not terminate!");
            }
        }

        Helper.APCIDEBUG("Finished Waiting for Threads");

        MailBoxDelete(uchSendReceiveMailbox);
        if (m_hSendReceiveSemaphore != null)
        {
            m_hSendReceiveSemaphore.Dispose();
            m_hSendReceiveSemaphore = null;
        }

        m_TheRP1210 = null;

        if (m_csDSRStateInitialized)
        {
            m_csDSRStateInitialized = false;
        }
    }

    /// <summary>
    /// This port has no EOL mode; both the enter and leave calls return ERR_PARAM.
    /// </summary>
    public override ReturnCode EnterEOLMode()
    {
        return ReturnCode.ERR_PARAM;
    }

    public override ReturnCode LeaveEOLMode()
    {
        return ReturnCode.ERR_PARAM;
    }

    /// <summary>
    /// Key control is not available through this port; the timeout and flag arguments are ignored.
    /// </summary>
    public override ReturnCode Set_KeyOn(uint timeout, bool fromRtKeyOnThread = false)
    {
        return ReturnCode.ERRAPCIPLUS_NOT_CALLABLE_IN_RP1210A;
    }


    public override ReturnCode Set_KeyOff()
    {
        return ReturnCode.ERRAPCIPLUS_NOT_CALLABLE_IN_RP1210A;
    }


    /// <summary>
    /// Marks DSR as down in both the normal and the login has-been-down flags, clears last known
    /// DSR and records the reason. Callers use 0 with key-off texts and 2 for hardware or
    /// connection problems.
    /// </summary>
    internal void SetDSRDown(uint reason, string pszReasonText)
    {
        using (csDSRState.EnterScope())
        {
            DSRHandler.Instance.SetDsrHasBeenDown(true);
            DSRHandler.Instance.SetDsrHasBeenDownLogin(true);
            DSRHandler.Instance.SetLastKnownDsr(false);

            LastReason.Reason = (NoDsrReason)reason;
            LastReason.ReasonText = pszReasonText;
        }
    }

    /// <summary>
    /// Fills pComStatusStruct from the current state. OPEN_DSROFF and every non-open state report
    /// DSR down at once, while OPEN queries the hardware with block flag 0 and interprets the first
    /// status byte.
    /// </summary>
    public override void InternalGetCommunicationStatus(IConnection connection, byte uchClear,
        ref ComStatus pComStatusStruct)
    {
        if (CurrentState == State.OPEN_DSROFF)
        {
            pComStatusStruct.currentDsrStatus = 0;
            pComStatusStruct.dsrHasBeenDown = 1;
            return;
        }

        if (State.OPEN == CurrentState)
        {
            byte[] pchClientInfo = new byte[16];
            short nRetval;
            // A non-zero driver result marks DSR down. 0x81 triggers a full Reconnect, and any
            // other code takes the not-responding path.
            if ((nRetval = RP1210_GetHardwareStatus(m_nClient, out pchClientInfo, 16, GetHWStatusBlockingMode)) != 0)
            {
                log.State(
                    "GetCommunicationStatus: DSR = 0; RP1210_GetHardwareStatus returned {0}", nRetval);
                pComStatusStruct.currentDsrStatus = 0;
                pComStatusStruct.dsrHasBeenDown = 1;
                string reason = $"GetHWStatus returned {nRetval}";
                SetDSRDown(2, reason);

                switch (nRetval)
                {
                    case 0x81:
                        Reconnect();
                        break;
                    default:
                        HandleHWNotResponding();
                        break;
                }
            }
            else if (ValidateStatus(pchClientInfo, connection))
            {
                pComStatusStruct.currentDsrStatus = 1;
                DSRHandler.Instance.SetLastKnownDsr(true);

                // The has-been-down flag is reported before it is optionally cleared, so a
                // non-zero uchClear shows the outage once and then resets it.
                pComStatusStruct.dsrHasBeenDown = Convert.ToByte(DSRHandler.Instance.GetDsrHasBeenDown());
                if (Convert.ToBoolean(uchClear))
                {
                    using (csDSRState.EnterScope())
                    {
                        DSRHandler.Instance.SetDsrHasBeenDown(false);
                    }
                }
            }
            else
            {
                DSRHandler.Instance.SetLastKnownDsr(false);
                pComStatusStruct.currentDsrStatus = 0;
                pComStatusStruct.dsrHasBeenDown = 1;
                // Bit 5 (0x20) clear is reported as key off; bit 5 set is reported as hardware not
                // allocated. For example, on a non-generic adapter, status 0x01 fails the 0x21
                // test and, with bit 5 clear, records Key OFF.
                if ((pchClientInfo[0] & 0x20) == 0)
                {
                    SetDSRDown(0, "Key OFF.");
                }
                else
                {
                    SetDSRDown(2, "HW not allocated.");
                    return;
                }
            }
        }
        else
        {
            DSRHandler.Instance.SetLastKnownDsr(false);
            pComStatusStruct.currentDsrStatus = 0;
            pComStatusStruct.dsrHasBeenDown = 1;
            SetDSRDown(2, "Not connected");
        }
    }

    /// <summary>
    /// Generic RP1210 A and B adapter settings need only bit 0 of the first status byte; any other
    /// adapter needs bits 0 and 5 (mask 0x21). So status 0x01 passes for generic adapters and fails
    /// for the rest.
    /// </summary>
    private static bool ValidateStatus(byte[] status, IConnection connection)
    {
        if (connection.Settings.AdapterSettings is GenericRp1210BAdapterSettings or GenericRP1210AAdapterSettings)
        {
            return (status[0] & 1) == 1;
        }

        return (status[0] & 0x21) == 0x21;
    }

    /// <summary>
    /// Reports m_APCIDSRReason rather than LastReason, leaves the text builder unchanged, and
    /// returns ERR_BUSY in every case.
    /// </summary>
    public override ReturnCode GetReasonForNoDSR(ref uint pulReason, ref uint pulComProvider, StringBuilder pszReasonText)
    {
        pulReason = (uint)m_APCIDSRReason;
        pulComProvider = 0;
        return ReturnCode.ERR_BUSY;
    }

    /// <summary>
    /// Takes the status from DSRHandler, then replaces dsrHasBeenDown with the separate login flag
    /// and clears that flag once DSR is up. The first call with DSR up still reports the outage,
    /// and later calls report 0 until DSR drops again.
    /// </summary>
    public override void InternalGetCommunicationStatusForLogin(IConnection connection, ref ComStatus pComStatusStruct)
    {
        DSRHandler.Instance.GetCommunicationStatus(connection, GetHWStatusBlockingMode, ref pComStatusStruct);

        if (DSRHandler.Instance.GetDsrHasBeenDownLogin())
        {
            pComStatusStruct.dsrHasBeenDown = 1;
        }
        else
        {
            pComStatusStruct.dsrHasBeenDown = 0;
        }

        if (pComStatusStruct.currentDsrStatus == 1)
        {
            using (csDSRState.EnterScope())
            {
                DSRHandler.Instance.SetDsrHasBeenDownLogin(false);
            }
        }
    }

    /// <summary>
    /// Turns the requested milliseconds into two bytes whose product comes close to the request,
    /// and sends them only when the value differs from m_ulCurrentTimeout. Below 256 ms the value
    /// goes in directly with multiplier 1; 500 becomes 25 × 20; 2500 becomes 12 × 200 = 2400, since
    /// integer division drops the remainder.
    /// </summary>
    public override ReturnCode SetSendTimeout(J1587SendMessage Message, uint timeout)
    {
        if (timeout != m_ulCurrentTimeout)
        {
            byte bTimeout1 = 0x0A;
            byte bTimeout2 = 0x32;
            var retCode = ReturnCode.NO_ERROR;
            if (256 > timeout)
            {
                bTimeout1 = (byte)timeout;
                bTimeout2 = 0x01;
            }
            else if (1000 > timeout)
            {
                bTimeout1 = (byte)(timeout / 20);
                bTimeout2 = 0x14;
            }
            else
            {
                bTimeout1 = (byte)(timeout / 200);
                bTimeout2 = 0xC8;
            }

            retCode = (ReturnCode)CommandSetBlockingTimeout(m_TheRP1210, bTimeout1, bTimeout2);
            if (retCode != ReturnCode.NO_ERROR)
            {
                return retCode;
            }

            m_csTimeoutIsSet = true;
        }

        return ReturnCode.NO_ERROR;
    }

    /// <summary>
    /// Sends one message without blocking. Byte 0 holds the priority, followed by the message data
    /// with the checksum that AddChecksum appends, and the length passed is the data length plus
    /// the priority byte. Returns ERR_DSR_DOWN before touching the adapter when DSRHandler does not
    /// allow sending.
    /// </summary>
    public override ReturnCode SendMessage(J1587SendMessage Message)
    {
        byte[] messageData = new byte[Length.MaxLengthJ1708Message];

        if (!DSRHandler.Instance.OkToSend())
        {
            return ReturnCode.ERR_DSR_DOWN;
        }

        J1587SendMessage sMessage = new J1587SendMessage(Message);

        if (!m_csTimeoutIsSet)
        {
            Helper.APCIDEBUG("Timeout is not set\n\r\r");
        }

        AddChecksum(sMessage);

        messageData[0] = sMessage.Priority;
        Array.Copy(sMessage.MessageData, 0, messageData, 1, sMessage.Length);

        short retVal;
        // csMailbox is held across the send and the mailbox count update, so both happen as one
        // step for other users of that lock.
        using (csMailbox.EnterScope())
        {
            retVal = RP1210_SendMessage(m_nClient, messageData, (byte)(sMessage.Length + 1), 0, 0);
            Helper.APCIDEBUG($"RP1210_SendMessage(Blocking) returned {retVal}\n\r");

            if (retVal == 0)
            {
                // A MailboxNumber of 255 means no answer count is set.
                if (sMessage.MailboxNumber != MAX_MESSAGE_LENGTH_MAILBOX)
                {
                    MyMailbox[sMessage.MailboxNumber].SetCount(sMessage.NumberOfWantedAnswers);
                }

                return ReturnCode.NO_ERROR;
            }
        }

        // Driver errors 0x81, 0x86 and 0x8E start the not-responding recovery and mark DSR down,
        // while 0xD1 is only logged; both cases return ERR_DSR_DOWN. Any other code gives
        // ERR_COMM_TX.
        switch (retVal)
        {
            case 0x81:
            case 0x86:
            case 0x8E:
                HandleHWNotResponding();
                SetDSRDown(2, "HW not responding.");
                string errorLog = $"SendMessage RP1210_SendMessage returned: {retVal}";
                log.State(errorLog);
                return ReturnCode.ERR_DSR_DOWN;
            case 0xD1:
                string stateMessage = $"SendMessage RP1210_SendMessage returned: {retVal}";
                log.State(stateMessage);
                return ReturnCode.ERR_DSR_DOWN;
            default:
                return ReturnCode.ERR_COMM_TX;
        }

    }

    /// <summary>
    /// Moves to DISCONNECTING and wakes the connection thread, which suspends the connection,
    /// switches to CONNECTING and retries until the settings apply. m_Connected is reset first, so
    /// the port thread reacts only to the new connect.
    /// </summary>
    protected void Reconnect()
    {
        SetState(State.DISCONNECTING);

        m_Connected.Reset();

        ResumeConnectionThread();
    }

    /// <summary>
    /// Array-based overload: wraps the raw bytes and priority in a send message and runs the main
    /// SendReceive. The answer is copied out only on success; otherwise the out buffers are left
    /// untouched.
    /// </summary>
    public override ReturnCode SendReceive(J1587.Common.MailboxFilter.Filter[] pFilter, byte uchNumberOfFilters,
        byte[] puchInData, byte uchInDataLength, byte uchPriority, ComProps comProps, ref byte[] puchOutData,
        ref byte puchOutDataLength)
    {
        var sendMessage = new J1587SendMessage(puchInData, uchPriority);

        ReturnCode retCode = SendReceive(sendMessage, comProps.sendTimeout, pFilter, uchNumberOfFilters,
            comProps.receiveTimeout, out var receiveMessage);

        if (retCode == ReturnCode.NO_ERROR)
        {
            puchOutData = receiveMessage.Message;
            puchOutDataLength = receiveMessage.Length;
        }

        return retCode;
    }

    /// <summary>
    /// Single-filter overload that passes the filter as a one-element array.
    /// </summary>
    public override ReturnCode SendReceive(J1587SendMessage sendMessage, uint sendTimeout, J1587.Common.MailboxFilter mailboxFilter, uint receiveTimeout, out J1587ReceiveMessage mailboxMessage)
    {
        return SendReceive(sendMessage, sendTimeout, [mailboxFilter.filter], 1, receiveTimeout, out mailboxMessage);
    }

    /// <summary>
    /// Sends one request and waits for its answer on the dedicated mailbox. The mailbox count and
    /// filters are reset before sending so nothing from an earlier call applies, and the answer
    /// count of 1 lets SendMessage set the mailbox count.
    /// </summary>
    public override ReturnCode SendReceive(J1587SendMessage InSendMessage, uint ulSendTimeout,
        J1587.Common.MailboxFilter.Filter[] pMailboxFilter, byte uchNumberOfMailboxFilters, uint ulReceiveTimeout, out J1587ReceiveMessage MailboxMessage)
    {
        MailboxMessage = null;

        if (!DSRHandler.Instance.OkToSend())
        {
            return ReturnCode.ERR_DSR_DOWN;
        }

        MailboxSetCount(uchSendReceiveMailbox, 0);

        MailBoxClearFilters(uchSendReceiveMailbox);
        for (int i = 0; i < uchNumberOfMailboxFilters; i++)
        {
            J1587.Common.MailboxFilter.Filter filter = pMailboxFilter[i];
            MailBoxAddFilter(uchSendReceiveMailbox, ref filter);
        }

        InSendMessage.MailboxNumber = uchSendReceiveMailbox;
        InSendMessage.NumberOfWantedAnswers = 1;

        ReturnCode retCode = SetSendTimeout(InSendMessage, ulSendTimeout);
        if (retCode != ReturnCode.NO_ERROR)
        {
            return retCode;
        }

        retCode = SendMessage(InSendMessage);
        // The timeout flag is cleared after each send, whatever the result.
        m_csTimeoutIsSet = false;

        if (retCode == ReturnCode.NO_ERROR)
        {
            // Answers stamped earlier than the last echoed send are discarded and the next one is
            // awaited. For example, with m_ulLastSendTime at 5000, a reply stamped 4990 is skipped
            // and one stamped 5010 is returned.
            do
            {
                try
                {
                    // The uint timeout is cast to int, so uint.MaxValue becomes -1, which Wait
                    // treats as infinite. Each pass of the loop waits the full receive timeout
                    // again.
                    if (m_hSendReceiveSemaphore.Wait((int)ulReceiveTimeout))
                    {
                        retCode = MailboxGetNextMessage(uchSendReceiveMailbox, out MailboxMessage);
                    }
                    else
                    {
                        return ReturnCode.ERR_COMM_RX_TIMEOUT;
                    }
                }
                catch (AbandonedMutexException me)
                {
                    const string text =
                        "PortRP1210 SendReceive:{0}";
                    log.Error(text, 128);
                    log.Error(me);
                    return ReturnCode.ERRAPCIPLUS_OTHERS;
                }
                catch (Exception e)
                {
                    const string text =
                        "PortRP1210 SendReceive:{0}";
                    log.Error(text, uint.MaxValue);
                    log.Error(e);
                    return ReturnCode.ERRAPCIPLUS_OTHERS;
                }
            } while (m_ulLastSendTime > MailboxMessage.TimeStamp);

            return ReturnCode.NO_ERROR;
        }

        return retCode;
    }

    /// <summary>
    /// The baud rate cannot be changed through this port.
    /// </summary>
    public override ReturnCode ChangeBaudRate(uint ulBaudRate)
    {
        return ReturnCode.ERR_PARAM;
    }


    /// <summary>
    /// Each RP1210_* wrapper looks up the Rp1210Connection on the connection's info at call time,
    /// throws Rp1210Exception when it is absent, and wraps any driver exception in one. The client
    /// id is not used, since the connection already identifies the client, and the notify flag is
    /// not forwarded.
    /// </summary>
    public virtual short RP1210_SendMessage(short nClientID, byte[] pchClientMessage, short nMessageSize, short nNotifyStatusOnTx,
                                    short nBlockOnSend)
    {
        Rp1210Connection? rp1210Connection = (m_TheRP1210!.Info as Rp1210Info)?.Carrier as Rp1210Connection;
        if (rp1210Connection == null)
        {
            throw new Rp1210Exception(Rp1210Function.SendMessage, m_TheRP1210.Adapter, Rp1210ConnectionIsNullMessage);
        }

        try
        {
            return rp1210Connection.SendMessage(pchClientMessage, nMessageSize, nBlockOnSend);
        }
        catch (Exception ex)
        {
            throw new Rp1210Exception(Rp1210Function.SendMessage, m_TheRP1210.Adapter, ex);
        }
    }

    /// <summary>
    /// Returns the driver's read result cut to short: a positive byte count, 0 for nothing, or a
    /// negative value whose absolute value ReceiveThread treats as an error code.
    /// </summary>
    public virtual short RP1210_ReadMessage(short nClientID, byte[] pchAPIMessage, short nBufferSize, short nBlockOnRead)
    {
        Rp1210Connection? rp1210Connection = (m_TheRP1210!.Info as Rp1210Info)?.Carrier as Rp1210Connection;
        if (rp1210Connection == null)
        {
            throw new Rp1210Exception(Rp1210Function.ReadMessage, m_TheRP1210.Adapter, Rp1210ConnectionIsNullMessage);
        }

        try
        {
            return (short)rp1210Connection.ReadMessage(pchAPIMessage, nBufferSize, nBlockOnRead);
        }
        catch (Exception ex)
        {
            throw new Rp1210Exception(Rp1210Function.ReadMessage, m_TheRP1210.Adapter, ex);
        }
    }

    /// <summary>
    /// Connect and disconnect do nothing and report 0; connection setup and teardown go through
    /// IConnection instead.
    /// </summary>
    public virtual short RP1210_ClientConnect(int hwnd, short nDeviceID, byte[] pchProtocol, int lTxBufferSize,
        int lRcvBufferSize, short nIsAppPacketingIncomingMsgs)
    {
        return 0;
    }

    public virtual short RP1210_ClientDisconnect(short nClientID)
    {
        return 0;
    }

    public virtual short RP1210_SendCommand(short nCommandNumber, short nClientID, byte[] pchClientCommand,
        short nMessageSize)
    {
        Rp1210Connection? rp1210Connection = (m_TheRP1210!.Info as Rp1210Info)?.Carrier as Rp1210Connection;
        if (rp1210Connection == null)
        {
            throw new Rp1210Exception(Rp1210Function.SendCommand, m_TheRP1210.Adapter, Rp1210ConnectionIsNullMessage);
        }

        try
        {
            return rp1210Connection.SendCommand(nCommandNumber, pchClientCommand, nMessageSize);
        }
        catch (Exception ex)
        {
            throw new Rp1210Exception(Rp1210Function.SendCommand, m_TheRP1210.Adapter, ex);
        }
    }

    /// <summary>
    /// Reads the version strings from the adapter object rather than from the connection.
    /// </summary>
    public virtual void RP1210_ReadVersion(out string pchDLLMajorVersion,out string pchDLLMinorVersion,out string pchAPIMajorVersion, out string pchAPIMinorVersion)
    {
        Rp1210Adapter rp1210Adapter = m_TheRP1210!.Adapter as Rp1210Adapter;

        try
        {
            rp1210Adapter.ReadVersion(out pchDLLMajorVersion, out pchDLLMinorVersion, out pchAPIMajorVersion, out pchAPIMinorVersion);
        }
        catch (Exception ex)
        {
            throw new Rp1210Exception(Rp1210Function.ReadVersion, m_TheRP1210.Adapter, ex);
        }

    }

    public virtual short RP1210_GetErrorMsg(short nErrorCode, out string pchDescription)
    {
        Rp1210Adapter rp1210Adapter = m_TheRP1210!.Adapter as Rp1210Adapter;
        Rp1210Connection? rp1210Connection = (m_TheRP1210.Info as Rp1210Info)?.Carrier as Rp1210Connection;

        try
        {
            return rp1210Adapter.GetErrorMsg(nErrorCode, out pchDescription);
        }
        catch (Exception ex)
        {
            throw new Rp1210Exception(Rp1210Function.GetErrorMsg, m_TheRP1210.Adapter, ex);
        }
    }

    /// <summary>
    /// The block flag is forwarded but the info size is not, so the connection decides the size of
    /// the returned array.
    /// </summary>
    public virtual short RP1210_GetHardwareStatus(short nClientID, out byte[] pchClientInfo, short nInfoSize,
                short nBlockOnRequest)
    {
        Rp1210Connection? rp1210Connection = (m_TheRP1210!.Info as Rp1210Info)?.Carrier as Rp1210Connection;
        if (rp1210Connection == null)
        {
            throw new Rp1210Exception(Rp1210Function.GetHardwareStatus, m_TheRP1210.Adapter, Rp1210ConnectionIsNullMessage);
        }

        try
        {
            return rp1210Connection.GetHardwareStatus(out pchClientInfo, nBlockOnRequest);
        }
        catch (Exception ex)
        {
            throw new Rp1210Exception(Rp1210Function.GetHardwareStatus, m_TheRP1210.Adapter, ex);
        }
    }


    /// <summary>
    /// Reports key on (1) without a driver call while messages keep arriving. For example, with the
    /// last message at tick 10000 and now 10150, the gap is within DSR_TIMEOUT of 200, so 1 is
    /// returned. Otherwise it makes a blocking hardware-status query and returns bit 0 of the first
    /// byte, and a failing query counts as key off.
    /// </summary>
    public virtual short GetKeyState()
    {
        byte[] pchClientInfo = new byte[16];

        if (Helper.GetTickCount() < m_lastSystemTime + DSR_TIMEOUT)
        {
            return 1;
        }

        if (RP1210_GetHardwareStatus(m_nClient, out pchClientInfo, 16, 1) == 0)
        {
            if (Convert.ToBoolean(pchClientInfo[0] & 1))
            {
                return 1;
            }
            return 0;
        }

        return 0;
    }

    /// <summary>
    /// Suspend and resume only reset or set the run event. A worker notices at its next WaitAny, at
    /// most about a second later, after finishing its current pass.
    /// </summary>
    private void SuspendConnectionThread()
    {
        connectionThreadRun.Reset();
    }

    protected void ResumeConnectionThread()
    {
        connectionThreadRun.Set();
    }

    private void SuspendPortThread()
    {
        portThreadRun.Reset();
    }

    protected void ResumePortThread()
    {
        portThreadRun.Set();
    }

    protected void SuspendHwStatusThread()
    {
        hwStatusThreadRun.Reset();
    }

    protected void ResumeHwStatusThread()
    {
        hwStatusThreadRun.Set();
    }

    private void SuspendReceiveThread()
    {
        receiveThreadRun.Reset();
    }

    protected void ResumeReceiveThread()
    {
        receiveThreadRun.Set();
    }

    /// <summary>
    /// Moves to OPEN_DSROFF and wakes the connection thread. That thread's default case then polls
    /// DSRHandler every 100 ms until DSR is back and raises m_Connected.
    /// </summary>
    public virtual void HandleHWNotResponding()
    {
        SetState(State.OPEN_DSROFF);

        m_Connected.Reset();

        ResumeConnectionThread();
    }

    #region PrivateMethods
    /// <summary>
    /// Reports the largest possible input queue size rather than a measured one.
    /// </summary>
    protected override uint GetInqueSize()
    {
        return uint.MaxValue;
    }

    /// <summary>
    /// Logs the transition and stores it. No transition is refused, and the assignment takes no
    /// lock.
    /// </summary>
    protected virtual void SetState(State newState)
    {
        switch (newState)
        {
            case State.OPEN:
                Helper.APCIDEBUG("\n\rNew state: Open\n\r");
                break;
            case State.CONNECTING:
                Helper.APCIDEBUG("\n\rNew state: Connecting\n\r");
                break;
            case State.DISCONNECTING:
                Helper.APCIDEBUG("\n\rNew state: Disconnecting\n\r");
                break;
            case State.OPEN_DSROFF:
                Helper.APCIDEBUG("\n\rNew state: Open DSR Off\n\r");
                break;
            case State.CONNECTING_CANTSETMODE:
                Helper.APCIDEBUG("\n\rNew state: Connecting can't set mode\n\r");
                break;
            default:
                Helper.APCIDEBUG("\n\rNew state: Unknown state! Really BAD!\n\r");
                break;
        }

        CurrentState = newState;
    }

    /// <summary>
    /// Empty hook that the receive thread calls on each pass while in OPEN_DSROFF; a derived class
    /// can override it.
    /// </summary>
    protected virtual void CheckKey()
    {
    }

    /// <summary>
    /// Appends the two's complement of the byte sum, so the message plus its checksum adds to zero
    /// modulo 256. For example, data 0x80 and 0x54 sum to 0xD4, the checksum is 0x2C, and 0xD4 +
    /// 0x2C = 0x100. The byte accumulator wraps, which gives the modulo.
    /// </summary>
    protected void AddChecksum(J1587SendMessage sMessage)
    {
        byte checksum = 0x00;

        for (var i = 0; i < sMessage.Length; i++)
        {
            checksum += sMessage.MessageData[i];
        }

        sMessage.Add((byte)(0x100 - checksum));
    }

    /// <summary>
    /// Recomputes the checksum over every byte but the last and stores the outcome in CsOk as well
    /// as returning it. Messages under three bytes are marked bad without being summed.
    /// </summary>
    protected bool CheckReceivedChecksum(J1587ReceiveMessage sMessage)
    {
        byte checksum = 0x00;

        if (sMessage.Length < 3)
        {
            sMessage.CsOk = 0;
            return sMessage.CsOk == 1;
        }

        for (var i = 0; i < sMessage.Length - 1; i++)
        {
            checksum += sMessage.Message[i];
        }

        checksum = (byte)(0x100 - checksum);

        if (checksum == sMessage.Message[sMessage.Length - 1])
        {
            sMessage.CsOk = 1;
        }
        else
        {
            sMessage.CsOk = 0;
        }

        return sMessage.CsOk == 1;
    }

    /// <summary>
    /// Turns one raw read into a J1587ReceiveMessage. Bytes 0 to 3 are a big-endian timestamp, byte
    /// 4 is the echo flag, and the rest is the payload including its checksum. Reads of five bytes
    /// or fewer carry no payload and are logged and dropped.
    /// </summary>
    protected void AddMessageToMailboxes(short messageLengt, byte[] RecMessage)
    {
        if (messageLengt <= TimeStampAndEchoSize)
        {
            var messageAsString = string.Join(", ", RecMessage.Take(messageLengt));
            log.Error("Message size is {0}: {1}", messageLengt, messageAsString);
            return;
        }

        var receivedMessage = new J1587ReceiveMessage();
        var payload = new byte[messageLengt - TimeStampAndEchoSize];
        receivedMessage.Length = (byte)(messageLengt - TimeStampAndEchoSize);
        Array.Copy(RecMessage, TimeStampAndEchoSize, payload, 0, receivedMessage.Length);
        receivedMessage.Message = payload;

        // For example, bytes 00 00 01 F4 give 500. A value lower than the previous one is taken as
        // a 32-bit wraparound and carries into the high word.
        uint ulCurrentTimeLow = (uint)RecMessage[0] * (uint)16777216 + (uint)RecMessage[1] * (uint)65536 +
                                (uint)RecMessage[2] * (uint)256 + (uint)RecMessage[3];
        if (ulCurrentTimeLow < m_ulLastMessageTimeLow)
        {
            m_ulLastMessageTimeHigh++;
        }

        m_ulLastMessageTimeLow = ulCurrentTimeLow;

        // With a weight other than 1000, the full 64-bit count is multiplied by the weight,
        // divided by 1000 and cut to 32 bits; for example, weight 1 and count 5000 give 5. At 1000
        // the low word is used unscaled.
        if (m_lTimeStampWeight != 1000)
        {
            var temp = (((ulong)m_ulLastMessageTimeHigh << 32) + m_ulLastMessageTimeLow) * (uint)m_lTimeStampWeight;
            receivedMessage.TimeStamp = (uint)(temp / 1000);
        }
        else
        {
            receivedMessage.TimeStamp = ulCurrentTimeLow;
        }

        CheckReceivedChecksum(receivedMessage);

        // A set echo byte marks a message this port sent; its timestamp becomes m_ulLastSendTime
        // for SendReceive.
        if (RecMessage[TimeStampAndEchoSize - 1] > 0)
        {
            m_ulLastSendTime = receivedMessage.TimeStamp;
        }

        PutMessageToMailboxes(receivedMessage);
        // Refreshes the tick that GetKeyState compares against DSR_TIMEOUT.
        m_lastSystemTime = Helper.GetTickCount();
    }

    #endregion

    #region Threads

    /// <summary>
    /// Reads messages as long as the run event stays set and the state is OPEN, blocking in the
    /// driver read between messages. A driver exception, or most negative results, suspends the
    /// thread until something resumes it, such as the port thread on reconnect.
    /// </summary>
    protected void ReceiveThread(object portObject)
    {
        var port = (PortRP1210)portObject;
        short recLen;
        // The 1024-byte buffer is larger than the 260 bytes accepted, so an oversize read is
        // logged rather than overrunning the buffer.
        byte[] rxbuffer = new byte[1024];

        Helper.APCIDEBUG("ReadThread Started\n\r");
        WaitHandle[] handles = [port.m_KillThread, port.receiveThreadRun];
        bool suspendLogged = true;

        for (; ; )
        {
            int signal = WaitHandle.WaitAny(handles, 1000);

            // A timeout means the thread is suspended; the flag makes the next resume log once.
            if (signal == WaitHandle.WaitTimeout)
            {
                suspendLogged = true;
                continue;
            }

            if (signal != 0 & suspendLogged)
            {
                Helper.APCIDEBUG("Resuming ReceiveThread\n\r");
                suspendLogged = false;
            }

            switch (signal)
            {
                case 0:
                    Helper.APCIDEBUG("ReceiveThread Exit(2)\n\r");
                    return;
                default:
                    if (State.OPEN == port.CurrentState)
                    {
                        try
                        {
                            // nBlockOnRead of 1 makes the read wait in the driver, so this loop is
                            // paced by incoming traffic.
                            recLen = port.RP1210_ReadMessage(port.m_nClient, rxbuffer, 1024, 1);
                        }
                        catch (Rp1210Exception rpex)
                        {
                            Helper.APCIDEBUG($"ReadThread. ReadMessage failed: {rpex.Message}\n\r");
                            port.SuspendReceiveThread();
                            continue;
                        }

                        // Zero-length reads are logged, and the loop reads again.
                        if (recLen == 0)
                        {
                            Helper.APCIDEBUG("ReceivedMessage length = 0\n\r");
                        }
                        else if (recLen > 0)
                        {
                            //Allocate MAX_MESSAGE_LENGTH+TimeStampAndEchoSize as a buffer to prevent thr rec thread terminating. 
                            if (recLen <= MAX_MESSAGE_LENGTH_MAILBOX + (TimeStampAndEchoSize))
                            {
                                port.AddMessageToMailboxes(recLen, rxbuffer);
                            }
                            else
                            {
                                Helper.APCIDEBUG($"ReceivedMessage too long. Length = {recLen}\n\r");
                            }
                        }
                        else
                        {
                            // 0x8B and 0xD5 keep reading. 0x8E raises m_HWNotResponding for the
                            // port thread and suspends reading, and any other code also suspends
                            // unless it is 0x8D.
                            switch (Math.Abs(recLen))
                            {
                                case 0x8B:
                                case 0xD5:
                                    continue;
                                case 0x8E:
                                    port.m_HWNotResponding.Set();
                                    Helper.APCIDEBUG($"ReadThread. Got {Math.Abs(recLen)}\n\r");
                                    if (Math.Abs(recLen) != 0x8D)
                                    {
                                        Helper.APCIDEBUG("Suspending ReadThread\n\r");
                                        port.SuspendReceiveThread();
                                    }

                                    continue;
                                default:
                                    Helper.APCIDEBUG($"ReadThread. Got {Math.Abs(recLen)}\n\r");
                                    if (Math.Abs(recLen) != 0x8D)
                                    {
                                        Helper.APCIDEBUG("Suspending ReadThread\n\r");
                                        port.SuspendReceiveThread();
                                    }

                                    continue;
                            }
                        }
                    }
                    else if (State.OPEN_DSROFF == port.CurrentState)
                    {
                        port.CheckKey();
                    }

                    break;
            }
        }
    }

    /// <summary>
    /// Acts on CurrentState each time its run event is set. CONNECTING resumes the connection and
    /// applies settings, DISCONNECTING suspends it and steps back to CONNECTING, OPEN parks the
    /// thread, and the remaining states except CLOSING poll DSR. On kill it closes the connection
    /// itself before it exits.
    /// </summary>
    protected static void ConnectionThread(IConnection connection, object portObject)
    {
        var port = (PortRP1210)portObject;
        Helper.APCIDEBUG("ConnectionThread Started\n\r");
        WaitHandle[] handles = [port.m_KillThread, port.connectionThreadRun];
        bool suspendLogged = true;

        for (; ; )
        {
            int signal = WaitHandle.WaitAny(handles, 1000);

            if (signal == WaitHandle.WaitTimeout)
            {
                suspendLogged = true;
                continue;
            }

            if (signal != 0 & suspendLogged)
            {
                Helper.APCIDEBUG("Resuming ConnectionThread\n\r");
                suspendLogged = false;
            }

            switch (port.CurrentState)
            {
                case State.CONNECTING:
                    Helper.APCIDEBUG("ConnectionThread: Trying to connect.\n\r");
                    bool again = false;
                    try
                    {
                        ((Rp1210Info)port.m_TheRP1210!.Info).ResumeAndApplySettings();
                        // Success raises m_Connected for the port thread and parks this thread;
                        // any exception leads to a retry after 100 ms.
                        port.m_Connected.Set();
                        Helper.APCIDEBUG("Suspending ConnectionThread (Connected)\n\r");
                        port.SuspendConnectionThread();
                    }
                    catch (Exception)
                    {
                        Helper.APCIDEBUG($"ConnectionThread: Could not connect. ret={port.m_nClient}\n\r");
                        again = true;
                    }

                    if (!again) { break; }

                    Thread.Sleep(100);
                    break;
                case State.DISCONNECTING:
                    Helper.APCIDEBUG("ConnectionThread Call: RP1210_ClientDisconnect\n\r");
                    port.m_TheRP1210!.Suspend();
                    port.SetState(State.CONNECTING);
                    Thread.Sleep(250);
                    break;
                case State.OPEN:
                    port.SuspendConnectionThread();
                    Helper.APCIDEBUG("Suspending ConnectionThread\n\r");
                    break;
                case State.CLOSING:
                    break;
                // OPEN_DSROFF and CONNECTING_CANTSETMODE land here. DSRHandler is asked for the
                // status, and DSR 1 ends the wait just as a successful connect does.
                default:
                    ComStatus connectStatus = new();
                    DSRHandler.Instance.GetCommunicationStatus(connection, GetHWStatusBlockingMode, ref connectStatus);

                    if (connectStatus.currentDsrStatus == 1)
                    {
                        port.m_Connected.Set();
                        Helper.APCIDEBUG("Suspending ConnectionThread (HW status OK)\n\r");
                        port.SuspendConnectionThread();
                    }
                    else
                    {
                        Thread.Sleep(100);
                    }
                    break;
            }

            Helper.APCIDEBUG("ConnectionThread Checking KillEvent ...\n\r");

            // The state switch still runs once on the kill pass; because Close sets CLOSING first,
            // that pass does nothing.
            if (signal == 0)
            {
                break;
            }
        }

        Helper.APCIDEBUG("ConnectionThread ClientDisconnect.\n\r");

        Helper.APCIDEBUG("ConnectionThread Exit\n\r");

        port.m_TheRP1210!.Close();
    }

    /// <summary>
    /// Blocks with no timeout on five events and serves the lowest signalled index first, so the
    /// kill event at index 4 is handled only after any pending connect or not-responding event.
    /// Index 1 returns the state to OPEN, and index 0 does nothing.
    /// </summary>
    protected static void PortThread(object portObject)
    {
        var port = (PortRP1210)portObject;
        WaitHandle[] handles = new WaitHandle[5];
        handles[0] = port.m_SendRequest;
        handles[1] = port.m_SendComplete;
        handles[2] = port.m_Connected;
        handles[3] = port.m_HWNotResponding;
        handles[4] = port.m_KillThread;

        Helper.APCIDEBUG("PortThread Started\n\r");

        for (; ; )
        {
            switch (WaitHandle.WaitAny(handles, -1))
            {
                case 0:
                    break;
                case 1:
                    port.SetState(State.OPEN);

                    break;
                case 2:
                    Helper.APCIDEBUG("PortThread: Got Connected signal.\n\r");
                    port.SetState(State.OPEN);
                    // Resetting the manual-reset event keeps it from firing again on the next
                    // wait.
                    port.m_Connected.Reset();
                    port.ResumeReceiveThread();
                    port.ResumeHwStatusThread();
                    // call the CB with a 0 (we're connected)
                    port.m_StatusCallback?.Invoke(0, port.m_nClient);
                    break;
                case 3:
                    Helper.APCIDEBUG("PortThread: Got HWNotResponding signal.\n\r");
                    // Reset before recovery for the same reason, so that one not-responding signal
                    // is handled once.
                    port.m_HWNotResponding.Reset();
                    DSRHandler.Instance.SetDsrHasBeenDown(true);
                    DSRHandler.Instance.SetDsrHasBeenDownLogin(true);
                    port.HandleHWNotResponding();
                    // call the CB with  a 1 (we're disconnected)
                    port.m_StatusCallback?.Invoke(1, -1);
                    break;
                case 4:
                    Helper.APCIDEBUG("PortThread: Got KillThread signal.\n\r");
                    port.m_StatusCallback?.Invoke(2, -1);
                    return;
            }
        }
    }

    /// <summary>
    /// Picks the polling routine once at start from DSRHandler's vehicle-power setting. Both paths
    /// end in BlockingRP1210GetHwStatus unless a derived class overrides
    /// PollVehiclePowerForHwStatus.
    /// </summary>
    protected static void HWStatusThread(object portObject)
    {
        var port = (PortRP1210)portObject;

        if (DSRHandler.Instance.GetTreatVehiclePowerAsDsr())
        {
            port.PollVehiclePowerForHwStatus();
        }
        else
        {
            port.BlockingRP1210GetHwStatus();
        }
    }
    #endregion

    #region Cannot test
    protected virtual void PollVehiclePowerForHwStatus()
    {
        BlockingRP1210GetHwStatus();
    }
    #endregion

    /// <summary>
    /// Polls the hardware status about every 100 ms while its run event is set. Statuses that
    /// report key state update DSR directly and keep polling whatever the port state. For any other
    /// status, or on an exception, the thread suspends itself once the state has left OPEN and
    /// OPEN_DSROFF.
    /// </summary>
    protected virtual void BlockingRP1210GetHwStatus()
    {
        Helper.APCIDEBUG("HWStatusThread Started\n\r");
        WaitHandle[] handles = [m_KillThread, hwStatusThreadRun];
        bool suspendLogged = true;

        for (; ; )
        {
            int signal = WaitHandle.WaitAny(handles, 1000);

            if (signal == WaitHandle.WaitTimeout)
            {
                suspendLogged = true;
                continue;
            }

            if (signal != 0 & suspendLogged)
            {
                Helper.APCIDEBUG("Resuming HWStatusThread\n\r");
                suspendLogged = false;
            }

            Helper.APCIDEBUG("HWStatusThread Checking KillEvent ...\n\r");

            if (signal == 0)
            {
                Helper.APCIDEBUG("HWStatusThread Exit\n\r");
                return;
            }

            try
            {
                Thread.Sleep(100);

                // The break leaves the loop, so the thread ends here without waiting for the kill
                // event.
                if (m_TheRP1210!.Info == null)
                {
                    Helper.APCIDEBUG($"HWStatusThread Exit, Connection Closed\n\r");
                    break;
                }

                if (m_TheRP1210!.GetHardwareStatus() is IHardwareStatusWithKeyOn hwStatus)
                {
                    if (!hwStatus.IsKeyOn)
                    {
                        // Key off records reason 0, and continue skips the state check below.
                        SetDSRDown(0, "Key Off");
                        continue;
                    }
                    DSRHandler.Instance.SetLastKnownDsr(true);
                    continue;
                }

                if (CurrentState is not (State.OPEN or State.OPEN_DSROFF))
                {
                    SuspendHwStatusThread();
                }
            }
            catch (Exception)
            {
                if (CurrentState is not (State.OPEN or State.OPEN_DSROFF))
                {
                    SuspendHwStatusThread();
                }
            }
        }
    }

    /// <summary>
    /// Returns the connection, which is null after Close despite the null-forgiving operator.
    /// </summary>
    public override IConnection GetPortConnection()
    {
        return m_TheRP1210!;
    }
}
