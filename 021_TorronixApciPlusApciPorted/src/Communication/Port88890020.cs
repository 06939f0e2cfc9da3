using System.Linq;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using static Torronix.ApciPlus.ApciWrapper.ApciDb;
using Torronix.ApciPlus.Communication;
using System.Text;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Logging;


namespace Torronix.ApciPlus.ApciPorted.Communication
{
    /// <summary>
    /// RP1210 adapter whose key control command starts with 0x2C.
    /// </summary>
    internal class Port88890020 : PortTorronixAdapterBase
    {
        public Port88890020(IConnection connection, StringBuilder pszRP1210DllVersion, 
            StringBuilder pszRP1210APIVersion, StringBuilder pszCurrentFWVersion, 
            StringBuilder pszRecommendedFWVersion, out ReturnCode uchRet)
            : base(connection,
            pszRP1210DllVersion, pszRP1210APIVersion, pszCurrentFWVersion, pszRecommendedFWVersion, out uchRet)
        {
            SleepTimePollingThread = 100;
            m_bEOLStatus = false;
            // Leaves EOL mode only when the base constructor opened the connection successfully.
            if(ReturnCode.OK==uchRet) LeaveEOLMode();
        }

        /// <summary>
        /// This function sends key signal high to the diagnostic unit.
        /// (for RP1210 cables, transition to high from low)
        /// </summary>
        /// <param name="timeout">Defines how long the key signal will be set to high (hundred of milliseconds)</param>
        /// <param name="fromRtKeyOnThread"></param>
        /// <returns>APCI_OK
        /// APCI_ERR_DSR
        /// APCI_ERR_INVALID_HANDLE
        /// APCI_ERR_OTHER</returns>
        public override ReturnCode Set_KeyOn(uint timeout, bool fromRtKeyOnThread = false)
        {
            // Without an open connection this reports missing DSR, and sends nothing.
            if (State.OPEN != CurrentState) return ReturnCode.APCI_ERR_DSR;

            byte[] ucMsg = new byte[6];

            ucMsg[0] = 0x2C;
            ucMsg[1] = 0x01;
            // The timeout is sent big-endian. For example, 300 gives 00 00 01 2C.
            ucMsg[2] = (byte)((timeout & 0xFF000000) >> 24);
            ucMsg[3] = (byte)((timeout & 0x00FF0000) >> 16);
            ucMsg[4] = (byte)((timeout & 0x0000FF00) >> 8);
            ucMsg[5] = (byte)((timeout & 0x000000FF) >> 0);

            uint cRet = (uint)RP1210_SendCommand((short)PortRP1210.Protocol.KEY_CONTROL, m_nClient, ucMsg, 6);

            if (cRet == 0)
                return ReturnCode.OK;

            // These RP1210 codes are treated as a lost link. Recovery is skipped on the key-on
            // polling thread, presumably so that thread does not re-enter the handler.
            if (142 == cRet || 453 == cRet)
            {
                log.State("RP1210_SendCommand SetKeyOn returned {0}", cRet);
                if (!fromRtKeyOnThread) { HandleHWNotResponding(); }
                return ReturnCode.APCI_ERR_DSR;
            }

            if (159 == cRet)
            {
                log.State("RP1210_SendCommand SetKeyOn returned {0}", cRet);
                if (!fromRtKeyOnThread) { HandleHWNotResponding(); }
                return ReturnCode.APCI_WARN_USB_HWD_PREPARING;
            }

            // These codes mean the client handle is bad. No hardware recovery is started.
            if (143 == cRet || 144 == cRet)
            {
                log.Error("Module 15010:0001:{0}", cRet);
                return ReturnCode.APCI_ERR_INVALID_HANDLE;
            }

            // Every unlisted code falls through to here.
            log.Error("Module 15010:0002:{0}", cRet);
            if (!fromRtKeyOnThread) { HandleHWNotResponding(); }
            return ReturnCode.APCI_ERR_OTHER;
        }

        /// <summary>
        /// This function sends key signal low to the diagnostic unit.
        /// (for RP1210 cables, transition to low from high)
        /// </summary>
        /// <returns>APCI_OK
        /// APCI_ERR_DSR
        /// APCI_ERR_INVALID_HANDLE
        /// APCI_ERR_OTHER</returns>

        public override ReturnCode Set_KeyOff()
        {
            // Key off always carries a zero timeout.
            if (State.OPEN != CurrentState) return ReturnCode.APCI_ERR_DSR;

            byte[] ucMsg = new byte[6];

            ucMsg[0] = 0x2C;
            ucMsg[1] = 0x00;
            ucMsg[2] = 0;
            ucMsg[3] = 0;
            ucMsg[4] = 0;
            ucMsg[5] = 0;

            uint cRet = (uint)RP1210_SendCommand((short)PortRP1210.Protocol.KEY_CONTROL, m_nClient, ucMsg, 6);

            if (cRet == 0)
                return ReturnCode.OK;

            // Unlike key on, key off always triggers recovery because it has no thread flag.
            if (142 == cRet || 453 == cRet)
            {
                log.State("RP1210_SendCommand SetKeyOff returned {0}", cRet);
                HandleHWNotResponding();
                return ReturnCode.APCI_ERR_DSR;
            }

            if (143 == cRet || 144 == cRet)
            {
                log.Error("Module 15011:0001:{0}", cRet);
                return ReturnCode.APCI_ERR_INVALID_HANDLE;
            }

            log.Error("Module 15011:0002:{0}", cRet);
            HandleHWNotResponding();
            return ReturnCode.APCI_ERR_OTHER;
        }

        /// <summary>
        /// Asks the module why there is no DSR signal on the serial interface
        /// </summary>
        /// <param name="pulReason">[in] Pointer to a byte value
        /// <br />Error reasons
        /// <br /> - ERR_NO_ERROR=0
        /// <br />   No error found
        /// <br /> - ERR_SHORTCUTSIGNAL2BAT = 1
        /// <br />   Short cut signal to power
        /// <br /> - ERR_SHORTCUTSIGNAL2GND = 2
        /// <br />   Shor cut signal to ground
        /// <br /> - ERR_SHORTCUT2SIGNAL = 3
        /// <br />   Short cut between signals
        /// <br /> - ERR_OPENLINE = 4
        /// <br />   Open line
        /// <br /> - ERR_REASONTBD = 15
        /// <br />   To Be Defined</param>
        /// <param name="pulComProvider">[in] Pointer to a byte value
        /// <br /> - COM_PROVIDER_KLINE = 1
        /// <br />   COM provider is the K-Line
        /// <br /> - COM_PROVIDER_CAN = 129
        /// <br />   COM provider is the CAN bus</param>
        /// <param name="pszReasonText">[out] The reason text max 60 chars</param>
        /// <returns>APCI_OK
        /// APCI_ERR_DSR
        /// APCI_ERR_OTHER</returns>
        public override ReturnCode GetReasonForNoDSR(ref uint pulReason, ref uint pulComProvider, StringBuilder pszReasonText)
        {
            // Reports the reason cached by the base class and does not query the device. The
            // provider value is this adapter's identifier, not one of the listed codes.
            pulReason = (uint)LastReason.Reason;
            pulComProvider = 88890020u;
            pszReasonText.Append(LastReason.ReasonText);
            return ReturnCode.OK;
        }

        /// <summary>
        /// Returns true since this adapter supports key on/off.
        /// </summary>
        /// <returns></returns>
        public override bool KeyOnOffSupported()
        {
            return true;
        }
    }
}
