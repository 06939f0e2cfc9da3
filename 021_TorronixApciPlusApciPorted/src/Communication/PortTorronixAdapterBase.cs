/*
 * Drives a Torronix RP1210 adapter on top of PortRP1210. It sends EOL-mode and baud-rate commands
 * through RP1210_SendCommand, and turns hardware-status or vehicle-power reads into the DSR fields
 * of a ComStatus. Every command sorts its result the same way: zero is success, 142 or 453 tear
 * the connection down through HandleHWNotResponding, 143 or 144 only log, and any other code logs
 * and tears down. Losing the adapter moves the port to DISCONNECTING, while a key-off moves it to
 * OPEN_DSROFF. Status queries choose their source on each call from DSRHandler's vehicle-power
 * setting, while a background polling loop feeds vehicle power into DSRHandler.
 */
using System;
using System.Threading;
using Torronix.ApciPlus.ApciWrapper;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Utilities;
using static Torronix.ApciPlus.ApciWrapper.Apci;

namespace Torronix.ApciPlus.ApciPorted.Communication;

internal partial class PortTorronixAdapterBase : PortRP1210
{
    /// <summary>First byte of the baud rate command: change at once, as BaudrateChangeOccation numbers it.</summary>
    private const byte CHANGE_BAUD_NOW = (byte)Rp1210.BaudrateChangeOccation.ChangeBaudNow;

    /// <summary>
    /// Set by EnterEOLMode and LeaveEOLMode before the command is sent, so it holds the last
    /// requested mode whether or not the adapter accepted it.
    /// </summary>
    protected bool m_bEOLStatus;

    protected int SleepTimePollingThread;

    /// <summary>
    /// Opens the port as PortRP1210 does and, once open, reports the adapter's DLL, API and
    /// firmware versions. The recommended firmware version has no source here and stays as given.
    /// </summary>
    public PortTorronixAdapterBase(IConnection connection, System.Text.StringBuilder pszRP1210DllVersion,
        System.Text.StringBuilder pszRP1210APIVersion, System.Text.StringBuilder pszCurrentFWVersion,
        System.Text.StringBuilder pszRecommendedFWVersion, out ReturnCode uchRet)
        : base(connection, out uchRet)
    {
        // The condition short-circuits, so the versions are appended only when the base open
        // succeeded, the carrier is an RP1210 connection and ReadDetailedVersion returns 0.
        // Otherwise the builders stay untouched and uchRet passes out as the base set it.
        if (uchRet == ReturnCode.OK && connection.Info.Carrier is Rp1210.IRp1210Connection rp1210Connection &&
            rp1210Connection.ReadDetailedVersion(out var apiVersion, out var dllVersion, out var fwVersion) == 0)
        {
            // Append keeps any text already in the caller's builders and adds the version after
            // it.
            pszRP1210DllVersion.Append(dllVersion);
            pszRP1210APIVersion.Append(apiVersion);
            pszCurrentFWVersion.Append(fwVersion);
        }
    }

    public override ReturnCode EnterEOLMode()
    {
        // Only OPEN is accepted. OPEN_DSRON, OPEN_DSROFF and every other state return 1 without
        // sending anything or touching m_bEOLStatus.
        if (State.OPEN != CurrentState)
        {
            return (ReturnCode)1;
        }
        // The same two-byte payload goes to command 14 in LeaveEOLMode, except that there the
        // second byte is 0 instead of 1.
        byte[] data = new byte[2] { 1, 1 };
        m_bEOLStatus = true;
        uint rp1210ReturnCode = (uint)RP1210_SendCommand(14, m_nClient, data, 2);
        if (0u == rp1210ReturnCode)
        {
            return (ReturnCode)0;
        }
        // 142 and 453 return 1, the same code a port that is not open gets, and the port is torn
        // down first.
        if (142 == rp1210ReturnCode || 453 == rp1210ReturnCode)
        {
            log.State("RP1210_SendCommand EnterEOL returned {0}", rp1210ReturnCode);
            HandleHWNotResponding();
            return (ReturnCode)1;
        }
        // 143 and 144 map to 180 and leave the connection state as it was.
        if (143 == rp1210ReturnCode || 144 == rp1210ReturnCode)
        {
            log.Error("Module 15002:0001:{0}", rp1210ReturnCode);
            return (ReturnCode)180;
        }
        // Any other nonzero code is logged with suffix 0002, drops the connection and returns 255.
        log.Error("Module 15002:0002:{0}", rp1210ReturnCode);
        HandleHWNotResponding();
        return (ReturnCode)255;
    }

