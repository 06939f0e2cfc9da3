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
    /// Pass-thru adapter: the key control message has a 0x02 0x02 prefix and a 7-byte length.
    /// </summary>
    internal class PortVocomII : PortTorronixAdapterBase
    {
        public PortVocomII(IConnection connection, StringBuilder pszRP1210DllVersion, StringBuilder pszRP1210APIVersion, 
            StringBuilder pszCurrentFWVersion, StringBuilder pszRecommendedFWVersion, out ReturnCode uchRet) 
            : base(connection, pszRP1210DllVersion, pszRP1210APIVersion, pszCurrentFWVersion, pszRecommendedFWVersion, out uchRet)
        { }

        /// <summary>
        /// This function sends key signal high to the diagnostic unit.
        /// (for pass-thru cables, set key will configure the pass-through reset circuit to enable diagnostics)
        /// </summary>
        /// <param name="timeout">Time out is not used on pass-thru cables</param>
        /// <param name="fromRtKeyOnThread"></param>
        /// <returns>APCI_OK
        /// APCI_ERR_DSR
        /// APCI_ERR_INVALID_HANDLE
        /// APCI_ERR_OTHER</returns>
        public override ReturnCode Set_KeyOn(uint timeout, bool fromRtKeyOnThread = false)
        {
            if (PortRP1210.State.OPEN != CurrentState) { return ReturnCode.APCI_ERR_DSR; }

            // The timeout bytes are big-endian, as in Port88890020, even though the summary says
            // the timeout is not used.
            byte[] ucMsg = { 0x02, 0x02, 0x01,
                (byte)((timeout & 0xFF000000) >> 24),
                (byte)((timeout & 0x00FF0000) >> 16),
                (byte)((timeout & 0x0000FF00) >> 8),
                (byte)((timeout & 0x000000FF) >> 0) };

            // The length comes from the array, so changing the message does not need a separate
            // count.
            uint cRet = (uint)RP1210_SendCommand((short)PortRP1210.Protocol.KEY_CONTROL, m_nClient, ucMsg, (short)ucMsg.Length);

            if (cRet == 0)
                return ReturnCode.OK;

            // The same code mapping as Port88890020, so callers see identical return codes from
            // both adapters.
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

            // A bad handle returns without recovery.
            if (143 == cRet || 144 == cRet)
            {
                log.Error("Module 15010:0001:{0}", cRet);
                return ReturnCode.APCI_ERR_INVALID_HANDLE;
            }

            // The log module numbers are shared with Port88890020, so the log alone does not tell
            // which adapter failed.
            log.Error("Module 15010:0002:{0}", cRet);
            if (!fromRtKeyOnThread) { HandleHWNotResponding(); }
            return ReturnCode.APCI_ERR_OTHER;
        }

        /// <summary>
        /// This function will reset the pass-through reset circuit so it's mimicking SourceMaster keyOff.
        /// </summary>
        /// <returns>APCI_OK
        /// APCI_ERR_DSR
        /// APCI_ERR_INVALID_HANDLE
        /// APCI_ERR_OTHER</returns>
        public override ReturnCode Set_KeyOff()
        {
            if (PortRP1210.State.OPEN != CurrentState)
            {
                return ReturnCode.APCI_ERR_DSR;
            }

            // The third byte 0x00 selects off, and the timeout fields are zero.
            byte[] ucMsg = { 0x02, 0x02, 0x00, 0x00, 0x00, 0x00, 0x00 };

            uint cRet = (uint)RP1210_SendCommand((short)PortRP1210.Protocol.KEY_CONTROL, m_nClient, ucMsg, (short)ucMsg.Length);

            if (cRet == 0)
                return ReturnCode.OK;

            // Always starts hardware recovery, whichever thread calls it.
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
            // Returns cached state only. This provider identifier tells this adapter apart from
            // Port88890020.
            pulReason = (uint)LastReason.Reason;
            pulComProvider = 88894000u;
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
