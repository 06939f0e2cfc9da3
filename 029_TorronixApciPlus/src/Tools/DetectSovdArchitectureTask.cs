/*
 * Looks for an SOVD service by browsing for "_sovd._tcp.local." with Zeroconf, only on the NIC
 * adapter's network interface. Execute opens the adapter's Ethernet connection, starts
 * ResolveAsync without awaiting it, and waits up to 40 s on an event. The RecordFound callback
 * sets that event after adding each host to sovdResult. If a host arrived, the first one is mapped
 * into Parameters; otherwise Parameters stays unset. On every exit path the finally block stops
 * the stopwatch, disposes the token source, closes the connection and calls
 * Set(TaskState.Completed), even after Set(e).
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Tasks;
using Task = Torronix.ApciPlus.Architecture.Tasks.Task;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Ethernet;
using Torronix.ApciPlus.Logging;
using Zeroconf;

namespace Torronix.ApciPlus.Tools
{
    /// <summary>
    /// Tests the presence of a hidden SOVD that does not respond to DoIP.
    /// </summary>
    internal class DetectSovdArchitectureTask : Task
    {
        private const string protocol = "_sovd._tcp.local.";
        private readonly BothLogs log = new BothLogs(new DoubleLog("DetectSovdArchitectureTask"));
        private readonly INicAdapter nicAdapter;
        /// <summary>
        /// Filled by RecordFound. Only its first entry is mapped.
        /// </summary>
        private readonly IList<IZeroconfHost> sovdResult = new List<IZeroconfHost>();
        private readonly Stopwatch timer = new Stopwatch();
        private readonly AutoResetEvent SovdRecordDetected = new AutoResetEvent(false);

        public DetectSovdArchitectureTask(INicAdapter nicAdapter, int priority) : base(priority)
        {
            this.nicAdapter = nicAdapter;
        }

        public override void Execute()
        {
            IConnection ipConnection = null;
            var cts = new CancellationTokenSource();

            try
            {
                ipConnection = (nicAdapter as IAdapter).Connect(EthernetProtocol.Protocol);

                var networkInterface = nicAdapter.NetworkInterface;
                // A null interface returns at once. The finally block still closes the connection
                // and completes the task, with Parameters left null.
                if (networkInterface == null)
                {
                    return;
                }

                SovdRecordDetected.Reset();
                timer.Start();
                // Not awaited, so results arrive only through RecordFound while Execute blocks on
                // SovdRecordDetected.
                ZeroconfResolver.ResolveAsync(protocol,
                    default(TimeSpan),
                    retries: 2,
                    retryDelayMilliseconds: 2000,
                    RecordFound,
                    cts.Token,
                    new[] { networkInterface });

                //Set timeout to abort detectsovd operation if it takes too long.
                if (!SovdRecordDetected.WaitOne(40000) || sovdResult.Count <= 0)
                {
                    // WaitOne returns at the first record or after 40000 ms. A timeout or an empty
                    // list ends the task here without Parameters.
                    log.Debug($"Sovd discovery operation cancelled after: {timer.Elapsed:m\\:ss\\.fff}");
                    return;
                }
                log.Debug($"Time taken for Sovd discovery is {timer.Elapsed:m\\:ss\\.fff}");
                Parameters = MapParameters(sovdResult);
            }
            catch (OperationCanceledException)
            {
                // Cancellation and aggregate exceptions are logged as a cancelled discovery and
                // not set as task errors.
                log.Debug($"Sovd discovery operation cancelled after: {timer.Elapsed:m\\:ss\\.fff}");
                return;
            }
            catch (AggregateException)
            {
                log.Debug($"Sovd discovery operation cancelled after: {timer.Elapsed:m\\:ss\\.fff}");
                return;
            }
            catch (Exception e)
            {
                // Other exceptions are set on the task and logged before the finally block runs.
                Set(e);
                log.Error(e);
                return;
            }
            finally
            {
                timer.Stop();
                cts.Dispose();
                if (ipConnection != null)
                    ipConnection.Close();

                Set(TaskState.Completed);
            }
        }

        private SovdParameters MapParameters(IList<IZeroconfHost> zeroconf)
        {
            var parameter = new SovdParameters();
            try
            {
                // Only the first host is mapped. If Map throws, the failure is wrapped in a
                // FormatException and set on the task, but the partly filled parameters are still
                // logged and returned.
                parameter.Map(zeroconf[0]);
            }
            catch (Exception e)
            {
                var ex = new FormatException($"{nameof(MapParameters)}: Malformed content for SOVD Parameters.", e);
                log.Error(ex);
                Set(ex);
            }
            LogProps(parameter);
            return parameter;
        }

        private void RecordFound(IZeroconfHost zeroconfHost)
        {
            // The host is added before the event is set, so the list is never empty when Execute
            // wakes because of this callback.
            sovdResult.Add(zeroconfHost);
            SovdRecordDetected.Set();
        }

        internal SovdParameters Parameters { get; set; }

        private void LogProps(SovdParameters parameters)
        {
            var missingProps = new List<string>();
            
            // Any public SovdParameters property whose value is null counts as missing. A log
            // entry is written only when at least one is missing.
            var props = typeof(SovdParameters).GetProperties();
            foreach (PropertyInfo prop in props)
            {
                if (prop.GetValue(parameters, null) == null)
                {
                    missingProps.Add(prop.Name);
                }
            }

            if (missingProps.Count > 0)
            {
                log.Debug($"{nameof(LogProps)}: Properties found: {props.Length - missingProps.Count}, properties missing: {missingProps.Count}. Missing: {string.Join(", ", missingProps)}");
            }
        }
    }
}