    public override ReturnCode LeaveEOLMode()
    {
        if (State.OPEN != CurrentState)
        {
            return (ReturnCode)1;
        }
        byte[] data = new byte[2] { 1, 0 };
        m_bEOLStatus = false;
        uint rp1210ReturnCode = (uint)RP1210_SendCommand(14, m_nClient, data, 2);
        if (0u == rp1210ReturnCode)
        {
            return (ReturnCode)0;
        }
        if (142 == rp1210ReturnCode || 453 == rp1210ReturnCode)
        {
            log.State("RP1210_SendCommand LeaveEOL returned {0}", rp1210ReturnCode);
            HandleHWNotResponding();
            return (ReturnCode)1;
        }
        if (143 == rp1210ReturnCode || 144 == rp1210ReturnCode)
        {
            log.Error("Module 15003:0001:{0}", rp1210ReturnCode);
            return (ReturnCode)180;
        }
        log.Error("Module 15003:0002:{0}", rp1210ReturnCode);
        HandleHWNotResponding();
        return (ReturnCode)255;
    }

    /// <summary>
    /// Unlike the EOL methods, this does not check CurrentState before sending.
    /// </summary>
    public override ReturnCode ChangeBaudRate(uint ulBaudrate)
    {
        byte[] data = new byte[2];
        data[0] = CHANGE_BAUD_NOW;
        // Maps the rate to the second payload byte, and the codes are not in rate order: 14400 is
        // 5, after 115200's 4. For example, 57600 sends {CHANGE_BAUD_NOW, 3}.
        switch (ulBaudrate)
        {
            case 9600u:
                data[1] = 0;
                break;
            case 14400u:
                data[1] = 5;
                break;
            case 19200u:
                data[1] = 1;
                break;
            case 38400u:
                data[1] = 2;
                break;
            case 57600u:
                data[1] = 3;
                break;
            case 115200u:
                data[1] = 4;
                break;
            default:
                // An unsupported rate such as 4800 returns 219 before any command is sent.
                return (ReturnCode)219;
        }
        // Result codes are handled as in the EOL methods, logged under module 15005.
        uint rp1210ReturnCode = (uint)RP1210_SendCommand(305, m_nClient, data, 2);
        if (0u == rp1210ReturnCode)
        {
            return (ReturnCode)0;
        }
        if (142 == rp1210ReturnCode || 453 == rp1210ReturnCode)
        {
            log.State("RP1210_SendCommand Set1708BAUD returned {0}", rp1210ReturnCode);
            HandleHWNotResponding();
            return (ReturnCode)1;
        }
        if (143 == rp1210ReturnCode || 144 == rp1210ReturnCode)
        {
            log.Error("Module 15005:0001:{0}", rp1210ReturnCode);
            return (ReturnCode)180;
        }
        log.Error("Module 15005:0002:{0}", rp1210ReturnCode);
        HandleHWNotResponding();
        return (ReturnCode)255;
    }

    public override bool KeyOnOffSupported()
    {
        return false;
    }

    public override void HandleHWNotResponding()
    {
        // DSR is marked down with reason 2 first. The state is then assigned directly rather than
        // through SetState, m_Connected is reset, and the connection thread is resumed last, after
        // DISCONNECTING is already set.
        SetDSRDown(2u, "Not connected");
        CurrentState = State.DISCONNECTING;
        m_Connected.Reset();
        ResumeConnectionThread();
    }

    public void InternalGetCommunicationStatus(bool uchClear, ref ComStatus pComStatusStruct)
    {
        // OPEN_DSROFF reports DSR down and has-been-down without calling SetDSRDown again.
        if (CurrentState == State.OPEN_DSROFF)
        {
            pComStatusStruct.currentDsrStatus = 0;
            pComStatusStruct.dsrHasBeenDown = 1;
        }
        else
        {
            if (State.OPEN == CurrentState)
            {
                // The DSR source is chosen again on every call, so a change to the DSRHandler
                // setting takes effect on the next query.
                if (DSRHandler.Instance.GetTreatVehiclePowerAsDsr())
                {
                    GetCommunicationStatusFromVehiclePower(uchClear, ref pComStatusStruct);
                }
                else
                {
                    GetCommunicationStatusFromHwStatus(uchClear, ref pComStatusStruct);
                }
                return;
            }
            // Any state other than OPEN or OPEN_DSROFF reports DSR down and also records it
            // through SetDSRDown with reason 2.
            pComStatusStruct.currentDsrStatus = 0;
            pComStatusStruct.dsrHasBeenDown = 1;
            SetDSRDown(2u, "Not connected");
        }
    }

