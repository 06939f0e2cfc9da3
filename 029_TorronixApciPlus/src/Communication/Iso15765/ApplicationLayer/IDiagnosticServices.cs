using System;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;

namespace Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer
{
    /// <summary>
    /// Diagnostic service layer over a CAN transport connection. Disposing it releases the layer.
    /// </summary>
    public interface IDiagnosticServices : IIso14229, IDisposable
    {
        void StopAllSessionHandlers();

        /// <summary>
        /// Returns a TimingParameters value; callers should use what comes back rather than assume
        /// their argument was applied unchanged.
        /// </summary>
        TimingParameters SetTiming(TimingParameters param);

        TimingParameters GetTiming();

        /// <summary>
        /// Answers are used to keep the testerpresent message at the correct interval without adding more messages on the bus. This is done internally in the lack of other messages.
        /// </summary>
        bool AutomaticSessionHandling { get; set; }

        /// <summary>
        /// Decides if FlowControl messages should be sent automatically or manually.
        /// </summary>
        bool AutomaticFlowControl { get; set; }

        /// <summary>
        /// The maximum number of simultaneous multi response (multi ECU, af=1) messages.
        /// If this many Requests that have been sent to ECUs are waiting for response, any new response will be discarded.
        /// 
        /// 1-32 are valid values. (Default = 1)
        /// 
        /// Should not be used for response on functional messages.
        /// </summary>
        ushort SimultaneousPhysicalRequestsMax { get; set; }

        /// <summary>
        /// Value in milliseconds, as the name states.
        /// </summary>
        uint LinkControlTransmissionPauseMs { get; set; } }
}
