/*
 * Declares the command interfaces for diagnostic operations: clearing, counting and reading
 * faults, file transfer, fingerprints, node queries, on-vehicle tests, parameter control,
 * monitoring, reading and updating, periodic data, normal mode, traffic, trailer queries and log
 * requests. Every interface offers an obsolete ExecuteAsync(object userState) that reports through
 * the AsyncOpCompleted and ProgressChanged events, plus a Task-based ExecuteAsync taking a
 * CancellationToken; most also take an IProgress, and most keep an obsolete blocking Execute.
 * Callers usually set Connection, pick a target through SetNode, Node or a node list, fill Filter
 * or Properties, then await ExecuteAsync. Each command returns its own results interface.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Commands.Fault;
using Torronix.ApciPlus.Architecture.Commands.NodeRequest;
using Torronix.ApciPlus.Architecture.Commands.ParameterMonitoring;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Commands.OnVehicleTestRequest;
using Torronix.ApciPlus.Architecture.Commands.OnVehicleTestRun;
using Torronix.ApciPlus.Architecture.Commands.FingerprintRequest;
using Torronix.ApciPlus.Architecture.Commands.ParameterUpdate;
using Torronix.ApciPlus.Architecture.Commands.ReadPeriodicData;
using Torronix.ApciPlus.Architecture.Commands.ParameterControl;
using Torronix.ApciPlus.Architecture.Commands.SetEcuNormalMode;
using Torronix.ApciPlus.Architecture.Commands.FileTransfer;
using Torronix.ApciPlus.Architecture.Commands.TrailerNodeRequest;
using Torronix.ApciPlus.Architecture.Commands.VceLogRequest;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Architecture.Commands.TrafficRequest;
namespace Torronix.ApciPlus.Architecture.Commands {
    /// <summary>
    /// Fault clearing aimed at one node through SetNode or at several through SetNodes, with Filter
    /// choosing which faults the request covers; the result type is shared with
    /// IVehicleFaultClearing.
    /// </summary>
    public interface IFaultClearing : ICommand {
        [Obsolete("Use ExecuteAsync() instead")]
        IFaultClearingResults Execute();
        [Obsolete("Use ExecuteAsync() instead")]
        void ExecuteAsync(object userState);
        /// <summary>
        /// Chosen when ExecuteAsync() is called with no arguments; the default token never cancels,
        /// so the call runs until the command itself finishes.
        /// </summary>
        Task<Torronix.ApciPlus.Architecture.Results.IFaultClearingResults> ExecuteAsync(CancellationToken cancellationToken = default);
        /// <summary>
        /// A literal null first argument binds here, not to the obsolete object overload, because
        /// IProgress&lt;T&gt; is the more specific conversion; for example ExecuteAsync(null) gives
        /// a Task and reports no progress events.
        /// </summary>
        Task<Torronix.ApciPlus.Architecture.Results.IFaultClearingResults> ExecuteAsync(IProgress<FaultClearingProgressChangedArgs> progress, CancellationToken cancellationToken = default);
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<FaultClearingAsyncCompletedArgs> AsyncOpCompleted;
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<FaultClearingProgressChangedArgs> ProgressChanged;
        IConnection Connection { get; set; }
        /// <summary>
        /// No setter, so callers add to or read the list the command already holds instead of
        /// assigning a new one.
        /// </summary>
        IList<IDataSource> DataSources { get; }
        /// <summary>
        /// The new modifier hides a SetNode member inherited through ICommand, so a call made
        /// through an IFaultClearing reference reaches this declaration.
        /// </summary>
        new void SetNode(INode node);
        /// <summary>
        /// Takes a whole list of nodes, which the other fault interfaces here do not offer.
        /// </summary>
        new void SetNodes(IList<INode> nodes);
        IFaultFilter Filter { get; set; }
    }
    /// <summary>
    /// Fault counting for a single node; it declares no DataSources and no Properties, so Filter is
    /// the only way to shape the request.
    /// </summary>
    public interface IFaultCountRequest : ICommand {
        [Obsolete("Use ExecuteAsync() instead")]
        IFaultCountResults Execute();
        [Obsolete("Use ExecuteAsync() instead")]
        void ExecuteAsync(object userState);
        Task<Torronix.ApciPlus.Architecture.Results.IFaultCountResults> ExecuteAsync(IProgress<FaultCountRequestProgressChangedArgs> progress, CancellationToken cancellationToken = default);
        Task<Torronix.ApciPlus.Architecture.Results.IFaultCountResults> ExecuteAsync(CancellationToken cancellationToken = default);
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<FaultCountRequestAsyncCompletedArgs> AsyncOpCompleted;
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<FaultCountRequestProgressChangedArgs> ProgressChanged;
        IConnection Connection { get; set; }
        new void SetNode(INode node);
        IFaultFilter Filter { get; set; }
    }
    /// <summary>
    /// Fault reading for a single node; beyond Filter it carries IFaultProperties, and DataSources
    /// is exposed as on fault clearing.
    /// </summary>
    public interface IFaultRequest : ICommand {
        [Obsolete("Use ExecuteAsync() instead")]
        IFaultResults Execute();
        [Obsolete("Use ExecuteAsync() instead")]
        void ExecuteAsync(object userState);
        Task<Torronix.ApciPlus.Architecture.Results.IFaultResults> ExecuteAsync(IProgress<FaultRequestProgressChangedArgs> progress, CancellationToken cancellationToken = default);
        Task<Torronix.ApciPlus.Architecture.Results.IFaultResults> ExecuteAsync(CancellationToken cancellationToken = default);
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<FaultRequestAsyncCompletedArgs> AsyncOpCompleted;
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<FaultRequestProgressChangedArgs> ProgressChanged;
        IConnection Connection { get; set; }
        IList<IDataSource> DataSources { get; }
        new void SetNode(INode node);
        IFaultFilter Filter { get; set; }
        IFaultProperties Properties { get; set; }
    }
    /// <summary>
    /// The only command here that is IDisposable, so the caller that creates it is responsible for
    /// disposing it once ExecuteAsync has completed. Specification and Control are settable objects
    /// the transfer reads, and AbortOnFileError is a plain flag whose effect lives in the
    /// implementation.
    /// </summary>
    public interface IFileTransfer : ICommand, IDisposable {
        IConnection Connection { get; set; }
        new void SetNode(INode node);
        bool AbortOnFileError { get; set; }
        IFileTransferSpecification Specification { get; set; }
        IFileTransferControl Control { get; set; }
        [Obsolete("Use ExecuteAsync() instead")]
        IFileTransferResults Execute();
        [Obsolete("Use ExecuteAsync() instead")]
        void ExecuteAsync(object userState);
        Task<Torronix.ApciPlus.Architecture.Results.IFileTransferResults> ExecuteAsync(IProgress<FileTransferProgressChangedArgs> progress, CancellationToken cancellationToken = default);
        Task<Torronix.ApciPlus.Architecture.Results.IFileTransferResults> ExecuteAsync(CancellationToken cancellationToken = default);
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<FileTransferAsyncCompletedArgs> AsyncOpCompleted;
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<FileTransferProgressChangedArgs> ProgressChanged;
    }
    /// <summary>
    /// Fingerprint reading for one node, narrowed by an IFingerprintFilter; like most commands it
    /// exposes both a blocking and two Task-based entry points.
    /// </summary>
    public interface IFingerprintRequest : ICommand {
        [Obsolete("Use ExecuteAsync() instead")]
        IFingerprintResults Execute();
        [Obsolete("Use ExecuteAsync() instead")]
        void ExecuteAsync(object userState);
        Task<Torronix.ApciPlus.Architecture.Results.IFingerprintResults> ExecuteAsync(CancellationToken cancellationToken = default);
        Task<Torronix.ApciPlus.Architecture.Results.IFingerprintResults> ExecuteAsync(IProgress<FingerprintRequestProgressChangedArgs> progress, CancellationToken cancellationToken = default);
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<FingerprintRequestAsyncCompletedArgs> AsyncOpCompleted;
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<FingerprintRequestProgressChangedArgs> ProgressChanged;
        IConnection Connection { get; set; }
        new void SetNode(INode node);
        IFingerprintFilter Filter { get; set; }
    }
    /// <summary>
    /// Node query with no SetNode: which nodes are reported is shaped only by Filter and
    /// Properties, and DataSources is get-only.
    /// </summary>
    public interface INodeRequest : ICommand {
        [Obsolete("Use ExecuteAsync() instead")]
        INodeResults Execute();
        [Obsolete("Use ExecuteAsync() instead")]
        void ExecuteAsync(object userState);
        Task<Torronix.ApciPlus.Architecture.Results.INodeResults> ExecuteAsync(IProgress<NodeRequestProgressChangedArgs> progress, CancellationToken cancellationToken = default);
        Task<Torronix.ApciPlus.Architecture.Results.INodeResults> ExecuteAsync(CancellationToken cancellationToken = default);
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<NodeRequestAsyncCompletedArgs> AsyncOpCompleted;
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<NodeRequestProgressChangedArgs> ProgressChanged;
        IConnection Connection { get; set; }
        IList<IDataSource> DataSources { get; }
        INodeRequestProperties Properties { get; set; }
        INodeRequestFilter Filter { get; set; }
    }
    /// <summary>
    /// On-vehicle test listing that declares no Connection property, unlike the other commands
    /// here. Its SetNode takes a concrete node class rather than INode, so an INode must be of that
    /// class, or be converted to it, before it can be passed.
    /// </summary>
    public interface IOnVehicleTestRequest : ICommand {
        IList<IDataSource> DataSources { get; }
        new void SetNode(Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusNode node);
        /// <summary>
        /// Filter is a FilterExpression over ITestFilter rather than a plain filter object,
        /// matching the parameter request's filter shape.
        /// </summary>
        FilterExpression<ITestFilter> Filter { get; set; }
        [Obsolete("Use ExecuteAsync() instead")]
        IOnVehicleTestRequestResults Execute();
        [Obsolete("Use ExecuteAsync() instead")]
        void ExecuteAsync(object userState);
        Task<Torronix.ApciPlus.Architecture.Results.IOnVehicleTestRequestResults> ExecuteAsync(IProgress<TestRequestProgressChangedArgs> progress, CancellationToken cancellationToken = default);
        Task<Torronix.ApciPlus.Architecture.Results.IOnVehicleTestRequestResults> ExecuteAsync(CancellationToken cancellationToken = default);
        Torronix.ApciPlus.Architecture.Commands.OnVehicleTestRequest.ITestProperties Properties { get; set; }
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<TestRequestAsyncCompletedArgs> AsyncOpCompleted;
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<TestRequestProgressChangedArgs> ProgressChanged;
    }
    /// <summary>
    /// Runs one test definition on a node and is IFingerprintable. Besides the Task and event forms
    /// it offers Stop to end a running test and GetProgress to poll state without subscribing to
    /// events.
    /// </summary>
    public interface IOnVehicleTestRun : ICommand, IFingerprintable {
        IList<IDataSource> DataSources { get; }
        IConnection Connection { get; set; }
        new void SetNode(INode node);
        /// <summary>
        /// The test to run; ExecuteAsync uses whatever definition is set here, so assign it before
        /// starting.
        /// </summary>
        IOnVehicleTestDefinition Test { get; set; }
        [Obsolete("Use ExecuteAsync() instead")]
        IOnVehicleTestRunResults Execute();
        [Obsolete("Use ExecuteAsync() instead")]
        void ExecuteAsync(object userState);
        Task<Torronix.ApciPlus.Architecture.Results.IOnVehicleTestRunResults> ExecuteAsync(IProgress<TestRunProgressChangedArgs> progress, CancellationToken cancellationToken = default);
        Task<Torronix.ApciPlus.Architecture.Results.IOnVehicleTestRunResults> ExecuteAsync(CancellationToken cancellationToken = default);
        /// <summary>
        /// Stop and the CancellationToken are separate routes to end a run; a caller holding only
        /// the interface can use Stop even when no token was passed.
        /// </summary>
        void Stop();
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<TestRunAsyncCompletedArgs> AsyncOpCompleted;
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<TestRunProgressChangedArgs> ProgressChanged;
        TestRunProgress GetProgress();
    }
    /// <summary>
    /// Applies a ControlAction to one parameter; Action and InputOutput are both settable and are
    /// read when the command executes.
    /// </summary>
    public interface IParameterControl : ICommand {
        IList<IDataSource> DataSources { get; }
        IConnection Connection { get; set; }
        new void SetNode(INode node);
        ControlAction Action { get; set; }
        IParameter InputOutput { get; set; }
        [Obsolete("Use ExecuteAsync() instead")]
        IParameterControlResults Execute();
        [Obsolete("Use ExecuteAsync() instead")]
        void ExecuteAsync(object userState);
        Task<Torronix.ApciPlus.Architecture.Results.IParameterControlResults> ExecuteAsync(IProgress<ParameterControlProgressChangedArgs> progress, CancellationToken cancellationToken = default);
        Task<Torronix.ApciPlus.Architecture.Results.IParameterControlResults> ExecuteAsync(CancellationToken cancellationToken = default);
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<ParameterControlAsyncCompletedEventArgs> AsyncOpCompleted;
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<ParameterControlProgressChangedArgs> ProgressChanged;
    }
    /// <summary>
    /// Monitoring declares no blocking Execute, so results arrive only through the Task or through
    /// the obsolete completion event; Stop ends a running session.
    /// </summary>
    public interface IParameterMonitoring : ICommand {
        [Obsolete("Use ExecuteAsync() instead")]
        void ExecuteAsync(object userState);
        Task<Torronix.ApciPlus.Architecture.Results.IParameterMonitoringResult> ExecuteAsync(IProgress<MonitoringProgressChangedEventArgs> progress, CancellationToken cancellationToken = default);
        Task<Torronix.ApciPlus.Architecture.Results.IParameterMonitoringResult> ExecuteAsync(CancellationToken cancellationToken = default);
        void Stop();
        IConnection Connection { get; set; }
        /// <summary>
        /// A concrete settable List, so callers can replace the whole set or change the list in
        /// place.
        /// </summary>
        List<IParameter> Parameters { get; set; }
        bool AlwaysReportProgress { get; set; }
        bool ReportCompleteHistoryOnCompletion { get; set; }
        /// <summary>
        /// An unsigned value, so negative intervals cannot be expressed and zero is the smallest
        /// value the type allows; the unit is not given by this interface.
        /// </summary>
        uint MonitoringInterval { get; set; }
        /// <summary>
        /// Exposed as a settable property with the new modifier, hiding a Node member inherited
        /// through ICommand, rather than through SetNode as most commands do.
        /// </summary>
        new INode Node { get; set; }
        /// <summary>
        /// Returns a ReadOnlyCollection, so callers cannot add or remove histories through it while
        /// monitoring continues.
        /// </summary>
        System.Collections.ObjectModel.ReadOnlyCollection<ParameterHistory> GetCurrentParametersHistories();
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<MonitoringAsyncCompletedEventArgs> AsyncOpCompleted;
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<MonitoringProgressChangedEventArgs> ProgressChanged;
    }
    /// <summary>
    /// Parameter reading for one node, narrowed by a FilterExpression and shaped by Properties;
    /// ParameterContext is a further settable input read at execution.
    /// </summary>
    public interface IParameterRequest : ICommand {
        IList<IDataSource> DataSources { get; }
        IConnection Connection { get; set; }
        new void SetNode(INode node);
        FilterExpression<IParameterFilter> Filter { get; set; }
        [Obsolete("Use ExecuteAsync() instead")]
        IParameterResults Execute();
        [Obsolete("Use ExecuteAsync() instead")]
        void ExecuteAsync(object userState);
        Task<Torronix.ApciPlus.Architecture.Results.IParameterResults> ExecuteAsync(IProgress<ParameterRequestProgressChangedArgs> progress, CancellationToken cancellationToken = default);
        Task<Torronix.ApciPlus.Architecture.Results.IParameterResults> ExecuteAsync(CancellationToken cancellationToken = default);
        IParameterProperties Properties { get; set; }
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<ParameterRequestAsyncCompletedArgs> AsyncOpCompleted;
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<ParameterRequestProgressChangedArgs> ProgressChanged;
        ParameterContext ParameterContext { get; set; }
    }
    /// <summary>
    /// Writes parameters to one or more nodes and is IFingerprintable. Parameters is a list of node
    /// and parameter pairs rather than a dictionary, so one node may appear many times; for example
    /// AddParameterRange(n, [a, b]) adds two pairs, both keyed by n. ClearParameters empties the
    /// list for reuse.
    /// </summary>
    public interface IParameterUpdate : ICommand, IFingerprintable {
        IList<KeyValuePair<INode, IParameter>> Parameters { get; }
        void AddParameter(INode node, IParameter parameter);
        void AddParameterRange(INode node, IEnumerable<IParameter> parameters);
        void ClearParameters();
        IList<IDataSource> DataSources { get; }
        IConnection Connection { get; set; }
        IParameterUpdateProperties Properties { get; set; }
        [Obsolete("Use ExecuteAsync() instead")]
        IParameterUpdateResults Execute();
        [Obsolete("Use ExecuteAsync() instead")]
        void ExecuteAsync(object userState);
        Task<Torronix.ApciPlus.Architecture.Results.IParameterUpdateResults> ExecuteAsync(IProgress<ParameterUpdateProgressChangedArgs> progress, CancellationToken cancellationToken = default);
        Task<Torronix.ApciPlus.Architecture.Results.IParameterUpdateResults> ExecuteAsync(CancellationToken cancellationToken = default);
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<ParameterUpdateAsyncCompletedArgs> AsyncOpCompleted;
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<ParameterUpdateProgressChangedArgs> ProgressChanged;
    }
    /// <summary>
    /// Prefailed DTC reading for a single node, with no filter or properties beyond Connection and
    /// SetNode.
    /// </summary>
    public interface IPrefailedDtcsRequest : ICommand {
        [Obsolete("Use ExecuteAsync() instead")]
        IPrefailedDtcsResults Execute();
        [Obsolete("Use ExecuteAsync() instead")]
        void ExecuteAsync(object userState);
        Task<Torronix.ApciPlus.Architecture.Results.IPrefailedDtcsResults> ExecuteAsync(IProgress<PrefailedDtcsRequestProgressChangedArgs> progress, CancellationToken cancellationToken = default);
        Task<Torronix.ApciPlus.Architecture.Results.IPrefailedDtcsResults> ExecuteAsync(CancellationToken cancellationToken = default);
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<PrefailedDtcsRequestAsyncCompletedArgs> AsyncOpCompleted;
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<PrefailedDtcsRequestProgressChangedArgs> ProgressChanged;
        IConnection Connection { get; set; }
        new void SetNode(INode node);
    }
    /// <summary>
    /// Periodic data reading has no blocking Execute. DDDID is a byte, so it can only hold 0 to
    /// 255, and ReadPeriodicDataSpeed selects a speed from its own enum.
    /// </summary>
    public interface IReadPeriodicDataRequest : ICommand {
        new void SetNode(INode node);
        [Obsolete("Use ExecuteAsync() instead")]
        void ExecuteAsync(object userState);
        Task<Torronix.ApciPlus.Architecture.Results.IReadPeriodicDataResult> ExecuteAsync(IProgress<ReadPeriodicDataProgressChangedEventArgs> progress, CancellationToken cancellationToken = default);
        Task<Torronix.ApciPlus.Architecture.Results.IReadPeriodicDataResult> ExecuteAsync(CancellationToken cancellationToken = default);
        IConnection Connection { get; set; }
        byte DDDID { get; set; }
        ReadPeriodicDataSpeed ReadPeriodicDataSpeed { get; set; }
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<ReadPeriodicDataCompletedEventArgs> AsyncOpCompleted;
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<ReadPeriodicDataProgressChangedEventArgs> ProgressChanged;
    }
    /// <summary>
    /// Normal mode setting that exposes the target both as a settable Node property and through a
    /// hiding SetNode, so either route can supply the node.
    /// </summary>
    public interface ISetEcuNormalMode : ICommand {
        [Obsolete("Use ExecuteAsync() instead")]
        ISetEcuNormalModeResults Execute();
        [Obsolete("Use ExecuteAsync() instead")]
        void ExecuteAsync(object userState);
        Task<Torronix.ApciPlus.Architecture.Results.ISetEcuNormalModeResults> ExecuteAsync(IProgress<SetEcuNormalModeProgressChangedArgs> progress, CancellationToken cancellationToken = default);
        Task<Torronix.ApciPlus.Architecture.Results.ISetEcuNormalModeResults> ExecuteAsync(CancellationToken cancellationToken = default);
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<SetEcuNormalModeAsyncCompletedArgs> AsyncOpCompleted;
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<SetEcuNormalModeProgressChangedArgs> ProgressChanged;
        IConnection Connection { get; set; }
        INode Node { get; set; }
        new void SetNode(INode node);
    }
    /// <summary>
    /// Traffic capture whose length is given by DurationMs; being an int, the type admits zero and
    /// negative values, and this interface does not restrict them.
    /// </summary>
    public interface ITrafficRequest : ICommand {
        [Obsolete("Use ExecuteAsync() instead")]
        ITrafficRequestResults Execute();
        [Obsolete("Use ExecuteAsync() instead")]
        void ExecuteAsync(object userState);
        Task<Torronix.ApciPlus.Architecture.Results.ITrafficRequestResults> ExecuteAsync(IProgress<TrafficRequestProgressChangedArgs> progress, CancellationToken cancellationToken = default);
        Task<Torronix.ApciPlus.Architecture.Results.ITrafficRequestResults> ExecuteAsync(CancellationToken cancellationToken = default);
        IConnection Connection { get; set; }
        int DurationMs { get; set; }
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<TrafficRequestAsyncCompletedArgs> AsyncOpCompleted;
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<TrafficRequestProgressChangedArgs> ProgressChanged;
    }
    /// <summary>
    /// Trailer fault reading targets an ITrailerNode through SetTrailerNode instead of SetNode. It
    /// has no IProgress overload even though ProgressChanged is declared, so progress is available
    /// only on the obsolete event path, and ExecuteAsync(null) binds to the obsolete object
    /// overload.
    /// </summary>
    public interface ITrailerFaultRequest : ICommand {
        [Obsolete("Use ExecuteAsync() instead")]
        ITrailerFaultResults Execute();
        [Obsolete("Use ExecuteAsync() instead")]
        void ExecuteAsync(object userState);
        Task<Torronix.ApciPlus.Architecture.Results.ITrailerFaultResults> ExecuteAsync(CancellationToken cancellationToken = default);
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<TrailerFaultRequestAsyncCompletedArgs> AsyncOpCompleted;
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<TrailerFaultRequestProgressChangedArgs> ProgressChanged;
        IConnection Connection { get; set; }
        void SetTrailerNode(ITrailerNode trailerNode);
    }
    /// <summary>
    /// Trailer node query that takes no node or filter input; like the trailer fault request it
    /// offers no IProgress overload, so a literal null argument selects the obsolete event-based
    /// call.
    /// </summary>
    public interface ITrailerNodeRequest : ICommand {
        [Obsolete("Use ExecuteAsync() instead")]
        ITrailerNodeResults Execute();
        [Obsolete("Use ExecuteAsync() instead")]
        void ExecuteAsync(object userState);
        Task<Torronix.ApciPlus.Architecture.Results.ITrailerNodeResults> ExecuteAsync(CancellationToken cancellationToken = default);
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<TrailerNodeRequestAsyncCompletedArgs> AsyncOpCompleted;
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<TrailerNodeRequestProgressChangedArgs> ProgressChanged;
        IConnection Connection { get; set; }
    }
    /// <summary>
    /// Log request configured through a Properties type from a different namespace than the other
    /// commands' properties.
    /// </summary>
    public interface IVceLogRequest : ICommand {
        [Obsolete("Use ExecuteAsync() instead")]
        IVceLogResults Execute();
        [Obsolete("Use ExecuteAsync() instead")]
        void ExecuteAsync(object userState);
        Task<Torronix.ApciPlus.Architecture.Results.IVceLogResults> ExecuteAsync(IProgress<VceLogRequestProgressChangedArgs> progress, CancellationToken cancellationToken = default);
        Task<Torronix.ApciPlus.Architecture.Results.IVceLogResults> ExecuteAsync(CancellationToken cancellationToken = default);
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<VceLogRequestAsyncCompletedArgs> AsyncOpCompleted;
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<VceLogRequestProgressChangedArgs> ProgressChanged;
        IConnection Connection { get; set; }
        Torronix.ApciPlus.Tea2.VceLogRequest.RequestProperties Properties { get; set; }
    }
    /// <summary>
    /// Fault clearing without any node selection: it declares no SetNode, SetNodes or DataSources,
    /// so only Connection and Filter shape the request, while it returns the same results type as
    /// IFaultClearing.
    /// </summary>
    public interface IVehicleFaultClearing : ICommand {
        [Obsolete("Use ExecuteAsync() instead")]
        IFaultClearingResults Execute();
        [Obsolete("Use ExecuteAsync() instead")]
        void ExecuteAsync(object userState);
        Task<Torronix.ApciPlus.Architecture.Results.IFaultClearingResults> ExecuteAsync(IProgress<VehicleFaultClearingProgressChangedArgs> progress, CancellationToken cancellationToken = default);
        Task<Torronix.ApciPlus.Architecture.Results.IFaultClearingResults> ExecuteAsync(CancellationToken cancellationToken = default);
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<VehicleFaultClearingAsyncCompletedArgs> AsyncOpCompleted;
        [Obsolete("Use ExecuteAsync() instead")]
        event EventHandler<VehicleFaultClearingProgressChangedArgs> ProgressChanged;
        IConnection Connection { get; set; }
        IFaultFilter Filter { get; set; }
    }
}
