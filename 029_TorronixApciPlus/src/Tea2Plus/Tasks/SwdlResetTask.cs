/*
 * Performs a hard ECU reset as the transition of DefaultBusSpeedTask and then restores the default
 * baud rate, with an extra step that temporarily disconnects the programming session when one is
 * given. The reset runs through a provider that prefers the programming session's application
 * layer and resolves the tester address from that connection. When the session gives no layer, it
 * falls back to the original layer and address. DoIP sessions get a longer maximum reset time and
 * never tolerate a failed reset, while other sessions accept an Nrc78Timeout.
 */
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using static Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusSoftwareDownload;
using Torronix.ApciPlus.Tea2Plus.Statistics;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    internal class SwdlResetTask : DefaultBusSpeedTask
    {
        private static readonly DoubleLog log = new DoubleLog(typeof(SwdlResetTask));
        private readonly Programming programming;
        /// <summary>
        /// Used as both maximum reset times for non-DoIP sessions.
        /// </summary>
        private const uint Nrc78Timeout = 0;
        private const uint DoipEcuResetTimeout = 42000;
        private const byte EcuHardReset = 1;

        internal SwdlResetTask(IDiagnosticServices appLayer, ushort sa, ushort ta,
            BaudrateIdentifier defaultBaudrate, Programming programming, int priority)
            : base(
                CreateEcuReset(appLayer, programming, sa, ta, priority), false, defaultBaudrate, priority)
        {
            this.programming = programming;
            if (programming != null)
            {
                // Queued after the steps the base constructor adds, and only when a programming
                // session exists.
                Add(new Cliff(this, () => Disconnect(programming)));
            }
        }

        private void Disconnect(Programming programming)
        {
            programming.DisconnectTemporary();
        }

        internal static bool IsDoip(Programming programming)
        {
            // A session counts as DoIP only when it exists and has a DoIP adapter; a null
            // programming gives false.
            return programming?.DoipAdapter != null;
        }

        private static ServiceTask CreateEcuReset(IDiagnosticServices appLayer,
            Programming programming, ushort sa, ushort ta, int priority)
        {
            var applicationLayerProvider = new EcuResetAppLayerProvider(appLayer, sa, programming);
            MaximumResetTimes maximumResetTimes = null;
            // DoIP sessions use DoipEcuResetTimeout for both maximum times; the others use
            // Nrc78Timeout, which is 0.
            if (IsDoip(programming))
                maximumResetTimes = new MaximumResetTimes(DoipEcuResetTimeout,
                    DoipEcuResetTimeout);
            else
                maximumResetTimes = new MaximumResetTimes(Nrc78Timeout, Nrc78Timeout);

            return new EcuResetTask(applicationLayerProvider, ta, TAType.Physical, false,
                EcuHardReset, maximumResetTimes, priority);
        }

        protected override bool ContinueDespiteFailure(ServiceTask task)
        {
            // A DoIP reset failure is never tolerated; otherwise only an Nrc78Timeout lets the
            // sequence go on.
            if (IsDoip(programming))
                return false;

            return IsNrc78Timeout(task);
        }

        private static bool IsNrc78Timeout(ServiceTask task)
        {
            // Any other exception type, or no exception at all, yields false.
            var communicationTimeoutException = task.Exception as CommunicationTimeoutException;
            if (communicationTimeoutException != null &&
                communicationTimeoutException.TimeoutType == TimeoutType.Nrc78Timeout)
            {
                return true;
            }

            return false;
        }

        protected override void EvaluateTransition()
        {
        }

        public ushort TA => TransitionTask.TA;
        /// <summary>
        /// The cast holds because the base constructor always receives the EcuResetTask built by
        /// CreateEcuReset.
        /// </summary>
        public EcuResetStatistics Statistics => ((EcuResetTask)TransitionTask).Statistics;

        private class EcuResetAppLayerProvider : IApplicationLayerProvider
        {
            private readonly IDiagnosticServices applicationLayer;
            private readonly ushort originalTesterAddress;
            private readonly Programming programming;

            public EcuResetAppLayerProvider(IDiagnosticServices applicationLayer, ushort originalTesterAddress,
                Programming programming)
            {
                this.applicationLayer = applicationLayer;
                this.originalTesterAddress = originalTesterAddress;
                this.programming = programming;
            }

            /// <summary>
            /// Read on every access, so a layer that the session returns later is used without
            /// rebuilding the provider.
            /// </summary>
            public IDiagnosticServices ApplicationLayer =>
                programming?.GetAppLayer() ?? this.applicationLayer;

            public ushort TesterAddress
            {
                get
                {
                    var currentApplicationLayer = ApplicationLayer;
                    // Reference equality with the original layer means no session layer is in use,
                    // so the address given at construction applies; otherwise the address is taken
                    // from the connection of the current layer.
                    if (currentApplicationLayer == this.applicationLayer)
                    {
                        return originalTesterAddress;
                    }

                    var connection =
                        Tea2PlusContext.CommunicationBroker.GetConnection(currentApplicationLayer);
                    return ConnectionToAddress<TesterAddress>.Instance.Get(connection);
                }
            }
        }
    }
}