    protected void HandleKeyOFF()
    {
        // Unlike HandleHWNotResponding, this goes through SetState, lands in OPEN_DSROFF instead
        // of DISCONNECTING, and does not call SetDSRDown.
        SetState(State.OPEN_DSROFF);
        m_Connected.Reset();
        ResumeConnectionThread();
    }

    protected override void CheckKey()
    {
        try
        {
            // Only a status implementing IHardwareStatusWithKeyOn changes anything. Any other
            // status leaves the state and DSRHandler untouched.
            if (m_TheRP1210.GetHardwareStatus() is IHardwareStatusWithKeyOn hardwareStatusWithKeyOn)
            {
                DSRHandler.Instance.SetLastKnownDsr(hardwareStatusWithKeyOn.IsKeyOn);
                SetState(hardwareStatusWithKeyOn.IsKeyOn ? State.OPEN_DSRON : State.OPEN_DSROFF);
            }
        }
        catch (Rp1210Exception ex)
        {
            // Only error code 142 drops the connection. Any other Rp1210Exception is swallowed and
            // the state stays as it was.
            if (142 == (int)ex.ErrorCode)
            {
                HandleHWNotResponding();
            }
        }
    }

    protected short GetVehiclePower(out TorronixAdapterPowerState ups)
    {
        ups = TorronixAdapterPowerState.PowerUnknown;
        // The read runs under csDSRState, the same lock the status methods hold while clearing the
        // has-been-down flag.
        using (csDSRState.EnterScope())
        {
            // A status without IHardwareStatusVehiclePower yields PowerUnknown, which the callers
            // treat like PowerOff.
            if (m_TheRP1210.GetHardwareStatus() is IHardwareStatusVehiclePower hardwareStatusVehiclePower)
            {
                ups = (hardwareStatusVehiclePower.VehiclePower ? TorronixAdapterPowerState.PowerOn : TorronixAdapterPowerState.PowerOff);
            }
            else
            {
                ups = TorronixAdapterPowerState.PowerUnknown;
            }
        }
        return 0;
    }

    protected override void PollVehiclePowerForHwStatus()
    {
        Helper.APCIDEBUG("HWStatusThread Started\n\r");
        // Index 0 is the kill event and index 1 the run event. WaitAny reports the lowest signaled
        // index, so a kill request wins when both are set.
        WaitHandle[] waitHandles = new WaitHandle[2] { m_KillThread, hwStatusThreadRun };
        bool waitingForWakeup = true;
        while (true)
        {
            // WaitAny returns 258 (WaitHandle.WaitTimeout) when neither handle is signaled within
            // 1000 ms. The loop then waits again without polling, so a poll only follows a
            // signaled run event.
            int waitIndex = WaitHandle.WaitAny(waitHandles, 1000);
            if (258 == waitIndex)
            {
                waitingForWakeup = true;
                continue;
            }
            // waitingForWakeup only gates the resume message, so it prints once after a timeout
            // rather than on every pass.
            if (0 != waitIndex && waitingForWakeup)
            {
                Helper.APCIDEBUG("Resuming HWStatusThread\n\r");
                waitingForWakeup = false;
            }
            Helper.APCIDEBUG("HWStatusThread Checking KillEvent ...\n\r");
            if (0 == waitIndex)
            {
                Helper.APCIDEBUG("HWStatusThread Exit\n\r");
                return;
            }
            // GetVehiclePower always returns 0 here, so only a failed status read takes the branch
            // that suspends this thread.
            bool statusFailed = false;
            short powerResult = 0;
            TorronixAdapterPowerState ups = TorronixAdapterPowerState.PowerUnknown;
            try
            {
                powerResult = GetVehiclePower(out ups);
            }
            catch (Rp1210Exception ex)
            {
                statusFailed = true;
                if (142 == (int)ex.ErrorCode)
                {
                    HandleHWNotResponding();
                }
            }
            // PowerOn records DSR as up. PowerOff and PowerUnknown both go to SetDSRDown with
            // reason 3.
            if (!statusFailed && powerResult < 128)
            {
                if (ups == TorronixAdapterPowerState.PowerOn)
                {
                    DSRHandler.Instance.SetLastKnownDsr(isDSR: true);
                }
                else
                {
                    SetDSRDown(3u, "Power Off");
                }
            }
            else
            {
                // After a failed read, the thread suspends itself only outside OPEN and
                // OPEN_DSROFF. In those two states it keeps polling.
                if (CurrentState != State.OPEN && CurrentState != State.OPEN_DSROFF)
                {
                    SuspendHwStatusThread();
                }
            }
            // Adds a 100 ms pause between polls on top of the wait above.
            Thread.Sleep(100);
        }
    }

