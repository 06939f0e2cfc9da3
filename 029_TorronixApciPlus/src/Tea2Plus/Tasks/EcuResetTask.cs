using System;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Tea2Plus.Statistics;
using Torronix.ApciPlus.Utilities;
using ECUReset = Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ECUReset;
using TimeoutType = Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer.TimeoutType;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    /// <summary>
    /// Task which takes an ECU from somewhere to the state after a reset.
    /// </summary>
    internal class EcuResetTask : ServiceTaskWithSubFunction
    {
        /// <summary>
        /// UDS (ISO 14229) ECUReset service identifier.
        /// </summary>
        private const byte EcuResetServiceId = 0x11;

        /// <summary>
        /// Initializes a new instance of the EcuResetTask class.
        /// </summary>
        /// \brief Constructor
        /// \param appLayer An instance of IDiagnosticServices
        /// \param sa source address
        /// \param ta target address
        /// \param taType TAType Physical | Functional
        /// \param suppressPositiveResponse suppress positive response
        /// \param resetType The Reset Types
        /// \param maximumResetTimes The maximum times for the different reset types
        /// \param priority The priority to use
        /// \returns Nothing
        internal EcuResetTask(IDiagnosticServices appLayer, ushort sa, ushort ta, TAType taType, bool suppressPositiveResponse,
            byte resetType, MaximumResetTimes maximumResetTimes, int priority) : this(new ApplicationLayerProvider(appLayer, sa), ta, taType,
        suppressPositiveResponse, resetType, maximumResetTimes, priority)
        {
        }

        /// <summary>
        /// The reset subfunction goes to the base as the subfunction byte and is also kept as
        /// ResetType for the request and for logging.
        /// </summary>
        internal EcuResetTask(IApplicationLayerProvider provider, ushort ta, TAType taType, bool suppressPositiveResponse,
                         byte resetType, MaximumResetTimes maximumResetTimes, int priority) : base(provider, EcuResetServiceId, ta, taType, suppressPositiveResponse, priority, resetType)
        {
            ResetType = resetType;
            // The response-pending limit depends on the reset type, since different resets take
            // different times to come back.
            Nrc78TimeoutMs = maximumResetTimes.GetMaximumResetTime(resetType);
        }

        /// <summary>
        /// Default NRC 0x78 timeout taken from the application layer's timing.
        /// </summary>
        private static uint DefaultNrc78Timeout(IDiagnosticServices appLayer)
        {
            return appLayer.GetTiming().Nrc78Timeout;
        }

        internal EcuResetTask(IDiagnosticServices appLayer, ushort sa, ushort ta, TAType taType, bool suppressPositiveResponse,
            byte resetType, int priority) : this(appLayer, sa, ta, taType, suppressPositiveResponse, resetType, new MaximumResetTimes(appLayer), priority)
        {
        }

        /// <summary>
        /// Returns null if no negative responses values are received. Always call GetResult() after task is done
        /// as this property might be temporary only. Will probably be replaced in the future.
        /// </summary>
        /// <value>The negative responses.</value>
        /// \brief Returns null if no negative responses values are received.
        public Iso14229NegativeResponseExceptions NegativeResponseExceptions { get; private set; }

        /// <summary>
        /// The Reset Type.
        /// </summary>
        /// <value>The type of the reset.</value>
        public byte ResetType { get; private set; }

        /// <summary>
        /// The maximum time in ms to wait for a positive result
        /// </summary>
        public uint Nrc78TimeoutMs { get; private set; }

        /// <summary>
        /// Self descriptive human readable string for logging and debug purposes.
        /// </summary>
        /// <param name="nestingLevel">The level of nesting this task have in a hierarchical context.</param>
        /// <returns>Self descriptive human readable string.</returns>
        /// \brief description string
        /// \param nestingLevel nesting level
        /// \returns A description string
        protected override string LocalToString(int nestingLevel)
        {
            return $"{base.LocalToString(nestingLevel)}, ResetType={ResetType}, Nrc78TimeoutMs={GetNrc78TimeoutString()}";
        }

        private string GetNrc78TimeoutString()
        {
            // uint.MaxValue stands for no limit on response-pending waits and is logged as
            // "Infinity".
            if (Nrc78TimeoutMs == uint.MaxValue)
            {
                return "Infinity";
            }
            return Nrc78TimeoutMs.ToString();
        }

        /// <summary>
        /// Handles the confirm.
        /// </summary>
        /// <param name="parameters">The confirm parameters.</param>
        /// <returns><c>true</c>, if confirm should be stored in PositiveConfirms, <c>false</c> otherwise. </returns>
        /// \brief The confirm handler
        /// \param parameters the parameters of the confirm
        /// \returns Always true
        protected override bool HandleConfirm(BaseConfirmParams parameters)
        {
            // Every positive confirm is kept.
            return true;
        }

        /// <summary>
        /// Handles the negative confirm.
        /// </summary>
        /// <param name="parameters">The confirm parameters.</param>
        /// <param name="exception">The exception.</param>
        /// <returns><c>true</c>, if confirm should be stored in NegativeConfirm, <c>false</c> otherwise.</returns>
        /// \brief Handles the negative confirm
        /// \param parameters the params of the confirm
        /// \param exception the exception
        /// \returns True if the confirm should be stored, otherwise false 
        protected override bool HandleNegativeConfirm(NegativeConfirmParams parameters, Iso14229NegativeResponseException exception)
        {
            // A functional request can draw negative responses from several units, so they are
            // collected instead of ending the task on the first one.
            if (TAType == TAType.Functional)
            {
                // Stays null until the first negative response, so null means no unit refused.
                NegativeResponseExceptions ??= new Iso14229NegativeResponseExceptions();
                NegativeResponseExceptions.negativeResponse.Add(exception);
                return false; //Don't finalize yet
            }

            return base.HandleNegativeConfirm(parameters, exception);
        }

        /// <summary>
        /// Handles the application layer events.
        /// </summary>
        /// <param name="info">The info of the timeout event.</param>
        /// <returns><c>true</c>, if event should be stored, <c>false</c> otherwise. </returns>
        /// \brief Handles the application layer events
        /// \param info Timeout info from application layer
        /// \returns Returns true if the Timeout should be stored, otherwise false
        protected override bool HandleAppLayerEvent(TimeoutInfo info)
        {
            // For functional resets, the "ok to send next message" event marks the end of the
            // reply window; at that point the collected negative responses become the task's
            // outcome.
            if (TAType == TAType.Functional && info.TimeoutType == TimeoutType.OkToSendNextMessage && NegativeResponseExceptions != null)
            {
                FinalizeNegativeConfirm(NegativeResponseExceptions);
                return false;
            }

            // A zero limit means no response-pending wait is allowed, so the first NRC 0x78
            // timeout ends the task at once without the base's handling.
            if (Nrc78TimeoutMs == 0 && info.TimeoutType == TimeoutType.Nrc78Timeout)
            {
                Conclude(CreateExceptionNoLog(info));
                return false;
            }

            return base.HandleAppLayerEvent(info);
        }

        /// <summary>
        /// Executes the request.
        /// </summary>
        /// \brief Execute request
        protected override void ExecuteRequest()
        {
            // Security state is reset before sending, since after a restart any earlier unlock no
            // longer applies.
            ResetSecurity();
            ECUReset.RequestParams parameters = new ECUReset.RequestParams
            {
                AddressInfo = new AI(sa, ta, taType),
                ResetType = ResetType,
                SuppressPositiveResponse = suppressPositiveResponse
            };
            // A copy of the layer's timing with only the NRC 0x78 limit replaced, so this reset's
            // limit is used without changing other timing values.
            var timingParams = AppLayer.GetTiming();
            timingParams.Nrc78Timeout = Nrc78TimeoutMs;
            AppLayer.EcuReset.Request(parameters, BeforeSendingRequest, timingParams);
        }

        internal EcuResetStatistics Statistics
        {
            get
            {
                // Statistics exist only when time monitoring was on; otherwise null.
                if (TimeMonitor is { IsOn: true })
                {
                    return new EcuResetStatistics(MeasuredTicks);
                }
                return null;
            }
        }
    }
}
