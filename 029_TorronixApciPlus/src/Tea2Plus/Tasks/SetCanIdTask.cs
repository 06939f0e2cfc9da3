/*
 * Builds an ISO 15765 normal-extended address format from the requested CAN identifier, or from
 * the default when none is given. It installs that format as the network layer address converter
 * of the connection behind the application layer and applies the settings. Any exception during
 * this is logged and stored on the task instead of propagating.
 */
using System;
using Torronix.ApciPlus.Architecture.Tasks;
using Task = Torronix.ApciPlus.Architecture.Tasks.Task;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso11898.DatalinkLayer;
using Torronix.ApciPlus.Communication.Iso15765;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Logging;


namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    /// <summary>Task that sets the CAN identifier used by a connection</summary>
    internal class SetCanIdTask : Task
    {
        /// <summary>
        /// Used when canId is null.
        /// </summary>
        private const uint DefaultCanId = 0x18DA0000;

        private IConnection tea2PlusConnection;
        private readonly IDiagnosticServices appLayer;
        private uint? canId;

        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(SetCanIdTask)));

        /// <summary>Constructor</summary>
        public SetCanIdTask(IDiagnosticServices appLayer, uint? canId, int priority)
            : base(priority)
        {
            this.appLayer = appLayer;
            this.canId = canId;
        }

        /// <summary>Executes the set CAN id task</summary>
        public override void Execute()
        {
            try
            {
                tea2PlusConnection = Tea2PlusContext.CommunicationBroker.GetConnection(appLayer);

                // Create new target adress.
                var newCanId = canId.HasValue ? new Identifier(canId.Value, true) : new Identifier(DefaultCanId, true);
                // For example, a null canId gives an identifier of DefaultCanId, which becomes the
                // base of this address format.
                var adrFormat = new Iso15765NormalExtendedAddressFormat(newCanId);
                var updatedDataLinkConnAddress = new Iso15765AddressConverter { DiagnosticMessageAddressFormat = adrFormat };

                // Set physical connection address.
                var interface15765Settings = tea2PlusConnection.Settings.CommunicationSettings as IIso15765Settings;
                // Settings that are not ISO 15765 leave the address unchanged, yet the task still
                // logs and completes.
                if (interface15765Settings != null)
                {
                    interface15765Settings.NetworkLayerSettings.AddressConverter = updatedDataLinkConnAddress;
                    // The converter assignment only changes the settings object; ApplySettings is
                    // what hands the settings to the connection.
                    tea2PlusConnection.Settings.ApplySettings(tea2PlusConnection);
                }

                log.Debug($"CanId set to {newCanId} on {tea2PlusConnection.Adapter.ToString()} : Ch{tea2PlusConnection.Settings.AdapterSettings.Channel}");

                Set(TaskState.Completed);
            }
            catch (Exception ex)
            {
                log.Error(ex);
                // Any failure, including a connection lookup that yields null, marks the task
                // failed; CheckArchitectureByCanIdTask then skips its architecture check.
                Set(ex);
            }
        }
    }
}
