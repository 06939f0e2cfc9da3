using System;

namespace Torronix.ApciPlus.DoIP.Iso13400
{
    /// <summary>
    /// Result codes for DoIP transport operations. Only Ok means success.
    /// </summary>
    public enum DoIp_Result
    {
        Ok,
        /// <summary>
        /// The LLC sublayer is Not aware of the use of DoIP addressing. 
        /// The use of Extended Addressing shall be assumed which might lead to a failure of the entire message.
        /// </summary>
        HdrError,
        InvalidSa,
        UnknownTa,
        MessageToLarge,
        OutOfMemory,
        TargetUnreachable,
        /// <summary>
        /// Timeout in any layer that does not always comply with the delay timing
        /// </summary>
        TimeoutA, 
        /// <summary>
        /// UnknownSa is a separate value from InvalidSa; keep both.
        /// </summary>
        UnknownSa,
        NoLink,
        NoSocket,
        Error
    }

    public enum DoIp_TaType
    {
        Physical,
        Functional
    }

    /// <summary>The IP carrier confirms that it is ready to accept the specified message. It returns unchanged parameters.</summary>
    public delegate void ConfirmDelegate(object sender, ushort sa, ushort ta, DoIp_TaType taType, DoIp_Result result, Exception exception);
    /// <summary>
    /// messageData holds length valid bytes; check result first.
    /// </summary>
    public delegate void IndicationDelegate(object sender, ushort sa, ushort ta, DoIp_TaType taType, byte[] messageData, uint length, DoIp_Result result);
}
