/*
 * Reads faults from every node of a vehicle. Each constructor assigns PrivateExecute as the
 * execute delegate of the executable inherited from the base class. ExecuteAsync validates, logs
 * the filter, properties, vehicle, nodes and data sources, and calls ExecuteNoValidationAsync.
 * PrivateExecute builds a FaultRequestTask from the connection and the stored settings, drives it
 * with a TaskDriver and returns its result. SetVehicle stores a copy of the caller's vehicle with
 * cloned nodes.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Commands.Fault;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Results;
using Torronix.ApciPlus.Tea2Plus.Tasks;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Commands
{
    /// <summary>
    /// Fault request command for Tea2Plus (ISO 14229)
    /// </summary>
    public class Tea2PlusVehicleFaultRequest : Tea2PlusFaultRequestBase, ICommand
    {
        private static BothLogs log = new BothLogs(new DoubleLog(typeof(Tea2PlusVehicleFaultRequest)));

        public Tea2PlusVehicleFaultRequest()
        {
            // Runs after the base constructor, which must already have created executable for this
            // assignment to work.
            executable.execute = PrivateExecute;
        }

        public Tea2PlusVehicleFaultRequest(IConnection connection)
            : base(connection)
        {
            executable.execute = PrivateExecute;
        }

        public override string ToString()
        {
            return Connection != null
                       ? String.Format("Tea2PlusVehicleFaultRequest [{0}]", Connection)
                       : "Tea2PlusVehicleFaultRequest";
        }

        /// <summary>
        /// Validation runs first, so the node-logging line, which dereferences Vehicle.Nodes, only
        /// runs once a non-null, non-empty vehicle has passed the checks.
        /// </summary>
        public override Task<IFaultResults> ExecuteAsync(IProgress<FaultRequestProgress> progress , CancellationToken cancellationToken)
        {
            try
            {
                ValidateCommand();
                BothLogs.TryLog(() => APILog.API("Tea2PlusVehicleFaultRequest.ExecuteAsync: Filter:{0}, Properties:{1}, Vehicle:{2}",
                                                 executable.Filter.MaybeNull(),
                                                 executable.Properties.Flags,
                                                 executable.Vehicle
                                ));
                BothLogs.TryLog(() => APILog.API("      Nodes:{0}", executable.Vehicle.Nodes.Cast<Tea2PlusNode>().Select(n => String.Format("({0})", n.ToLongString())).Format("[", "]")));
                BothLogs.TryLog(() => APILog.API("      DataSources:[{0}]", DataSources.Select(d => d.GetDescription()).Format()));

                return ExecuteNoValidationAsync(progress, cancellationToken);
            }
            catch (Exception exception)
            {
                BothLogs.TryLog(() => APILog.API("Tea2PlusVehicleFaultRequest.ExecuteAsync: Exception:{0}", exception));
                throw;
            }
        }

        public Task<IFaultResults> ExecuteAsync(IProgress<FaultRequestProgress> progress)
        {
            return ExecuteAsync(progress, default);
        }

        public Task<IFaultResults> ExecuteAsync(CancellationToken cancellationToken)
        {
            return ExecuteAsync(null, cancellationToken);
        }

        /// <summary>
        /// Uses null progress and the default token.
        /// </summary>
        public Task<IFaultResults> ExecuteAsync()
        {
            return ExecuteAsync(null);
        }

        /// <summary>
        /// The script-builder hash flag is fixed to false and hashLookup to null; every other
        /// setting comes from executable.
        /// </summary>
        FaultResults PrivateExecute(CancellationToken cancellationToken, IProgress<ValueTuple<Progress, Object>> progress = null)
        {
            var faultRequestTask = new FaultRequestTask(Tea2PlusContext.CommunicationBroker.GetIso14229Internal(Connection),
                                                        ConnectionToAddress<TesterAddress>.Instance.Get(Connection),
                                                        executable.Properties,
                                                        executable.Vehicle,
                                                        executable.Filter,
                                                        executable.DtcDataSource,
                                                        executable.FailureComponentDataSource,
                                                        executable.ParameterDataSource,
                                                        executable.TextDataSource,
                                                        executable.Priority,
                                                        isUsingScriptBuilderHash: false,
                                                        requestUserDefinedDtc: executable.RequestUserDefinedDtc,
                                                        hashLookup: null)
            {
                TimeMonitor = executable.executor.Monitor,
            };
            // The as cast gives the driver null unless progress is a ProgressAdapter of
            // FaultRequestProgress; the using block disposes the driver even when Execute throws.
            using (var driver = new TaskDriver<FaultRequestProgress>(faultRequestTask, cancellationToken, progress as ProgressAdapter<FaultRequestProgress>))
            {
                driver.Execute();

                return faultRequestTask.GetResult();
            }
        }

        /// <summary>
        /// The base checks run first, then the vehicle checks in order. For example, with three
        /// nodes where the second fails ValidateCommandForNode, it throws at the second node and
        /// never checks the third.
        /// </summary>
        internal override void ValidateCommand()
        {
            base.ValidateCommand();

            if (executable.Vehicle == null)
                throw log.Fatal(new InvalidOperationException("Vehicle is null."));
            if (executable.Vehicle.Nodes.Count == 0)
                throw log.Fatal(new InvalidOperationException("Vehicle is empty."));
            foreach (var node in executable.Vehicle.Nodes)
            {
                ValidateCommandForNode(node);
            }
        }

        /// <summary>
        /// Copies each node with Clone into a new Vehicle, so later changes to the caller's vehicle
        /// do not reach this command; Node is set to null when a vehicle is stored.
        /// </summary>
        public void SetVehicle(IVehicle vehicle)
        {
            if (vehicle == null)
                throw log.Fatal(new ArgumentNullException("vehicle"));

            var newVehicle = new Vehicle();
            foreach (var node in vehicle.Nodes)
            {
                newVehicle.Nodes.Add((INode) node.Clone());
            }
            executable.Vehicle = newVehicle;
            executable.Node = null;
        }
    }
}