    protected void GetCommunicationStatusFromHwStatus(bool uchClear, ref ComStatus pComStatusStruct)
    {
        short Rp1210ReturnCode;
        // Reads 16 status bytes. Any nonzero return reports DSR down and passes reason 2 to
        // SetDSRDown, with the code in the description.
        if ((Rp1210ReturnCode = RP1210_GetHardwareStatus(m_nClient, out var ucHardwareStatus, 16, 0)) != 0)
        {
            log.State("GetCommunicationStatus: DSR = 0; RP1210_GetHardwareStatus returned {0}", Rp1210ReturnCode);
            pComStatusStruct.currentDsrStatus = 0;
            pComStatusStruct.dsrHasBeenDown = 1;
            string stateDescription = $"GetHWStatus returned {Rp1210ReturnCode}";
            SetDSRDown(2u, stateDescription);
            switch (Rp1210ReturnCode)
            {
                // Only 129 calls Reconnect. Every other nonzero code, 142 included, goes to
                // HandleHWNotResponding.
                case 129:
                    Reconnect();
                    break;
                case 142:
                default:
                    HandleHWNotResponding();
                    break;
            }
        }
        else if ((ucHardwareStatus[0] & 0x21) == 33)
        {
            // Reached only when bits 0x01 and 0x20 of the first status byte are both set. For
            // example, 0x21 or 0x61 counts as up, while 0x20 or 0x01 alone counts as down.
            pComStatusStruct.currentDsrStatus = 1;
            DSRHandler.Instance.SetLastKnownDsr(isDSR: true);
            // The has-been-down flag is copied before the optional clear, so the caller sees a
            // drop that happened since the last clearing call. Convert.ToByte turns the bool into
            // 1 or 0.
            pComStatusStruct.dsrHasBeenDown = Convert.ToByte(DSRHandler.Instance.GetDsrHasBeenDown());
            if (!uchClear)
            {
                return;
            }
            using (csDSRState.EnterScope())
            {
                DSRHandler.Instance.SetDsrHasBeenDown(dsrHasWentLow: false);
            }
        }
        else
        {
            pComStatusStruct.currentDsrStatus = 0;
            pComStatusStruct.dsrHasBeenDown = 1;
            // Reason 0 marks a key-off, apart from reason 2 for no connection and reason 3 for
            // power off.
            SetDSRDown(0u, "Key OFF.");
        }
    }

    protected void GetCommunicationStatusFromVehiclePower(bool uchClear, ref ComStatus pComStatusStruct)
    {
        short Rp1210ReturnCode;
        if ((Rp1210ReturnCode = GetVehiclePower(out var ups)) != 0)
        {
            log.State("GetCommunicationStatus: DSR = 0; RP1210_IOCTL(GetAdapterPowerState) returned {0}", Rp1210ReturnCode);
            pComStatusStruct.currentDsrStatus = 0;
            pComStatusStruct.dsrHasBeenDown = 1;
            string stateDescription = $"Power State Unknown. returned {Rp1210ReturnCode}";
            SetDSRDown(2u, stateDescription);
            switch (Rp1210ReturnCode)
            {
                case 129:
                    Reconnect();
                    break;
                case 142:
                default:
                    HandleHWNotResponding();
                    break;
            }
        }
        else if (ups == TorronixAdapterPowerState.PowerOn)
        {
            // Mirrors the hardware-status path: DSR is reported up, and has-been-down is reported,
            // then cleared only when uchClear is true.
            pComStatusStruct.currentDsrStatus = 1;
            DSRHandler.Instance.SetLastKnownDsr(isDSR: true);
            pComStatusStruct.dsrHasBeenDown = Convert.ToByte(DSRHandler.Instance.GetDsrHasBeenDown());
            if (!uchClear)
            {
                return;
            }
            using (csDSRState.EnterScope())
            {
                DSRHandler.Instance.SetDsrHasBeenDown(dsrHasWentLow: false);
            }
        }
        else
        {
            pComStatusStruct.currentDsrStatus = 0;
            pComStatusStruct.dsrHasBeenDown = 1;
            // PowerOff and PowerUnknown both end up here.
            SetDSRDown(3u, "Power Off");
        }
    }
}
