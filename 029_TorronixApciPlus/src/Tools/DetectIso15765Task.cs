/*
 * A sequential task set that connects an RP1210 adapter with a chosen speed, channel and pin
 * selection. It then runs a CheckArchitectureByCanIdsTask over the ISO 14229 layer it gets for
 * that connection. The constructor queues only a Cliff built around Connect. Connect, while the
 * set runs, appends the check task and a second Cliff around CloseConnection, so later steps
 * depend on the connection existing. GetResult adds the speed, channel and pin selection to the
 * check's result, or returns null. Dispose also closes the connection.
 */
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.GenericRp1210;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Tea2Plus.Tasks;
using System;

namespace Torronix.ApciPlus.Tools
{
    internal class DetectIso15765Task : SequentialTaskSet
    {
        private readonly int channel;
        private readonly Rp1210Adapter rp1210Adapter;
        private readonly ushort sa;
        private readonly TimingParameters timingParameters;
        private readonly uint speed;
        private readonly IEnumerable<uint> canIds;
        private readonly IProtocol protocol;
        private readonly string pinSelection;
        private IConnection connection;
        private IDiagnosticServices appLayer;
        private CheckArchitectureByCanIdsTask checkArchitectureByCanIdsTask;

        public DetectIso15765Task(int channel, Rp1210Adapter rp1210Adapter, ushort sa,
            TimingParameters timingParameters, uint speed, IEnumerable<uint> canIds, int priority,
            IProtocol protocol, string pinSelection = null) : base(priority)
        {
            this.channel = channel;
            this.rp1210Adapter = rp1210Adapter;
            this.sa = sa;
            this.timingParameters = timingParameters;
            this.speed = speed;
            this.canIds = canIds;
            this.protocol = protocol;
            this.pinSelection = pinSelection;

            InitTask();
        }

        private void InitTask()
        {
            Add(new Cliff(this, Connect));
        }

        public override void Dispose()
        {
            base.Dispose();
            CloseConnection();
        }

        private void Connect()
        {
            try
            {
                // The default settings are cloned before speed, channel and pin selection are
                // overwritten, so the changes go to the copy.
                var connectionSettings = (IAdapterSettings)rp1210Adapter.GetDefaultAdapterSettings(protocol).Clone();
                connectionSettings.BusSpeed = speed;
                connectionSettings.Channel = this.channel;
                connectionSettings.PinSelection = pinSelection;

                connection = rp1210Adapter.Connect(protocol, connectionSettings);
                // appLayer is built from this connection, so the check task can only be created
                // after Connect succeeds.
                appLayer = Tea2PlusContext.CommunicationBroker.GetIso14229Internal(connection);

                checkArchitectureByCanIdsTask =
                    new CheckArchitectureByCanIdsTask(appLayer, sa, timingParameters, canIds, Priority);

                // Queued in this order so the connection is closed only after the architecture
                // check has run.
                Add(checkArchitectureByCanIdsTask);
                Add(new Cliff(this, CloseConnection));
            }
            catch (Exception e)
            {
                // On failure the set gets the error, no check task is queued, and any connection
                // already opened is closed.
                Set(e);
                connection?.Close();
            }
        }

        private void CloseConnection()
        {
            connection?.Close();
        }

        public Iso15765Result GetResult()
        {
            // Returns null when Connect never created the check task, or when the check produced
            // no result.
            if (checkArchitectureByCanIdsTask != null && checkArchitectureByCanIdsTask.GetResult() != null)
                return new Iso15765Result(checkArchitectureByCanIdsTask.GetResult(), speed, channel, pinSelection);
            return null;
        }
    }
}
