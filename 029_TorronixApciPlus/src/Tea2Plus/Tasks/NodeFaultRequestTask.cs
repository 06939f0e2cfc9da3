/*
 * Collects the faults of one node. The constructor queues diagnostic request tasks chosen from the
 * fault filter and the property flags. Callbacks attached to those tasks add follow-up tasks as
 * results arrive: after a DTC list is read, AfterDtcs queues per-DTC snapshot and extended-data
 * requests and a DID info lookup; AfterDidInfo queues parameter binding and definition lookups;
 * AfterDefinitions queues presentations. GetResult, called once the set has run, reads the task
 * results, filters them and attaches captions, snapshots and extended data. In hash mode, snapshot
 * and extended-data bytes come from recorded ReadDTCInformation responses grouped by DTC instead
 * of per-DTC requests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands.Fault;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Commands.Fault;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Utilities;
using StatusFilter = Torronix.ApciPlus.Tea2Plus.Commands.Fault.StatusFilter;
using Torronix.ApciPlus.Properties;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
  /// <summary>
  /// Subtasks are added through Add, both in the constructor and later from the Cliff callbacks.
  /// GetResult then finds each result by task type, so the queued task types decide which parts of
  /// each fault get filled.
  /// </summary>
  internal class NodeFaultRequestTask : SequentialTaskSet
  {
    /// <summary>
    /// Shared by all instances, including the static parsing helpers, which log an exception before
    /// throwing it.
    /// </summary>
    private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(NodeFaultRequestTask)));
    /// <summary>
    /// Passed unchanged to the status-mask, snapshot and extended-data request tasks.
    /// </summary>
    private readonly bool requestUserDefinedDtc;
    /// <summary>
    /// Set only by PrepareHashLookup. When true, AfterDtcs queues no per-DTC requests, the DID info
    /// lookup is always queued, and the parameter lookups fetch every parameter instead of a
    /// filtered list.
    /// </summary>
    private bool isUsingScriptBuilderHash;
    /// <summary>
    /// Keyed by the hash code of each response's DTC. Each value holds every parsed snapshot
    /// response for that DTC, in hashLookup order. Null unless hash mode is on.
    /// </summary>
    private Dictionary<int, List<DTCSnapshotRecordByDTCNumberConfirmParams>> scriptBuilderSnapshotHash;
    /// <summary>
    /// Same layout as scriptBuilderSnapshotHash, but for extended-data responses. Null unless hash
    /// mode is on.
    /// </summary>
    private Dictionary<int, List<DTCExtendedDataRecordByDTCNumberConfirmParams>> scriptBuilderExtendedDataHash;
    /// <summary>
    /// Passed to every diagnostic request task created here.
    /// </summary>
    private readonly IDiagnosticServices appLayer;
    private readonly ushort sa;
    /// <summary>
    /// Flags select which fault parts are requested. SnapshotRecordNumber, ExtendedDataRecordNumber
    /// and DtcFormat feed the request tasks.
    /// </summary>
    private readonly Tea2PlusFaultProperties properties;
    private readonly Tea2PlusNode node;
    /// <summary>
    /// May be null, which requests all supported DTCs. Otherwise its runtime type picks the request
    /// path in AddDtcRetrievalTask.
    /// </summary>
    private readonly IFaultFilter filter;
    private readonly IDtcDataSource dtcDataSource;
    private readonly IParameterDataSource parameterDataSource;
    private readonly IFailureComponentDataSource failureComponentDataSource;

    // Constructor
    public NodeFaultRequestTask(IDiagnosticServices appLayer, ushort sa, Tea2PlusFaultProperties properties,
      Tea2PlusNode node, IFaultFilter filter, IDtcDataSource dtcDataSource,
      IFailureComponentDataSource failureComponentDataSource, IParameterDataSource parameterDataSource,
      int priority, bool isUsingScriptBuilderHash, bool requestUserDefinedDtc, List<byte[]> hashLookup,
      PartialProgressTracker progressTracker)
      : base(priority)
    {
      // Rejects the StatusByteTranslatedTexts flag up front; no code path here produces those
      // texts.
      Check.InRange.Require(log,
        (properties.Flags & FaultProperty.StatusByteTranslatedTexts) ==
        0, "properties.Flags", properties.Flags,
        "StatusByteTranslatedTexts not supported.");
      this.appLayer = appLayer;
      this.sa = sa;
      this.properties = properties;
      this.node = node;
      this.filter = filter;
      this.dtcDataSource = dtcDataSource;
      this.failureComponentDataSource = failureComponentDataSource;
      this.parameterDataSource = parameterDataSource;
      this.requestUserDefinedDtc = requestUserDefinedDtc;
      // Must run before any callback reads isUsingScriptBuilderHash or the hash dictionaries.
      PrepareHashLookup(isUsingScriptBuilderHash, hashLookup);
      // Assigned before AddSubTasks because AddSubTasks registers the DTC task with this tracker
      // when it is a PartialProgressTracker.
      ProgressTracker = progressTracker;
      AddSubTasks();
    }

    /// <summary>
    /// Returns null, with errors null, while the set is not completed, and rethrows the first
    /// subtask exception if it failed. The enrichment order matters: status filtering runs first so
    /// later steps only touch kept faults. Missing captions, components or unknown extended-data
    /// records become per-fault errors without removing the fault.
    /// </summary>
    public IList<Tea2PlusFault> GetResult(out List<FaultException> errors)
    {
      if (!ValidateTaskCompleted())
      {
        errors = null;
        return null;
      }
      errors = new List<FaultException>();
      var faults = GetDtcResult();
      ValidateIfStatusFilter(faults);
      AddSnapshotsAvailability(faults);
      errors.AddRange(AddDoidsAndCaptions(faults));
      AddSnapshots(faults);
      AddExtendedDatas(faults, errors);
      // One repeated fault id invalidates the whole list. A single error, built from the first
      // duplicate found, is reported, and the list is emptied.
      if (ContainsDuplicates(faults))
      {
        var exception = new DuplicateDtcException(faults, NodeId, $"Duplicate faultcodes are reported for node {NodeId}");
        var duplicate = GetFirstDuplicate(faults);
        errors.Add(new FaultException(NodeId, duplicate.Id, exception));
        log.Error(exception);
        faults.Clear();
      }
      return faults;
    }

    /// <summary>
    /// Applies only to a StatusFilter. The request itself used the filter's status-byte
    /// combination, so this narrows the answer further. A fault is kept when its Status equals one
    /// of the wanted statuses. Example: with Statuses {Inactive} and SkipInactiveHealed set, an
    /// inactive fault that IsInactiveHealed is removed, while an inactive, not-healed fault stays.
    /// </summary>
    private void ValidateIfStatusFilter(IList<Tea2PlusFault> faults)
    {
      var sf = this.filter as StatusFilter;
      if (sf == null)
      {
        return;
      }
      var wantedStatuses = sf.Statuses;
      // Removals are collected first so the list is not changed while the foreach walks it.
      var faultsToRemove = new List<Tea2PlusFault>();

      foreach (var fault in faults)
      {
        var accepted = false;
        foreach (var wantedStatus in wantedStatuses)
        {
          if (wantedStatus != fault.Status)
          {
            continue;
          }
          if (wantedStatus == Communication.Iso14229.ApplicationLayer.Status.Inactive &&
              sf.SkipInactiveHealed && fault.IsInactiveHealed)
          {
            continue;
          }
          accepted = true;
          break;
        }
        if (!accepted)
        {
          faultsToRemove.Add(fault);
        }
      }

      foreach (var faultToRemove in faultsToRemove)
      {
        faults.Remove(faultToRemove);
      }
    }

    /// <summary>
    /// Compares the fault count with the number of distinct ids. Example: ids A, B, A give 3
    /// against 2 groups, so the result is true. A null sequence counts as no duplicates.
    /// </summary>
    private static bool ContainsDuplicates(IEnumerable<Tea2PlusFault> tea2PlusFaults)
    {
      return tea2PlusFaults != null && !(tea2PlusFaults.Count() == tea2PlusFaults.GroupBy(x => x.Id).Count());
    }

    /// <summary>
    /// Returns a fault from the first id group, in input order, that has more than one member.
    /// </summary>
    private static Tea2PlusFault GetFirstDuplicate(IEnumerable<Tea2PlusFault> tea2PlusFaults)
    {
      // Find the first group that has a count > 1
      Tea2PlusFault first = null;
      try
      {
        first = tea2PlusFaults.GroupBy(x => x.Id).FirstOrDefault(y => y.Count() > 1).FirstOrDefault();
      }
      catch
      {
      }

      return first;
    }

    /// <summary>
    /// Rethrows the stored failure so callers see the real cause. Any state other than Failed or
    /// Completed yields false.
    /// </summary>
    private bool ValidateTaskCompleted()
    {
      if (State == TaskState.Failed)
      {
        var exception = GetFirstException();
        Check.NotNull.Assert(log, exception, "Task failed but there is no exception.");
        throw exception;
      }

      return State == TaskState.Completed;
    }

    /// <summary>
    /// Walks the subtasks in their stored order and returns from the first DTC-producing task
    /// found. A ReportDtcTask with no entry for this node is skipped. A snapshot or extended-data
    /// task yields one fault built from the filtered DTC and the status byte in its response. With
    /// no match, the result is an empty list.
    /// </summary>
    private IList<Tea2PlusFault> GetDtcResult()
    {
      foreach (var task in Tasks)
      {
        var dtcTask = task as ReportDtcTask;
        if (dtcTask != null)
        {
          IList<Tea2PlusFault> resultList;
          if (!dtcTask.GetResult().TryGetValue(NodeId, out resultList))
          {
            continue;
          }
          return resultList;
        }

        var snapshotTask = task as ReportDtcSnapshotRecordByDtcNumber;
        if (snapshotTask != null)
        {
          var snapshot = snapshotTask.GetResult();
          return GetFaultList(snapshot.DtcStatus);
        }

        var extendedTask = task as ReportDtcExtendedDataRecordByDtcNumber;
        if (extendedTask != null)
        {
          var result = extendedTask.GetResult();
          return GetFaultList(result.DtcStatus);
        }
      }
      return new List<Tea2PlusFault>();
    }

    // Method
    private List<Tea2PlusFault> GetFaultList(DtcStatusByte status)
    {
      // Relies on filter being a DtcFilter, which is the case when AddTasksForDtcFilter queued the
      // snapshot or extended-data task directly.
      var dtc = new Tea2PlusFault(NodeId, ((DtcFilter)filter).Dtc, status);
      return new List<Tea2PlusFault>
      {
        dtc
      };
    }

    /// <summary>
    /// Looks up each fault's FailureComponentIdentifier in components and its FailureTypeByte in
    /// the caption table. A missing key logs an error and adds one FaultException for that fault. A
    /// null dictionary skips its lookup entirely. Faults are enriched in place.
    /// </summary>
    private List<FaultException> AddDoidsAndCaptions(IEnumerable<Tea2PlusFault> faults, IDictionary<ushort, FailureComponentData> components, IDictionary<byte, string> dtcFailureTypeCaptions)
    {
      var errors = new List<FaultException>();
      foreach (var fault in faults)
      {
        if (components != null)
        {
          FailureComponentData component;
          if (!components.TryGetValue(fault.Dtc.FailureComponentIdentifier, out component))
          {
            var exception = new FailureComponentDataSourceException(failureComponentDataSource, this.node, fault.Dtc.FailureComponentIdentifier);
            log.Error(exception);
            errors.Add(new FaultException(fault.NodeId, fault.Id, exception));
          }
          else
          {
            fault.FailureComponent = component;
          }
        }

        if (dtcFailureTypeCaptions != null)
        {
          string result;
          if (!dtcFailureTypeCaptions.TryGetValue(fault.Dtc.FailureTypeByte, out result))
          {
            var exception = new DtcDataSourceException(dtcDataSource, this.node, fault.Dtc.FailureTypeByte);
            log.Error(exception);
            errors.Add(new FaultException(fault.NodeId, fault.Id, exception));
          }
          else
          {
            fault.DtcFailureTypeByteTranslatedTexts = result;
            // Marks the caption as a translated text for consumers of the fault.
            fault.FailureTypeByteTranslatedTextsAreTextsTranslated = true;
          }
        }
      }
      return errors;
    }

    /// <summary>
    /// The identification task exists only when availability was requested without snapshot data,
    /// so these placeholder snapshots never meet decoded ones from AddSnapshots.
    /// </summary>
    private void AddSnapshotsAvailability(IEnumerable<Tea2PlusFault> faults)
    {
      var snapshotAvailabilityTask = SingleOrDefaultOfType<ReportDtcSnapshotIdentification>();
      if (snapshotAvailabilityTask != null)
      {
        foreach (var fault in faults)
        {
          // FirstOrDefault on key/value pairs yields a default pair with a null Value when no
          // entry matches this DTC, so such faults are left untouched.
          var snapshotAvailability =
            snapshotAvailabilityTask.GetResult().FirstOrDefault(f => f.Key == fault.Dtc);
          if (snapshotAvailability.Value != null)
          {
            foreach (var snapshotRecordNumber in snapshotAvailability.Value)
            {
              if (fault.Snapshots == null)
              {
                fault.Snapshots = new Snapshots();
              }
              // Adds a placeholder that carries only the record number and no parameters. The
              // Contains check keeps each record number once per fault.
              var snapshot = new Snapshot((SnapshotRecordNumber)snapshotRecordNumber, null);
              if (!fault.Snapshots.Contains(snapshot))
              {
                fault.Snapshots.Add(snapshot);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Reads the component and caption tables fetched by the caption task. With no caption task, no
    /// lookups run and no errors are reported.
    /// </summary>
    private List<FaultException> AddDoidsAndCaptions(IEnumerable<Tea2PlusFault> faults)
    {
      var captionTask = SingleOrDefaultOfType<FaultCodeCaptionTask>();
      if (captionTask != null)
      {
        var components = captionTask.GetComponents();
        var dtcFailureTypeCaptions = captionTask.GetDtcFailureTypeResult();
        return AddDoidsAndCaptions(faults, components, dtcFailureTypeCaptions);
      }
      return new List<FaultException>();
    }

    /// <summary>
    /// Both the binding and the definition task must exist once snapshots are expected;
    /// AfterDidInfo adds them. Presentations are optional.
    /// </summary>
    private void AddSnapshots(IEnumerable<Tea2PlusFault> faults)
    {
      var snapshotTasks = TasksOfType<ReportDtcSnapshotRecordByDtcNumber>();

      if (!isUsingScriptBuilderHash && !snapshotTasks.Any())
      {
        return;
      }

      var bindingTask = SingleOrDefaultOfType<ParameterBindingTask>();
      Check.NotNull.Assert(log, bindingTask, "No bindings for snapshots.");
      var bindings = GetDidBindings(bindingTask);

      var definitionTask = SingleOrDefaultOfType<ParameterDefinitionTask>();
      Check.NotNull.Assert(log, definitionTask, "No definitions for snapshots.");
      var metadatas = GetMetadatas(definitionTask, bindings);

      var presentationTask = SingleOrDefaultOfType<ParameterPresentationTask>();
      var presentations = GetPresentations(presentationTask, definitionTask);

      foreach (var fault in faults)
      {
        if (!isUsingScriptBuilderHash)
        {
          // In request mode, a fault is matched to the snapshot request made for its exact DTC. A
          // fault with no such request keeps whatever Snapshots it already had.
          var snapshotTask = snapshotTasks.FirstOrDefault(t => t.DtcMaskRecord == fault.Dtc);
          if (snapshotTask != null)
          {
            fault.Snapshots = CreateSnapshots(snapshotTask.GetResult().SnapshotData, bindings, metadatas, presentations);
          }
        }
        else
        {
          AddSnapshotsFromHash(fault, bindings, metadatas, presentations);
        }
      }
    }

    /// <summary>
    /// Parses a recorded response into snapshot parameters and files it under its DTC's hash code.
    /// A response that fails to parse is dropped silently, so it simply contributes no data.
    /// </summary>
    private void AddPositiveSnapshotResponse(byte[] message)
    {
      try
      {
        var dtcSnapshotRecordByDTCNumberConfirmParams =
          new DTCSnapshotRecordByDTCNumberConfirmParams(new AI(1, 2, TAType.Physical), message);

        // The hash code is the dictionary key, and AddSnapshotsFromHash looks faults up with the
        // same GetHashCode call on fault.Dtc.
        int cs = dtcSnapshotRecordByDTCNumberConfirmParams.DTC.GetHashCode();

        List<DTCSnapshotRecordByDTCNumberConfirmParams> resultsList;
        if (!scriptBuilderSnapshotHash.TryGetValue(cs, out resultsList))
        {
          resultsList = new List<DTCSnapshotRecordByDTCNumberConfirmParams>();
          scriptBuilderSnapshotHash.Add(cs, resultsList);
        }

        resultsList.Add(dtcSnapshotRecordByDTCNumberConfirmParams);
      }
      catch
      {
      }
    }

    /// <summary>
    /// Mirror of AddPositiveSnapshotResponse for extended-data responses, feeding
    /// scriptBuilderExtendedDataHash.
    /// </summary>
    private void AddPositiveExtendedDataResponse(byte[] message)
    {
      try
      {
        var dtcExtendedDataRecordByDTCNumberConfirmParams =
          new DTCExtendedDataRecordByDTCNumberConfirmParams(new AI(1, 2, TAType.Physical), message);

        int cs = dtcExtendedDataRecordByDTCNumberConfirmParams.DTC.GetHashCode();

        List<DTCExtendedDataRecordByDTCNumberConfirmParams> resultsList;
        if (!scriptBuilderExtendedDataHash.TryGetValue(cs, out resultsList))
        {
          resultsList = new List<DTCExtendedDataRecordByDTCNumberConfirmParams>();
          scriptBuilderExtendedDataHash.Add(cs, resultsList);
        }

        resultsList.Add(dtcExtendedDataRecordByDTCNumberConfirmParams);
      }
      catch
      {
      }
    }

    /// <summary>
    /// Called once from the constructor. With hash mode off, both dictionaries stay null and
    /// hashLookup is ignored. With it on, hashLookup must not be null. Only messages of at least
    /// five bytes are considered, and each is routed by its second byte; all others are ignored.
    /// </summary>
    internal void PrepareHashLookup(bool isUsingScriptBuilderHash, List<byte[]> hashLookup)
    {
      this.isUsingScriptBuilderHash = isUsingScriptBuilderHash;
      if (!this.isUsingScriptBuilderHash)
      {
        return;
      }
      scriptBuilderSnapshotHash = new Dictionary<int, List<DTCSnapshotRecordByDTCNumberConfirmParams>>();
      scriptBuilderExtendedDataHash = new Dictionary<int, List<DTCExtendedDataRecordByDTCNumberConfirmParams>>();
      foreach (var message in hashLookup)
      {
        // 0x59: positive response to ReadDTCInformation
        if (message.Length >= 5 && message[0] == 0x59)
        {
          // 0x04: reportDTCSnapshotRecordByDTCNumber
          if (message[1] == 0x04)
          {
            AddPositiveSnapshotResponse(message);
          }
          // 0x06: reportDTCExtendedDataRecordByDTCNumber
          else if (message[1] == 0x06)
          {
            AddPositiveExtendedDataResponse(message);
          }
        }
      }
    }

    /// <summary>
    /// Concatenates the SnapshotData of every stored response for this DTC and decodes it as one
    /// stream. This works because each record in the stream starts with its own record number and
    /// DID count. A fault with no stored response keeps its existing Snapshots.
    /// </summary>
    private void AddSnapshotsFromHash(Tea2PlusFault fault, IDictionary<string, IParameterBinding> bindings, IDictionary<string, IParameterMetadata> metadatas, IDictionary<string, IParameterPresentation> presentations)
    {
      if (!scriptBuilderSnapshotHash.ContainsKey(fault.Dtc.GetHashCode()))
      {
        return;
      }
      List<DTCSnapshotRecordByDTCNumberConfirmParams> candidates = scriptBuilderSnapshotHash[fault.Dtc.GetHashCode()];
      List<byte> data = new List<byte>();
      foreach (var bt in candidates.Select(p => p.SnapshotData))
      {
        data.AddRange(bt);
      }
      fault.Snapshots = CreateSnapshots(data.ToArray(), bindings, metadatas, presentations);
    }

    /// <summary>
    /// Same concatenation as AddSnapshotsFromHash, for extended data. error is null when nothing is
    /// stored for the DTC or every record number is known.
    /// </summary>
    private void AddExtendedDatasFromHash(Tea2PlusFault fault, out UnknownRecordNumberException error)
    {
      if (!scriptBuilderExtendedDataHash.ContainsKey(fault.Dtc.GetHashCode()))
      {
        error = null;
        return;
      }
      List<DTCExtendedDataRecordByDTCNumberConfirmParams> candidates = scriptBuilderExtendedDataHash[fault.Dtc.GetHashCode()];
      List<byte> data = new List<byte>();
      foreach (var bt in candidates.Select(p => p.ExtendedData))
      {
        data.AddRange(bt);
      }
      fault.ExtendedDatas = CreateExtendedDatas(data.ToArray(), out error);
    }

    /// <summary>
    /// Unknown record numbers become per-fault errors. Duplicate record numbers and truncated
    /// records that are not ignored surface as exceptions from CreateExtendedDatas.
    /// </summary>
    private void AddExtendedDatas(IEnumerable<Tea2PlusFault> faults, List<FaultException> errors)
    {
      var extendedDatasTasks = TasksOfType<ReportDtcExtendedDataRecordByDtcNumber>();

      if (!isUsingScriptBuilderHash && !extendedDatasTasks.Any())
      {
        return;
      }

      foreach (var fault in faults)
      {
        UnknownRecordNumberException error;
        if (!isUsingScriptBuilderHash)
        {
          var snapshotTask = extendedDatasTasks.FirstOrDefault(t => t.DtcMaskRecord == fault.Dtc);
          if (snapshotTask == null)
          {
            return;
          }
          fault.ExtendedDatas = CreateExtendedDatas(snapshotTask.GetResult().ExtendedData, out error);
          if (error != null)
          {
            errors.Add(new FaultException(NodeId,  fault.Id, error));
          }
        }
        else
        {
          AddExtendedDatasFromHash(fault, out error);
          if (error != null)
          {
            errors.Add(new FaultException(NodeId,  fault.Id, error));
          }
        }
      }
    }

    /// <summary>
    /// Prefers the dedicated presentation task. Otherwise it falls back to the Presentation carried
    /// by each definition. With neither task, it returns null, and AddPresentation then leaves
    /// parameters without presentation.
    /// </summary>
    private static IDictionary<string, IParameterPresentation> GetPresentations(ParameterPresentationTask presentationsTask, ParameterDefinitionTask definitionsTask)
    {
      if (presentationsTask != null)
      {
        return presentationsTask.GetResult();
      }
      if (definitionsTask == null)
      {
        return null;
      }
      return definitionsTask.GetResult().ToDictionary(k => k.Key, v => (IParameterPresentation)v.Value.Presentation);
    }

    /// <summary>
    /// Builds the initial pipeline. The DTC task comes first. A Cliff on it runs AfterDtcs when
    /// snapshots or extended data are wanted. A Bridge feeds its DTCs into the caption task when
    /// captions or failure components are wanted. Any nonzero Flags makes AreDtcsRequested true, so
    /// with a valid filter, dtcTask is set whenever the later blocks run.
    /// </summary>
    private void AddSubTasks()
    {
      TaskBase dtcTask = null;
      if (AreDtcsRequested)
      {
        dtcTask = AddDtcRetrievalTask();
      }
      if (AreSnapshotsRequested || AreExtendedDatasRequested)
      {
        Add(CreateCliff(dtcTask));
        // Registers the DTC task so AfterDtcs can later report it through PartialTaskDone.
        var t = ProgressTracker as PartialProgressTracker;
        if (t != null)
        {
          t.RegisterPartialTask(dtcTask);
        }
      }
      if (AreFailureComponentsRequested || AreDtcCaptionsRequested)
      {
        var task = CreateFaultCodeCaptionTask();
        // Transfer dtc
        Add(CreateBridge(dtcTask, task));
        // True only when DoidTranslatedTexts is set. The format comes from the properties when
        // given; otherwise it is read from the node by a number-of-DTC request, whose Bridge calls
        // TransferDtcFormat.
        if (IsDtcFormatNeeded)
        {
          if (IsDtcFormatMissing)
          {
            var formatTask = CreateDtcFormatTask();
            Add(formatTask);
            Add(CreateBridge(formatTask, task));
          }
          else
          {
            task.SetFormat(DtcFormat);
          }
        }
        Add(task);
      }
    }

    /// <summary>
    /// Returns the task whose result lists the faults, or the snapshot or extended-data task for a
    /// single-DTC filter. The snapshot identification request is queued only when snapshot data
    /// itself is not requested.
    /// </summary>
    private TaskBase AddDtcRetrievalTask()
    {
      TaskBase dtcTask = null;
      if (AreSnapshotsAvailabilityRequested && !AreSnapshotsRequested)
      {
        var snapshotAvailabilityTask = new ReportDtcSnapshotIdentification(appLayer, sa, node.Id.PhysicalAddress,
          TAType.Physical, Priority);
        Add(snapshotAvailabilityTask);
      }

      if (filter != null)
      {
        if (filter is DtcStatusByteMaskFilter)
        {
          AddDtcTaskForStatusMaskFilter(out dtcTask);
        }
        else if (filter is DtcFilter)
        {
          AddTasksForDtcFilter(out dtcTask);
        }
        else if (filter is StatusFilter)
        {
          AddDtcTaskForStatusFilter(out dtcTask);
        }
        else
        {
          Check.Assert(log, false, "Invalid filter.");
        }
      }
      else
      {
        AddDtcTaskForNullFilter(out dtcTask);
      }
      return dtcTask;
    }

    /// <summary>
    /// The ECU is queried with the status-byte combination. The finer status check happens later in
    /// ValidateIfStatusFilter.
    /// </summary>
    private void AddDtcTaskForStatusFilter(out TaskBase dtcTask)
    {
      var statusFilter = (StatusFilter)filter;
      var dtcTaskForStatusByteMask = CreateDtcTask(new DtcStatusByteMaskFilter(statusFilter.DtcStatusByteCombination));
      Add(dtcTaskForStatusByteMask);
      dtcTask = dtcTaskForStatusByteMask;
    }

    /// <summary>
    /// With no filter, every supported DTC is requested.
    /// </summary>
    private void AddDtcTaskForNullFilter(out TaskBase dtcTask)
    {
      var supportedDtcTask = CreateDtcTask();
      Add(supportedDtcTask);
      dtcTask = supportedDtcTask;
    }

    private void AddDtcTaskForStatusMaskFilter(out TaskBase dtcTask)
    {
      var dtcTaskForStatusByteMask = CreateDtcTask((DtcStatusByteMaskFilter)filter);
      Add(dtcTaskForStatusByteMask);
      dtcTask = dtcTaskForStatusByteMask;
    }

    /// <summary>
    /// A DtcFilter skips the DTC list and requests data for its one DTC directly. When both kinds
    /// are wanted, the extended-data task is added first, and the snapshot task is returned, so
    /// AfterDtcs sees a snapshot task and queues the DID info lookup. When only extended data is
    /// wanted, AfterDtcs queues no DID info task.
    /// </summary>
    private void AddTasksForDtcFilter(out TaskBase dtcTask)
    {
      TaskBase out2Task = null;
      if (AreSnapshotsRequested && AreExtendedDatasRequested)
      {
        var extendedDataTask = CreateExtendedDataTask(((DtcFilter)filter).Dtc);
        Add(extendedDataTask);
        out2Task = CreateSnapshotTask(((DtcFilter) filter).Dtc);
      }
      else if (AreSnapshotsRequested)
      {
        out2Task = CreateSnapshotTask(((DtcFilter)filter).Dtc);
      }
      else if (AreExtendedDatasRequested)
      {
        out2Task = CreateExtendedDataTask(((DtcFilter)filter).Dtc);
      }
      else
      {
        Check.Assert(log, false, "Invalid combination of filter and properties");
      }
      Add(out2Task);
      dtcTask = out2Task;
    }

    /// <summary>
    /// Bridge callback into the caption task. From a DTC list it passes this node's DTCs; if the
    /// list has no entry for the node, nothing is set. From a single-DTC task it passes the
    /// filter's DTC.
    /// </summary>
    private void TransferDtcs(TaskBase from, FaultCodeCaptionTask to)
    {
      var dtcTask = from as ReportDtcTask;
      if (dtcTask != null)
      {
        IList<Tea2PlusFault> result;
        if (dtcTask.GetResult().TryGetValue(NodeId, out result))
        {
          var dtcs = result.Select(f => f.Dtc).ToArray();
          to.SetDtcs(dtcs);
          return;
        }
      }
      else if (((from as ReportDtcSnapshotRecordByDtcNumber) != null) ||
               ((from as ReportDtcExtendedDataRecordByDtcNumber) != null))
      {
        var dtcs = new[] { ((DtcFilter) filter).Dtc };
        to.SetDtcs(dtcs);
      }
    }

    /// <summary>
    /// Bridge callback. The identifier from the number-of-DTC response for this node is cast to
    /// DtcFormat.
    /// </summary>
    private void TransferDtcFormat(ReportNumberOfDtcTask from, FaultCodeCaptionTask to)
    {
      var result = from.GetResult();
      Check.Assert(log, result.ContainsKey(NodeId), "No DTC format for node {0}", NodeId);
      to.SetFormat((DtcFormat)result[NodeId].DtcFormatIdentifier);
    }

    /// <summary>
    /// Cliff callback after the DTC task. In request mode it queues one snapshot and/or
    /// extended-data request per reported DTC. It queues the DID info lookup, with its own Cliff,
    /// only if snapshots will be decoded. In hash mode the lookup is always queued. Finally it
    /// marks the DTC task done on a partial progress tracker.
    /// </summary>
    private void AfterDtcs(TaskBase from)
    {
      if (!isUsingScriptBuilderHash)
      {
        bool retr = false;

        var dtcTask = from as ReportDtcTask;
        if (dtcTask != null)
        {
          IList<Tea2PlusFault> result;
          if (dtcTask.GetResult().TryGetValue(NodeId, out result))
          {
            foreach (var dtc in result.Select(f => f.Dtc))
            {
              if (AreSnapshotsRequested)
              {
                var snapshotTask = CreateSnapshotTask(dtc);
                Add(snapshotTask);
                retr = true;
              }
              if (AreExtendedDatasRequested)
              {
                var extendedDataTask = CreateExtendedDataTask(dtc);
                Add(extendedDataTask);
              }
            }
          }
        }
        else if (from as ReportDtcSnapshotRecordByDtcNumber != null)
        {
          retr = true;
        }

        if (retr)
        {
          var didInfoTask = CreateParameterDidInfoTask();
          Add(didInfoTask);
          Add(CreateCliff(didInfoTask));
        }
      }
      else
      {
        var didInfoTask = CreateParameterDidInfoTask();
        Add(didInfoTask);
        Add(CreateCliff(didInfoTask));
      }

      var progressTracker = ProgressTracker as PartialProgressTracker;
      if (progressTracker != null)
      {
        progressTracker.PartialTaskDone(from);
      }
    }

    /// <summary>
    /// Pre-parses each snapshot response with the DID info so the binding and definition lookups
    /// can be limited to the parameter codes actually present. Parse failures are swallowed here;
    /// AddSnapshots decodes the data again and records errors in each snapshot.
    /// </summary>
    private void AfterDidInfo(ParameterDidInfoTask from)
    {
      var snapshotTasks = TasksOfType<ReportDtcSnapshotRecordByDtcNumber>();
      var didInfoTask = from.GetResult();
      var parameterCodes = new List<string>();
      foreach (var task in snapshotTasks)
      {
        try
        {
          var data = task.GetResult().SnapshotData;
          parameterCodes.AddRange(GetParameterCodes(data, didInfoTask));
        }
        catch (Iso14229NegativeResponseException)
        {
          // Save some time and don't try to parse if it's a NRC
        }
        catch (Exception)
        {
          // Do nothing this is only done to improve performance. Errors are handled later.
        }
      }
      var bindingsTask = CreateBindingsTask(parameterCodes);
      Add(bindingsTask);
      var definitionsTask = CreateDefinitionsTask(parameterCodes);
      Add(definitionsTask);

      // Presentations, fetched via AfterDefinitions, are needed only when translated snapshot
      // texts were requested.
      if ((properties.Flags & FaultProperty.SnapshotDataTranslatedTexts) != 0)
      {
        Add(CreateCliff(definitionsTask));  
      }
    }

    /// <summary>
    /// Each record is laid out as a record-number byte, a DID count byte, then that many big-endian
    /// two-byte DIDs, each followed by DataSize bytes. Example: bytes 01 02 | DID A + 1 byte | DID
    /// B + 4 bytes would give two codes and end at offset 2+3+6=11. Fewer than three bytes at a
    /// record start returns null. An unknown DID throws, because the length of the following data
    /// cannot be known.
    /// </summary>
    private List<string> GetParameterCodes(byte[] data, IDictionary<string, IParameterDidInfo> parameterDidInfo)
    {
      var position = 0;
      var parameterCodes = new List<string>();
      while (data.Length > position)
      {
        if (data.Length <= position + 2)
        {
          return null;
        }

        ValidateSnapshotRecordNumber((SnapshotRecordNumber)data[position++]);
        var counter = data[position++];
        while (counter > 0 && data.Length > position)
        {
          var did = BitConverter.ToUInt16(PreConvert(data, position, 2), 0);
          position += 2;
          counter--;

          var pair = parameterDidInfo.FirstOrDefault(d => d.Value.DID == did);
          if (pair.Key == null)
          {
            throw log.Error(new UnexpectedDidException(did, data, position - 2,
              $"Unknown DID 0x{did:x4} in data, MSW \"{node.MswPartnumber}\". Can't parse the rest of the data.\nThis error can also occur if the response from the ECU has errors. \nE.g. if the data length of the previous DID in this snapshot was too short. "));
          }
          parameterCodes.Add(pair.Key);
          position += (int)pair.Value.DataSize;
        }
      }
      return parameterCodes;
    }

    /// <summary>
    /// Keeps, per parameter code, the first binding readable as a DID parameter. Codes without such
    /// a binding are left out, which also excludes them from GetMetadatas.
    /// </summary>
    private IDictionary<string, IParameterBinding> GetDidBindings(ParameterBindingTask task)
    {
      var bindings = new Dictionary<string, IParameterBinding>();
      foreach (var pair in task.GetResult())
      {
        var binding = pair.Value.FirstOrDefault(b => b.CurrentReadAccessType == ParameterAccessType.DIDParameter);
        if (binding != null)
        {
          bindings.Add(pair.Key, binding);
        }
      }
      return bindings;
    }

    private IDictionary<string, IParameterMetadata> GetMetadatas(ParameterDefinitionTask task, IDictionary<string, IParameterBinding> bindings)
    {
      var metadatas = new Dictionary<string, IParameterMetadata>();

      // Restricts the definitions to codes that have a DID binding, so CreateParameter can index
      // metadatas by any bound code.
      foreach (var pair in task.GetResult().Where(x => bindings.ContainsKey(x.Key)))
      {
        metadatas.Add(pair.Key, pair.Value);
      }

      return metadatas;
    }

    /// <summary>
    /// Cliff callback after definitions. It decodes the snapshots without presentations only to
    /// learn which parameter codes occur, then queues a presentation lookup for those codes.
    /// SingleOfType relies on AfterDidInfo having added exactly one binding task.
    /// </summary>
    private void AfterDefinitions(ParameterDefinitionTask from)
    {
      var snapshotTasks = TasksOfType<ReportDtcSnapshotRecordByDtcNumber>();
      var bindingTask = SingleOfType<ParameterBindingTask>();
      var bindings = GetDidBindings(bindingTask);
      var metadatas = GetMetadatas(from, bindings);
      var parameterCodes = new List<string>();
      foreach (var task in snapshotTasks)
      {
        try
        {
          var data = task.GetResult().SnapshotData;
          var snapshots = CreateSnapshots(data, bindings, metadatas, null);
          if (snapshots != null)
          {
            foreach (var snapshot in snapshots)
            {
              parameterCodes.AddRange(snapshot.Select((Tea2PlusParameter s) => s.Id.Code));
            }
          }
        }
        catch (Exception)
        {
          // Do nothing this is only done to improve performance. Errors are handled later.
        }
      }

      var presentationTask = CreatePresentationTask(parameterCodes);
      Add(presentationTask);
    }

    /// <summary>
    /// Returns an empty collection for null or empty data. Each CreateSnapshot call consumes at
    /// least the record-number byte before it can throw, so the loop always advances. A record
    /// whose number is unknown is dropped rather than failing the whole list.
    /// </summary>
    private Snapshots CreateSnapshots(byte[] data, IDictionary<string, IParameterBinding> bindings, IDictionary<string, IParameterMetadata> metadatas, IDictionary<string, IParameterPresentation> presentations)
    {
      var snapshots = new Snapshots();
      if (data == null || data.Length == 0)
      {
        return snapshots;
      }
      var position = 0;
      while (data.Length > position)
      {
        Snapshot snapshot = null;
        try
        {
          snapshot = CreateSnapshot(data, ref position, bindings, metadatas, presentations);
        }
        catch (Exception)
        {
        }
        if (snapshot != null)
        {
          snapshots.Add(snapshot);
        }
      }
      return snapshots;
    }

    /// <summary>
    /// Returns null for null data. Records are parsed back to back. An unknown record number stops
    /// parsing, and because it ends the loop, error holds that record's exception. A record number
    /// that appears twice throws DuplicateExtendedDataRecordNumberException.
    /// </summary>
    internal static ExtendedDatas CreateExtendedDatas(byte[] data,
      out UnknownRecordNumberException error)
    {
      error = null;
      if (data == null)
      {
        return null;
      }
      var extendedDatas = new List<ExtendedData>();
      int position = 0;
      while (data.Length > position)
      {
        var extendedData = CreateExtendedData(data, ref position, out error);
        if (extendedData != null)
        {
          extendedDatas.Add(extendedData);
        }
      }
      // validate that no extended data record number is present more than once
      var hasDuplicates = GetDuplicateRecordNumbers(extendedDatas);
      if (hasDuplicates != null && hasDuplicates.Any())
      {
        throw new DuplicateExtendedDataRecordNumberException(hasDuplicates);
      }
      return new ExtendedDatas(extendedDatas);
    }

    private static IEnumerable<ExtendedDataRecordNumber> GetDuplicateRecordNumbers(IEnumerable<ExtendedData> extendedDatas)
    {
      return extendedDatas.GroupBy(data => data.RecordNumber).Where(group => group.Count() > 1).Select(group => group.Key);
    }

    /// <summary>
    /// Reads one record: a number byte followed by the length that ExtendedData.GetRecordLength
    /// derives from the number and the remaining bytes. Example: a length of 4 with only 2 bytes
    /// left logs the shortage; an ignored record then consumes those 2 bytes and is skipped, while
    /// any other record throws. Ignored records that are complete are consumed but not returned.
    /// </summary>
    private static ExtendedData CreateExtendedData(byte[] data, ref int position, out UnknownRecordNumberException error)
    {
      if (data.Length <= position)
      {
        error = null;
        return null;
      }
      var recordNumber = (ExtendedDataRecordNumber)data[position++];
      error = ValidateExtendedDataRecordNumber(recordNumber);
      if (error != null)
      {
        // Jumping to the end stops the caller's loop, since the length of an unknown record cannot
        // be known.
        position = data.Length;
        return null;
      }
      var length = ExtendedData.GetRecordLength(recordNumber, data.Skip(position).ToArray());
      var extendedData = new byte[length];
      var available = data.Length - position;
      if (available < length)
      {
        var exception = log.Error(new ExtendedDataRecordDataMissingException(recordNumber,
          length, available));
        if (IgnoreExtendedRecord(recordNumber))
        {
          position += available;
          return null;
        }
        throw exception;
      }
      Array.Copy(data, position, extendedData, 0, length);
      position += length;
      if (IgnoreExtendedRecord(recordNumber))
      {
        return null;
      }
      return new ExtendedData(recordNumber, extendedData);
    }

    public UnknownRecordNumberException UnknownExtendedDataRecordNumber { get; set; }

    /// <summary>
    /// These four record numbers are parsed for their length but left out of the result.
    /// </summary>
    private static bool IgnoreExtendedRecord(ExtendedDataRecordNumber recordNumber)
    {
      switch (recordNumber)
      {
        case ExtendedDataRecordNumber.PendingClear:
        case ExtendedDataRecordNumber.FaultDetectionCounter:
        case ExtendedDataRecordNumber.AgingCounter:
        case ExtendedDataRecordNumber.AgingCyclesToHeal:
          return true;
      }
      return false;
    }

    /// <summary>
    /// Any value that is not a named ExtendedDataRecordNumber member counts as unknown.
    /// </summary>
    private static UnknownRecordNumberException ValidateExtendedDataRecordNumber(ExtendedDataRecordNumber number)
    {
      if (Enum.IsDefined(typeof (ExtendedDataRecordNumber), number))
      {
        return null;
      }
      return new UnknownRecordNumberException("Extended data", (uint)number);
    }

    private static void UnknownRecordFound(string recordName, uint recordNumber)
    {
      throw log.Error(new UnknownRecordNumberException(recordName, recordNumber));
    }

    /// <summary>
    /// Reads a record number, a parameter count, and then up to that many parameters. When at most
    /// one byte remains, the result is an empty snapshot with just the record number. The first
    /// parameter error is kept in the snapshot's Errors and ends parsing of the rest of the data,
    /// because its length is then unknown.
    /// </summary>
    private Snapshot CreateSnapshot(byte[] data, ref int position,
      IDictionary<string, IParameterBinding> bindings,
      IDictionary<string, IParameterMetadata> metadatas,
      IDictionary<string, IParameterPresentation> presentations)
    {
      if (data == null || data.Length == 0)
      {
        return null;
      }
      var parameters = new List<Tea2PlusParameter>();
      if (data.Length <= position + 1)
      {
        var r = (SnapshotRecordNumber)data[position++];
        ValidateSnapshotRecordNumber(r);
        return new Snapshot(r, parameters);
      }
      var recordNumber = (SnapshotRecordNumber)data[position++];
      ValidateSnapshotRecordNumber(recordNumber);
      var counter = data[position++];
      var exceptions = new List<Exception>();
      while (counter > 0 && data.Length > position)
      {
        try
        {
          var parameter = CreateParameter(data, ref position, bindings, metadatas, presentations);
          if (parameter != null)
          {
            parameters.Add(parameter);
          }
          counter--;
        }
        catch (Exception ex)
        {
          exceptions.Add(ex);
          position = data.Length;
        }
      }

      var snapshot = new Snapshot(recordNumber, parameters);
      foreach (var exception in exceptions)
      {
        snapshot.Errors.Add(exception);
      }
      return snapshot;
    }

    /// <summary>
    /// Unlike the extended-data check, an unknown snapshot record number is logged and thrown
    /// immediately.
    /// </summary>
    private static void ValidateSnapshotRecordNumber(SnapshotRecordNumber number)
    {
      if (Enum.IsDefined(typeof(SnapshotRecordNumber), number))
      {
        return;
      }
      UnknownRecordFound("Snapshot", (uint)number);
    }

    /// <summary>
    /// Returns null, without consuming anything, when two bytes or fewer remain. The DID is read
    /// big-endian and matched against the DID bindings. An unbound DID falls back to the three DIDs
    /// handled in CheckParameterForMandatorySnapshotDid, and otherwise throws. The parameter length
    /// is the definition's ValueRecord.DataSize.
    /// </summary>
    private Tea2PlusParameter CreateParameter(byte[] data, ref int position, IDictionary<string, IParameterBinding> bindings, IDictionary<string, IParameterMetadata> metadatas, IDictionary<string, IParameterPresentation> presentations)
    {
      if (data.Length <= position + 2)
      {
        return null;
      }
      var did = BitConverter.ToUInt16(PreConvert(data, position, 2), 0);
      position += 2;
      var pair = bindings.SingleOrDefault(d => d.Value.GetDIDBinding().DataIdentifier == did);
      if (pair.Value == null)
      {
        var result = CheckParameterForMandatorySnapshotDid(data, ref position, did);
        if (result != null)
        {
          return result;
        }
        throw log.Error(new UnexpectedDidException(did, data, position - 2,
          $"Unknown DID 0x{did:x4} in data. Can't parse the rest of the data. MSW \"{node.MswPartnumber}\"."));
      }

      // The definition is cloned rather than shared between the parameters built from it.
      var definition = (IParameterDefinition)metadatas[pair.Key].Definition.Clone();
      var groups = metadatas[pair.Key].DiagnosticObjectGroups;
      var parameterData = new byte[definition.ValueRecord.DataSize];
      try
      {
        // Array.Copy throws when fewer bytes remain than the definition needs; this is reported as
        // DidDataException with expected and actual lengths.
        Array.Copy(data, position, parameterData, 0, parameterData.Length);
      }
      catch (Exception)
      {
        throw log.Error(new DidDataException(did, data, position - 2,
          $"DataLength of snapshot wrong. Expected {parameterData.Length}, Actual {data.Length - position}."));
      }
      position += parameterData.Length;
      var parameter = new Tea2PlusParameter(new Tea2PlusParameterId(pair.Key), definition, pair.Value, parameterData, groups);
      AddPresentation(parameter, presentations);
      return parameter;
    }

    /// <summary>
    /// Builds the parameter from resource-held definitions for three DIDs that may be missing from
    /// the bindings. Any other DID returns null, and the caller then throws.
    /// </summary>
    private static Tea2PlusParameter CheckParameterForMandatorySnapshotDid(byte[] data, ref int position, ushort did)
    {
      string sid;
      string spn;
      if (did.Equals(0x1100))
      {
        sid = Resources.VehicleModeP1AFT;
        spn = Resources.GlobalsParameterP1AFT;
      }
      else if (did.Equals(0x1102))
      {
        sid = Resources.OutdoorTemperatureP1AFR;
        spn = Resources.GlobalsParameterP1AFR;
      }
      else if (did.Equals(0x1104))
      {
        sid = Resources.odometerP1AFS;
        spn = Resources.GlobalsparameterP1AFS;
      }
      else
      {
        return null;
      }
      var parameter = Tea2PlusParameter.CreateFromXmlDefinition(sid, spn);
      var result = new byte[parameter.Value.DataSize];
      try
      {
        Array.Copy(data, position, result, 0, result.Length);
      }
      catch (Exception)
      {
        throw log.Error(new DidDataException(did, data, position - 2,
          $"DataLength of snapshot wrong. Expected {result.Length}, Actual {data.Length - position}."));
      }
      position += result.Length;
      parameter.RawData = result;
      return parameter;
    }

    /// <summary>
    /// A null map skips presentation. Otherwise the parameter's code must be present in the map.
    /// </summary>
    private void AddPresentation(Tea2PlusParameter parameter, IDictionary<string, IParameterPresentation> presentations)
    {
      if (presentations == null)
      {
        return;
      }
      parameter.Fill(presentations[parameter.Id.Code]);
    }

    /// <summary>
    /// Copies the bytes and reverses them on little-endian hosts, so BitConverter reads them
    /// big-endian. Example: bytes 11 02 become 02 11 and decode as 0x1102.
    /// </summary>
    private static byte[] PreConvert(byte[] input, int start, int length)
    {
      var result = new byte[length];
      Array.Copy(input, start, result, 0, length);
      if (BitConverter.IsLittleEndian)
      {
        Array.Reverse(result);
      }
      return result;
    }

    /// <summary>
    /// The Bridge receives TransferDtcs as its callback.
    /// </summary>
    private Bridge<TaskBase, FaultCodeCaptionTask> CreateBridge(TaskBase from, FaultCodeCaptionTask to)
    {
      return new Bridge<TaskBase, FaultCodeCaptionTask>(from, to, TransferDtcs);
    }

    private Bridge<ReportNumberOfDtcTask, FaultCodeCaptionTask> CreateBridge(ReportNumberOfDtcTask from, FaultCodeCaptionTask to)
    {
      return new Bridge<ReportNumberOfDtcTask, FaultCodeCaptionTask>(from, to, TransferDtcFormat);
    }

    /// <summary>
    /// Each Cliff overload binds the matching After callback: the DTC task to AfterDtcs,
    /// definitions to AfterDefinitions and DID info to AfterDidInfo.
    /// </summary>
    private Cliff<TaskBase> CreateCliff(TaskBase from)
    {
      return new Cliff<TaskBase>(from, AfterDtcs);
    }

    private Cliff<ParameterDefinitionTask> CreateCliff(ParameterDefinitionTask from)
    {
      return new Cliff<ParameterDefinitionTask>(from, AfterDefinitions);
    }

    private Cliff<ParameterDidInfoTask> CreateCliff(ParameterDidInfoTask from)
    {
      return new Cliff<ParameterDidInfoTask>(from, AfterDidInfo);
    }

    private ReportSupportedDtc CreateDtcTask()
    {
      return new ReportSupportedDtc(appLayer, sa, node.Id.PhysicalAddress, TAType.Physical, Priority);

    }

    private ReportDtcByStatusMask CreateDtcTask(DtcStatusByteMaskFilter filter)
    {
      return new ReportDtcByStatusMask(appLayer, sa, node.Id.PhysicalAddress, TAType.Physical, filter.DtcStatusByteMask, requestUserDefinedDtc, Priority);
    }

    private ReportNumberOfDtcByStatusMask CreateDtcFormatTask()
    {
      return new ReportNumberOfDtcByStatusMask(appLayer, sa, node.Id.PhysicalAddress, TAType.Physical, DtcStatusByte.None, Priority);
    }

    private FaultCodeCaptionTask CreateFaultCodeCaptionTask()
    {
      return new FaultCodeCaptionTask(dtcDataSource, failureComponentDataSource, node.MswPartnumber, node.NodeName,
        properties.Flags, AreFailureComponentsRequested, Priority);
    }

    private ReportDtcSnapshotRecordByDtcNumber CreateSnapshotTask(Dtc dtcMaskRecord)
    {
      // The configured record number is narrowed to a byte for the request.
      var recordNumber = (byte)properties.SnapshotRecordNumber;
      return new ReportDtcSnapshotRecordByDtcNumber(appLayer, sa, node.Id.PhysicalAddress, TAType.Physical,
        dtcMaskRecord, recordNumber, requestUserDefinedDtc, Priority);
    }

    private ReportDtcExtendedDataRecordByDtcNumber CreateExtendedDataTask(Dtc dtcMaskRecord)
    {
      var recordNumber = (byte)properties.ExtendedDataRecordNumber;
      return new ReportDtcExtendedDataRecordByDtcNumber(appLayer, sa, node.Id.PhysicalAddress, TAType.Physical, dtcMaskRecord, recordNumber, 0, requestUserDefinedDtc, null);
    }

    /// <summary>
    /// In request mode the lookup is limited to the parsed parameter codes. In hash mode every
    /// parameter is fetched, since the codes are not parsed beforehand.
    /// </summary>
    private ParameterBindingTask CreateBindingsTask(List<string> parameterCodes)
    {
      if (!isUsingScriptBuilderHash)
      {
        // We get an exact list of parameters we want from Snapshot Data automatically
        var filter = new ParameterCodeFilter();
        filter.ParameterCodes.AddRange(parameterCodes);
        var filterExpression = FilterExpression<IParameterFilter>.And(filter, FilterExpression<IParameterFilter>.True());
        return new ParameterBindingTask(parameterDataSource, Vehicle, () => filterExpression, Priority, ParameterAccessType.DIDParameter);
      }
      else
      {
        // Currently "just get everything" as this set can't be specified in an exact manner
        var filterExpression = FilterExpression<IParameterFilter>.And(FilterExpression<IParameterFilter>.True(), FilterExpression<IParameterFilter>.True());
        return new ParameterBindingTask(parameterDataSource, Vehicle, () => filterExpression, Priority, ParameterAccessType.DIDParameter);
      }
    }

    private ParameterDefinitionTask CreateDefinitionsTask(List<string> parameterCodes)
    {
      if (!isUsingScriptBuilderHash)
      {
        // We get an exact list of parameters we want from Snapshot Data automatically
        var filter = new ParameterCodeFilter();
        filter.ParameterCodes.AddRange(parameterCodes);
        var filterExpression = FilterExpression<IParameterFilter>.And(filter, FilterExpression<IParameterFilter>.True());
        return new ParameterDefinitionTask(parameterDataSource, () => filterExpression, Priority, Vehicle);
      }
      else
      {
        // Currently "just get everything" as this set can't be specified in an exact manner
        var filterExpression = FilterExpression<IParameterFilter>.And(FilterExpression<IParameterFilter>.True(), FilterExpression<IParameterFilter>.True());
        return new ParameterDefinitionTask(parameterDataSource, () => filterExpression, Priority, Vehicle);
      }
    }

    private ParameterDidInfoTask CreateParameterDidInfoTask()
    {
      return new ParameterDidInfoTask(parameterDataSource, null, Vehicle, Priority);
    }

    private ParameterPresentationTask CreatePresentationTask(IEnumerable<string> parameterCodes)
    {
      if (!isUsingScriptBuilderHash)
      {
        // We get an exact list of parameters we want from Snapshot Data automatically
        var filter = new ParameterCodeFilter();
        filter.ParameterCodes.AddRange(parameterCodes);
        var filterExpression = FilterExpression<IParameterFilter>.And(filter, FilterExpression<IParameterFilter>.True());
        return new ParameterPresentationTask(parameterDataSource, () => filterExpression,
          Vehicle, Priority);
      }
      else
      {
        // Currently "just get everything" as this set can't be specified in an exact manner
        var filterExpression = FilterExpression<IParameterFilter>.And(FilterExpression<IParameterFilter>.True(), FilterExpression<IParameterFilter>.True());
        return new ParameterPresentationTask(parameterDataSource, () => filterExpression,
          Vehicle, Priority);
      }
    }

    /// <summary>
    /// Builds a new vehicle on every read, holding only this node, for the parameter lookups.
    /// </summary>
    private IVehicle Vehicle
    {
      get
      {
        return new Vehicle
        {
          Nodes =
          {
            node
          }
        };
      }
    }

    private bool AreDtcsRequested
    {
      // Any set flag counts, so a zero Flags value queues no tasks at all.
      get { return (properties.Flags != 0); }
    }

    private bool AreSnapshotsRequested
    {
      get
      {
        return (properties.Flags & FaultProperty.SnapshotData) != 0;
      }
    }

    private bool AreSnapshotsAvailabilityRequested
    {
      get
      {
        return (properties.Flags & FaultProperty.SnapshotIdentification) != 0;
      }
    }

    private bool AreExtendedDatasRequested
    {
      get
      {
        return (properties.Flags & FaultProperty.ExtendedData) != 0;
      }
    }

    private bool AreDtcCaptionsRequested
    {
      get
      {
        return (properties.Flags & (FaultProperty.DoidTranslatedTexts | FaultProperty.FailureTypeByteTranslatedTexts)) !=
           0;
      }
    }

    private bool AreFailureComponentsRequested
    {
      get
      {
        return (properties.Flags & FaultProperty.Doid) != 0;
      }
    }

    private bool AreDtcFaultCodeCaptionsRequested
    {
      get
      {
        return (properties.Flags & FaultProperty.DoidTranslatedTexts) != 0;
      }
    }

    /// <summary>
    /// AreDtcCaptionsRequested already includes DoidTranslatedTexts, so this reduces to that single
    /// flag being set.
    /// </summary>
    private bool IsDtcFormatNeeded
    {
      get { return AreDtcCaptionsRequested && AreDtcFaultCodeCaptionsRequested; }
    }

    private bool IsDtcFormatMissing
    {
      get { return !properties.DtcFormat.HasValue; }
    }

    private DtcFormat DtcFormat
    {
      // Read only when IsDtcFormatMissing is false.
      get { return properties.DtcFormat.Value; }
    }

    internal Tea2PlusNodeId NodeId { get { return node.Id; } }
  }
}
