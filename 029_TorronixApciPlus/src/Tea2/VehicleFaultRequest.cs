using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Commands.Fault;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2.DataSource;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Communication; 
using Torronix.ApciPlus.Utilities;
using static Torronix.ApciPlus.Utilities.Async;
using Task = System.Threading.Tasks.Task;

namespace Torronix.ApciPlus.Tea2
{
    public class VehicleFaultRequest : ICommand
    {
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(VehicleFaultRequest)));
        private static readonly BothLogs ApiLog = new BothLogs(new DoubleLog("API"));

        private Executor<IFaultResults, List<IFault>> executor;
        private Executable executable;

        #region Constructor/Initialization

        public VehicleFaultRequest()
        {
            Initialize(null);
        }

        public VehicleFaultRequest(IConnection connection)
        {
            Initialize(connection);
        }

        private void ValidateCommand()
        {
            if (executable.connection == null)
                throw log.Fatal(new InvalidOperationException("Connection must not be null."));

            if (executable.vehicle == null)
                throw log.Fatal(new InvalidOperationException("Vehicle must be set."));

            // Captions need at least one data source. The setters below still call each source
            // kind without a null check, so a list missing one kind fails per fault, not here.
            if (Properties.HasFlag(FaultProperty.TranslatedTexts) && DataSources.Count < 1)
                throw log.Fatal(new InvalidOperationException("A data source needs to be provided to get captions."));
        }

        private void ApILogStart(string action)
        {
            var logtext = string.Format("VehicleFaultRequest.{0}, Properties = {1}", action, Properties.Flags);
            BothLogs.TryLog(() => ApiLog.API(logtext));
        }
               
        #endregion Constructor/Initialization

        #region Methods

        /// <summary>
        /// Reads the requested fault codes from the connected vehicle asynchronously, 
        /// and gives continuous progress reports using the supplied IProgress object.
        /// 
        /// What features and types of faults that should be read, and the level detail of the answer,
        /// depends on the configuration of Properties.
        /// 
        /// The default properties are set to return all the available information in the TEA-2 protocol.
        /// To reduce the time it takes to poll a vehicle disable polling of faults not used in the vehicle.
        /// </summary>
        /// <param name="progress">
        /// An object that will be notified periodically when the async operation makes progress and in 
        /// particular when a portion of the data has been read successfully and is available in the output result list.
        /// 
        /// The flags property for the provided IProgress object shall be used to distinguish between regular fault codes (PIDs and SIDs), 
        /// extended fault codes (PPIDs and PSIDs), and errors as follows:
        /// 
        /// 1. Errors not related to a specific fault code are reported with the flag ProgressFlags.ReportFlagError.
        /// 2. Errors related to a specific fault are reported with the flags:
        ///      ProgressFlags.ReportFlagError | FaultIsRegular | FaultIsExtended
        /// 3. Reporting regular fault codes: FaultIsRegular
        /// 4. Reporting extended fault codes: FaultIsExtended
        /// </param>
        /// <param name="cancellationToken">Cancels the async operation is cancelled.</param>
        /// <returns></returns>
        public Task<IFaultResults> ExecuteAsync(IProgress<FaultRequestProgress> progress, CancellationToken cancellationToken)
        {
            try
            {
                ValidateCommand();
                var progressAdapter = new ProgressAdapter<FaultRequestProgress>(progress, ProgressMapper);
                ApILogStart("ExecuteAsync");
                // Validation runs before the task starts, so configuration errors are thrown from
                // this call and logged, and do not appear in the returned task.
                return executor.RunAsync(cancellationToken, progressAdapter);
            }
            catch (Exception e)
            {
                BothLogs.TryLog(() => ApiLog.API($"{nameof(VehicleFaultRequest)}.ExecuteAsync threw exception {e}"));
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

        public Task<IFaultResults> ExecuteAsync()
        {
            return ExecuteAsync(null, default);
        }

        private static FaultRequestProgress ProgressMapper((Progress, object) touple)
        {
            var (progress, parameters) = touple;
            // The parameters object is the per-request fault list from ReadFaults; any other type
            // maps to a null list.
            return new FaultRequestProgress(parameters as List<IFault>, progress.Percentage);
        }

        #endregion Methods

        #region Command Parameters

        private void Initialize(IConnection connection)
        {
            executable = new Executable();
            executor = new Executor<IFaultResults, List<IFault>>(executable);
            executable.connection = connection;
        }

        /// <summary>
        /// Gets or sets the connection object used to request communication. 
        /// 
        /// The default value is the current connection.
        /// 
        /// Setting a different connection is intended for special scenarios only
        /// and causes a local connection object to be used if the new connection 
        /// is unable to provide communication services.
        /// </summary>
        public IConnection Connection
        {
            get { return executable.connection; }
            set { executable.connection = value; }
        }

        /// <summary>
        /// Lists the external data sources needed for captioning or model detection.
        /// 
        /// Used when translating code captions with exact model versions.
        /// Also used to include extra information about fault codes.
        /// 
        /// The supplied data sources are used in order they appear in
        /// the list. That means the first data source supplying an answer
        /// is the one being used. If there are multiple data sources that
        /// might interpret a part of the reply, then make sure the data
        /// source with the highest quality is added first.
        /// </summary>
        public IList<IDataSource> DataSources
        {
            get { return executable.dataSources; }
        }

        /// <summary>
        /// Specify which vehicle the command should try to read faults from.
        /// 
        /// The vehicle can be obtained from a node discovery request or by creating a
        /// new Vehicle object and adding Tea2Node objects to it.
        /// 
        /// The responder mid, uuid, or address are needed to send a request. For SAE-J1587
        /// based, networks, in order to gain access to the communication medium, the
        /// vehicle service does not send the request directly, but sends a communication
        /// request to the SAE-J1587 network service. That service might have been addressed
        /// by uuid or by name, and is, therefore, not explicitly defined by address.
        /// </summary>
        /// <param name="vehicle"></param>
        /// <exception cref="ArgumentNullException">The argument vehicle must not be null.</exception>
        public void SetVehicle(IVehicle vehicle)
        {
            if (vehicle == null)
                throw log.Fatal(new ArgumentNullException(nameof(vehicle)));

            executable.vehicle = vehicle;
        }

        ///<summary>
        /// No longer supported.
        ///</summary>
        [Obsolete("Filtering not supported")]
        public IFaultFilter Filter
        {
            get { throw new NotSupportedException("Filtering not supported"); }
            set { throw new NotSupportedException("Filtering not supported"); }
        }

        /// <summary>
        /// The set of properties used to configure what to read, and to configure output.
        /// 
        /// It is recommended to configure the vehicle service to read only the 
        /// features available in the current vehicle.
        /// </summary>
        public FaultProperties Properties
        {
            get { return executable.Properties; }
            set { executable.Properties = value; }
        }

        /// <summary>
        /// (OBSOLETE, priority handling needs to be instance level and should be handled differently,
        /// if this is needed at all.)
        /// 
        /// Enables changing priority above normal.
        /// 
        /// Used to change regular and extended fault code request command to have higher priority, so
        /// that the priority above normal may be used for vehicle application critical messages if
        /// needed.
        /// 
        /// Example (ShowMID): The ShowMID application needs to see bus status, vehicle instrument focus
        /// request, and other vehicle critical messages. But other applications, like fault code
        /// request, parameter request, or parameter read/write will reduce that important traffic,
        /// forcing text alerts not to appear, and making keyboard control unresponsive.
        /// 
        /// On the other hand, because a few periodic or similar keepalive type messages are
        /// set to be sent at 100 millisecond at other priority the total CPU usage will not be
        /// significantly changed while manual fault viewing is going on.
        /// 
        /// </summary>
        public int Priority { get; set; }

        #endregion Command Parameters
        
        #region Execution
        
        private sealed class Executable : IExecutable<IFaultResults, List<IFault>>
        {
            public IConnection connection;
            public Executor<IFaultResults, List<IFault>> executor;
            public IList<IDataSource> dataSources = new List<IDataSource>();
            internal IVehicle vehicle;

            public Task<IFaultResults> ExecuteAsync<T>(CancellationToken cancellationToken,
                IProgress<(T, object)> progress = null)
            {
                // The token is passed to Task.Run too, so cancellation before the task starts
                // cancels it without running the body or the completion log.
                return Task.Run<IFaultResults>(() =>
                {
                    Exception exception = null;
                    FaultResults response = null;
                    try
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        // Progress only reaches ReadFaults when it is the adapter type built in
                        // ExecuteAsync; any other progress object becomes null here and no
                        // progress is reported.
                        var progressAdapter = progress as ProgressAdapter<FaultRequestProgress>;
                        response = ReadFaults(progressAdapter, cancellationToken);
                    }
                    catch (Exception e)
                    {
                        // The exception is held so LogCompletion can report it, then rethrown so
                        // a failed read faults the task, or cancels it when cancellation was requested.
                        exception = e;
                        cancellationToken.ThrowIfCancellationRequested();
                        throw;
                    }
                    finally
                    {
                        // Cancellation is checked first, so a cancelled run logs as cancelled even
                        // if an exception was also caught.
                        LogCompletion(cancellationToken.IsCancellationRequested, exception, response);
                    }
                    return response;
                }, cancellationToken);
            }

            private FaultResults ReadFaults(ProgressAdapter<FaultRequestProgress> progressAdapter, CancellationToken cancellationToken)
            {
                var faults = new List<Fault>();
                var faultExceptions = new List<FaultException>();

                // Regular possible addressed requests = PID+SID+EXTPID+EXTSID
                // Extended possible addressed requests = EXTPID+EXTSID
                // Use of all properties is needed for this level of progress granularity

                var apciService = Tea2PlusContext.CommunicationBroker.GetApciCommunication(connection);
                if (apciService != null)
                {
                    var j1587Settings = connection.Settings.CommunicationSettings as SaeJ1587Settings;
                    // Timing comes from the connection's SAE J1587 settings when present,
                    // otherwise from the default timing.
                    var comProps = j1587Settings?.TimingSettings.comProps ?? ApciWrapper.Apci.SaeJ1587Timing.Default.comProps;
                    var extraTimes = Properties.HasFlag(FaultProperty.WantTimes);

                    // Counts requests per node for the percentage. If neither regular nor extended
                    // codes are enabled this stays 1 while no request is counted, so progress
                    // never moves past 0 until the task ends.
                    var addressRequestsPerMid = 1;
                    if (Properties.HasFlag(FaultProperty.RegularFaultCodes) &&
                        Properties.HasFlag(FaultProperty.ExtendedFaultCodes))
                        addressRequestsPerMid = 2;

                    var addressedRequestsMade = 0;
                    var estimatedFinalAddressedRequestCount = (vehicle.Nodes.Count * addressRequestsPerMid);

                    // With no nodes the loop never runs, so this is the only report the caller
                    // gets; 100 is sent at once with no fault list.
                    if (estimatedFinalAddressedRequestCount == 0)
                        progressAdapter?.Report((new Progress(100), null));
                    
                    foreach (Tea2Node node in vehicle.Nodes)
                    {
                        try
                        {
                            if (Properties.HasFlag(FaultProperty.RegularFaultCodes))
                            {
                                var regularFaults = new List<IFault>();
                                try
                                {
                                    var ccf = apciService.ReadAllFaults(node.Id.Mid, comProps, extraTimes);
                                    if (ccf != null)
                                    {
                                        foreach (var ccFault in ccf)
                                        {
                                            // Each fault is added both to the per-node list used
                                            // for progress and to the full list returned at the
                                            // end.
                                            var fault = new Fault(node.Id, ccFault);
                                            regularFaults.Add(fault);
                                            faults.Add(fault);
                                            
                                            if(Properties.HasFlag(FaultProperty.TranslatedTexts))
                                            {
                                                try
                                                {
                                                    AddRegularCaption(fault);
                                                }
                                                catch (Exception e)
                                                {
                                                    // A caption failure keeps the fault in the results,
                                                    // just without the text, and records the error
                                                    // against its fault id.
                                                    faultExceptions.Add(new FaultException(node.Id, fault.FaultId, e));
                                                }
                                            }
                                        }
                                    }
                                }
                                catch (Exception e)
                                {
                                    // A failed read for one node is recorded without a fault id
                                    // and does not stop the other nodes; progress is still counted
                                    // for it below.
                                    faultExceptions.Add(new FaultException(node.Id, null, e));
                                }
                                ++addressedRequestsMade;
                                // Integer maths, so with 3 nodes and one kind enabled the reports
                                // are 33, 66 and 100. The list passed is only this node's regular
                                // faults, not the running total.
                                progressAdapter?.Report((new Progress(100*addressedRequestsMade/estimatedFinalAddressedRequestCount), regularFaults));
                                // Checked only after progress is reported, so a node whose regular
                                // faults were read still has them reported even when cancellation
                                // arrives before its extended read.
                                cancellationToken.ThrowIfCancellationRequested();
                            }

                            if (Properties.HasFlag(FaultProperty.ExtendedFaultCodes))
                            {
                                var extendedFaults = new List<IFault>();
                                try
                                {
                                    var cce = apciService.ReadAllExtendedFaults(node.Id.Mid, comProps, extraTimes);
                                    if (cce != null)
                                    {
                                        foreach (var ccFault in cce)
                                        {
                                            var fault = new Fault(node.Id, ccFault);
                                            extendedFaults.Add(fault);
                                            faults.Add(fault);

                                            if (Properties.HasFlag(FaultProperty.TranslatedTexts))
                                            {
                                                try
                                                {
                                                    AddExtendedCaption(fault);
                                                }
                                                catch (Exception e)
                                                {
                                                    faultExceptions.Add(new FaultException(node.Id, fault.FaultId, e));
                                                }
                                            }
                                        }
                                    }
                                }
                                catch (Exception e)
                                {
                                    faultExceptions.Add(new FaultException(node.Id, null, e));
                                }
                                ++addressedRequestsMade;
                                progressAdapter?.Report((new Progress(100 * addressedRequestsMade / estimatedFinalAddressedRequestCount), extendedFaults));
                            }
                            cancellationToken.ThrowIfCancellationRequested(); 
                        }
                        catch (Exception e)
                        {
                            // Any exception escaping a node, including the cancellation thrown
                            // above, is wrapped with that node's id and ends the whole read.
                            // Per-fault and per-request failures are caught further in and only
                            // collected.
                            throw new FaultException(node.Id, null, e);
                        }
                    }
                }
                return new FaultResults(faults, faultExceptions);
            }

            private void AddRegularCaption(Fault fault)
            {
                if (FaultType.PID.Equals(fault.FaultType))
                    SetPidCaption(fault);
                else if (FaultType.SID.Equals(fault.FaultType))
                    SetSidCaption(fault);
            }

            private void AddExtendedCaption(Fault fault)
            {
                if (FaultType.PPID.Equals(fault.FaultType))
                    SetPpidCaption(fault);
                else if (FaultType.PSID.Equals(fault.FaultType))
                    SetPsidCaption(fault);
            }

            public void LogCompletion(bool isCancelled, Exception exception, IFaultResults faultResults)
            {
                try
                {
                    if (isCancelled)
                        BothLogs.TryLog(() => ApiLog.API($"{nameof(VehicleFaultRequest)}.Completion: Cancelled"));
                    else if (exception != null)
                        BothLogs.TryLog(() => ApiLog.API(nameof(VehicleFaultRequest) + ".Completion: Error: {0}", exception));
                    else if (faultResults != null)
                        BothLogs.TryLog(() => ApiLog.API(nameof(VehicleFaultRequest) + ".Completion: Result: {0} faults", faultResults.Count));
                }
                catch
                {
                }
            }

            public Executor<IFaultResults, List<IFault>> Executor
            {
                set { executor = value; }
            }

            public FaultProperties Properties { get; set; }

            public void ApiLogResult(string action, bool cancelled, Exception exception, IFaultResults result)
            {
                var logtext = $"{nameof(VehicleFaultRequest)} ended.";
                if(cancelled)
                    logtext = $"{nameof(VehicleFaultRequest)}.{action} was cancelled.";
                else if(exception!=null)
                    logtext = $"{nameof(VehicleFaultRequest)}.{action} threw exception {exception}";
                else if (result!=null)
                    logtext = $"{nameof(VehicleFaultRequest)}.{action} found {result.Count} faults.";
                BothLogs.TryLog(()=>ApiLog.API(logtext));
            }
            
            #region Caption Data Sources

            public IPidDataSource PidCaptionDataSource
            {
                // The first matching source in list order wins, which is why higher quality
                // sources must be added first.
                get { return dataSources.FirstOrDefault(d => d is IPidDataSource) as IPidDataSource; }
            }

            public ISidDataSource SidCaptionDataSource
            {
                get { return dataSources.FirstOrDefault(d => d is ISidDataSource) as ISidDataSource; }
            }

            public IPpidDataSource PpidCaptionDataSource
            {
                get { return dataSources.FirstOrDefault(d => d is IPpidDataSource) as IPpidDataSource; }
            }

            public IPsidDataSource PsidCaptionDataSource
            {
                get { return dataSources.FirstOrDefault(d => d is IPsidDataSource) as IPsidDataSource; }
            }

            public IFmiCaptionDataSource FmiCaptionDataSource
            {
                get { return dataSources.FirstOrDefault(d => d is IFmiCaptionDataSource) as IFmiCaptionDataSource; }
            }

            private void SetPidCaption(Fault fault)
            {
                if (PidCaptionDataSource.GetPidCaptions(new short[] { fault.Identifier }).Captions
                    .TryGetValue(fault.Identifier, out var caption))
                {
                    fault.Caption = caption;
                }
                SetFmiCaption(fault);
            }

            private void SetSidCaption(Fault fault)
            {
                var caption = SidCaptionDataSource.GetSidCaption(fault.NodeId.Mid, fault.Identifier);
                // Null or empty text leaves the existing caption unchanged.
                if (!string.IsNullOrEmpty(caption))
                {
                    fault.Caption = caption;
                }
                SetFmiCaption(fault);
            }

            private void SetPpidCaption(Fault fault)
            {
                var result = PpidCaptionDataSource.GetPpidCaptions(new short[]{fault.Identifier});
                if(result.Captions.TryGetValue(fault.Identifier, out var caption))
                {
                    fault.Caption = caption;
                }
                SetFmiCaption(fault);
            }

            private void SetPsidCaption(Fault fault)
            {
                var tuple = new PsidFmiTuple {FMI = fault.Fmi, PSID = fault.Identifier};
                var captions = PsidCaptionDataSource.GetPsidFmiCaptions(fault.NodeId.Mid, new[] { tuple });
                // PSID captions carry their own FMI text, so the separate FMI source is not
                // queried for this type.
                if (captions.Captions.ContainsKey(tuple))
                {
                    // Both captions are set together from the same entry, overwriting any earlier
                    // caption on the fault.
                    captions.Captions.TryGetValue(tuple, out var data);
                    fault.Caption = data.PsidCaption;
                    fault.FmiCaption = data.FmiCaption;
                }
            }

            private void SetFmiCaption(Fault fault)
            {
                if (FmiCaptionDataSource.GetFmiCaptions(new byte[] { fault.Fmi }).Captions
                    .TryGetValue(fault.Fmi,out var caption))
                {
                    fault.FmiCaption = caption;
                }
            }

            #endregion Caption Data Sources
        }

        #endregion Execution
    }
}
