/*
 * Finds out whether a DoIP adapter's Ethernet setup supports DoIP, and stores both the DoIP
 * configuration and the result. Execute reads the configuration. For a GenericRp1210Adapter it
 * first opens an Ethernet connection; other adapters are asked directly. The UDP probe runs only
 * for configuration A or B. The probe attaches a handler to UdpReceived, starts a listener and
 * sends vehicle identification requests. The handler sets the shared AutoResetEvent when a
 * VehicleIdentificationResponse arrives. An exception in Execute goes to Set(e) and returns before
 * Completed is set.
 */
using System;
using System.Threading;
using Torronix.ApciPlus.Architecture.Tasks;
using Task = Torronix.ApciPlus.Architecture.Tasks.Task;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Ethernet;
using Torronix.ApciPlus.DoIP.Iso13400.Messages;
using Torronix.ApciPlus.DoIP;
using Torronix.ApciPlus.DoIP.Iso13400;
using Torronix.ApciPlus.GenericRp1210;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Tools
{
    internal class CheckIso13400ArchitectureTask : Task
    {
        private readonly BothLogs log = new BothLogs(new DoubleLog("CheckIso13400ArchitectureTask"));
        private readonly IDoipAdapter doipAdapter;
        /// <summary>
        /// Set by the UDP handler and waited on by CheckDoipSupported. Auto-reset means each
        /// successful wait uses up one signal.
        /// </summary>
        private readonly AutoResetEvent ethCheckEvent = new AutoResetEvent(false);

        public CheckIso13400ArchitectureTask(IDoipAdapter doipAdapter, int priority) : base(priority)
        {
            this.doipAdapter = doipAdapter;
            // Starts false, so configurations other than A and B, and any failure before the
            // probe, report no DoIP support.
            SupportsDoip = false;
        }

        public override void Execute()
        {
            try
            {
                // GenericRp1210 adapters are asked for their configuration over an open Ethernet
                // connection. Other adapters are asked without one.
                if (doipAdapter is GenericRp1210Adapter)
                {
                    using (IConnection connection = doipAdapter.Connect(EthernetProtocol.Protocol))
                    {
                        DoipConfiguration = doipAdapter.GetDoipConfiguration(connection);
                        log.Traffic($"DoipConfiguration={DoipConfiguration}");
                        if (DoipConfiguration == DoipConfiguration.EthernetConfigurationA ||
                            DoipConfiguration == DoipConfiguration.EthernetConfigurationB)
                            SupportsDoip = CheckDoipSupported();

                        connection.Close();
                    }
                }
                else
                {
                    DoipConfiguration = doipAdapter.GetDoipConfiguration();
                    log.Traffic($"DoipConfiguration={DoipConfiguration}");
                    if (DoipConfiguration == DoipConfiguration.EthernetConfigurationA ||
                        DoipConfiguration == DoipConfiguration.EthernetConfigurationB)
                        SupportsDoip = CheckDoipSupported();
                }
            }
            catch (Exception e)
            {
                Set(e);
                return;
            }

            Set(TaskState.Completed);
        }

        public DoipConfiguration DoipConfiguration { get; private set; }
        public bool SupportsDoip { get; private set; }

        private void CheckDoipSupported_UdpResponse(IDoipAdapter sender, DoipReceivedMessage message)
        {
            try
            {
                if (message.ResponseMessage is VehicleIdentificationResponse response)
                {
                    var logicalAddress = response.LogicalAddress;
                    // Any vehicle identification response counts as proof of DoIP. Every other
                    // message type is ignored.
                    ethCheckEvent.Set();
                }
            }
            catch (Exception e)
            {
                // Errors are logged and not rethrown, so a bad message only means the event is not
                // set.
                log.Debug("CheckDoipSupported_UdpResponse: Error " + e.Message);
            }
        }


        private bool CheckDoipSupported()
        {
            try
            {
                doipAdapter.UdpReceived += CheckDoipSupported_UdpResponse;
                using (doipAdapter.StartUdpListener(IpVersion.V4))
                {
                    // Up to 10 requests, each followed by a wait of up to 2000 ms. If nothing
                    // answers, the probe gives up after about 20 seconds.
                    for (var i = 0; i < 10; i++)
                    {
                        // Clears any signal left over from an earlier attempt, so only a reply
                        // after this request counts.
                        ethCheckEvent.Reset();
                        doipAdapter.RequestVehicleIdentification(IpVersion.V4);

                        if (ethCheckEvent.WaitOne(2000))
                            return true;
                    }
                    return false;
                }
            }
            catch (Exception e)
            {
                log.Debug("CheckDoipSupported: Error " + e.Message);
            }
            finally
            {
                // The finally block also runs after the early return true, so the handler is
                // always detached and UDP closed.
                doipAdapter.UdpReceived -= CheckDoipSupported_UdpResponse;
                doipAdapter.CloseUdp();
            }
            // Reached only when an exception was caught; the result is then false.
            return false;
        }
    }
}
