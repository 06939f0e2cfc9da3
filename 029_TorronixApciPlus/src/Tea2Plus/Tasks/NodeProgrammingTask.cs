/*
 * Builds and runs the per-node steps of a software download as one sequential task set. The steps
 * are: reach programming session, authenticate, optionally download a secondary bootloader, erase
 * memory, download each module, approve a lone primary bootloader and check programming
 * dependencies. The constructor queues these tasks in order. Cliff and Bridge callbacks run
 * between them to open a DoIP connection and point the shared SwdlAppLayerProvider at its
 * application layer. NewTaskHandler and NewBlockTaskHandler record the current step in newDetails
 * as tasks are raised, and GetProgress and PopProgressItems weigh that step and the module
 * downloads by estimated milliseconds into basis points. GetResult collects the statistics of the
 * child tasks into one node result.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Commands.SoftwareDownload;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.CommunicationBroking;
using Torronix.ApciPlus.DoIP;
using Torronix.ApciPlus.DoIP.Entities;
using Torronix.ApciPlus.DoIP.Iso13400;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.GenericRp1210;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Commands;
using Torronix.ApciPlus.Tea2Plus.Commands.DoipEntityRequest;
using Torronix.ApciPlus.Tea2Plus.Commands.SoftwareDownload;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Statistics;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.DoIP.Tasks;

namespace Torronix.ApciPlus.Tea2Plus.Tasks;

internal class NodeProgrammingTask : SequentialTaskSet
{
  /// <summary>
  /// Position in Tasks just after the Cliff of the most recently added programming-session step, or
  /// -1 before one is added. AddAwakeDetectTask inserts there.
  /// </summary>
  private int indexFollowingProgrammingSession = -1;

  /// <summary>
  /// Assigned only when the package holds a single PBL; it wraps the caller's key delegate with the
  /// node's PBL part number.
  /// </summary>
  private SignPblSeed? signPblSeed;

  /// <summary>
  /// When null, AddInitiation adds nothing and the request's own application layer stays in use.
  /// </summary>
  private readonly Tea2PlusSoftwareDownload.Programming? programming;

  /// <summary>
  /// Result of the DoIP entity request; its logical addresses are listed in
  /// NodeNotFoundOnDoipException.
  /// </summary>
  private DoipEntityResult? doipEntityResult;

  /// <summary>
  /// Kept apart so GetResult can report its statistics separately from the regular module
  /// downloads.
  /// </summary>
  private ModuleDownloadTask? secondaryBootloaderTask;

  private readonly Tea2PlusNode node;

  private readonly IProgrammingPackage package;

  private List<ISoftware>? orderedSoftwares;

  /// <summary>
  /// Current step and byte count that PopProgressItems reports; each handler replaces it, carrying
  /// the previous byte count forward.
  /// </summary>
  private SoftwareDownloadDetails? newDetails;

  /// <summary>
  /// Makes only the first ModuleDownloadTask raised while the package has a secondary bootloader
  /// count as SecondaryBootloaderDownload.
  /// </summary>
  private bool isSecondaryBootloaderStarted;

  private SoftwareDownloadDetails? reportedDetails;

  /// <summary>
  /// Starts at -1 so the first PopProgressItems call with a step always reports.
  /// </summary>
  private int reportedPercentage = -1;

  /// <summary>
  /// Stays MinValue until an EraseMemoryTask is raised; MemoryEraseDoneMs relies on this to tell
  /// whether erasing has begun.
  /// </summary>
  private DateTime memoryEraseStartTime = DateTime.MinValue;

  private readonly BaudrateIdentifier targetBusSpeed;

  private readonly ProgrammingManager programmingManager;

  private readonly bool eraseMemoryOnly;

  private readonly Tea2PlusSoftwareDownload.PreProgramming preProgramming;

  private DateTime authorizationStartTime;

  private DateTime dependencyCheckStartTime;

  private CheckProgrammingDependenciesTask? checkProgrammingDependenciesTask;

  private PblApprovalTask? pblApprovalTask;

  private DateTime pblApprovalStartTime;

  private Stopwatch stopwatch = null!;

  /// <summary>
  /// The same instance is passed to the session, security, erase, download, approval and dependency
  /// tasks built here, so SwitchToDoipIfExists redirects them by assigning its ApplicationLayer.
  /// </summary>
  private SwdlAppLayerProvider provider = null!;

  /// <summary>
  /// Set by the connection callbacks once a DoIP connection exists; stays null when no DoIP
  /// initiation happens.
  /// </summary>
  private IDiagnosticServices? doipAppLayer;

  private readonly ISequenceControl sequenceControl;

  private readonly bool WriteFingerPrintAt00SeedResp;

  /// <summary>
  /// Modules with this compression method are delta programmed and get no EraseMemoryTask.
  /// </summary>
  private const byte CompressionMethodDeltaProgramming = 13;

  private static readonly BothLogs Log = new(new DoubleLog(typeof(NodeProgrammingTask)));

  /// <summary>
  /// Queues the whole sequence. With advanced sequence control asking for it and a DoIP adapter:
  /// programming session, default session, DoIP initiation, then programming session again.
  /// Otherwise: initiation, awake evaluation, programming session. Both continue with security,
  /// secondary bootloader, erase, module downloads (skipped for erase-only), PBL approval,
  /// dependency check and the closing Cliff.
  /// </summary>
  internal NodeProgrammingTask(Tea2PlusSoftwareDownloadRequest req, ISecurityData? security, Tea2PlusNode node, IProgrammingPackage package, BaudrateIdentifier targetBusSpeed, ISequenceControl sequenceControl, Tea2PlusSoftwareDownload.PreProgramming preProgramming, Tea2PlusSoftwareDownload.Programming? programming, ProgrammingManager programmingManager)
    : base(req.Priority)
  {
    NewTaskEvent += NewTaskHandler;
    this.node = node;
    this.package = package;
    this.targetBusSpeed = targetBusSpeed;
    this.sequenceControl = sequenceControl;
    this.preProgramming = preProgramming;
    this.programming = programming;
    this.programmingManager = programmingManager;
    eraseMemoryOnly = req.EraseMemoryOnly;
    WriteFingerPrintAt00SeedResp = req.WriteFingerPrintAt00SeedResp;
    // Must run before any Add method below, since they pass provider to the tasks they create.
    InitiateApplicationLayerProvider(req.AppLayer, req.Sa);
    // Placed first so the stopwatch covers every later task.
    Add(new Cliff(this, StartExecution));

    if (GotoProgrammingSessionBeforeDoipSwitch())
    {
      AddEnterProgrammingSession();
      AddEnterDefaultSession();
      AddInitiation();
      AddEnterProgrammingSession();
    }
    else
    {
      AddInitiation();
      AddEvaluateToUseAwakeDetection();
      AddEnterProgrammingSession();
    }

    AddSecurity(security, req.Fingerprint);
    AddSecondaryBootloader();
    AddEraseMemory();
    if (!eraseMemoryOnly)
      AddSoftwares();

    AddPblApproval(req.GetKeyForPrimaryBootloaderApproval);
    AddCheckProgrammingDependencies(this.package.PackageProgrammingTimeouts.MaximumCheckProgrammingDependenciesMs);
    Add(new Cliff(this, EndExecution));
  }

  /// <summary>
  /// True only when programming has a DoIP adapter and the sequence control is
  /// AdvancedSequenceControl with GotoProgrammingSessionBeforeSwitchToDoip set.
  /// </summary>
  private bool GotoProgrammingSessionBeforeDoipSwitch()
  {
    return programming?.DoipAdapter != null && sequenceControl is Tea2PlusSoftwareDownload.AdvancedSequenceControl advancedSequenceControl && advancedSequenceControl.GotoProgrammingSessionBeforeSwitchToDoip;
  }

  /// <summary>
  /// Adds approval only when Softwares holds exactly one module and it is a PBL. The part number
  /// comes from the node's identified PBL component, or the text "Invalid" if there is none.
  /// </summary>
  private void AddPblApproval(GetKeyForPrimaryBootloaderApproval? getKeyForPrimaryBootloaderApproval)
  {
    if (Softwares.Count == 1 && Softwares.Single().ModuleType == ModuleType.PBL)
    {
      string pblPartNumber = node.Identification.SoftwareComponents.FirstOrDefault(sw => sw.ModuleType == ModuleType.PBL)?.PartNumber ?? "Invalid";
      signPblSeed = seed => getKeyForPrimaryBootloaderApproval!.Invoke(pblPartNumber, seed);
      pblApprovalTask = new PblApprovalTask(provider, node, signPblSeed, Priority);
      Add(pblApprovalTask);
    }
  }

  private void InitiateApplicationLayerProvider(IDiagnosticServices? appLayer, ushort sa)
  {
    provider = new SwdlAppLayerProvider(appLayer, sa);
  }

  /// <summary>
  /// Picks one of four ways to reach the node over DoIP. An existing Connection gives its layer at
  /// once. A GenericRp1210Adapter connects when its Cliff runs. Without a configured TCP/IP step,
  /// an entity request chooses the address. Otherwise the configured address is used.
  /// </summary>
  private void AddInitiation()
  {
    if (programming == null)
    {
      return;
    }

    if (programming.Connection != null)
    {
      doipAppLayer = programming.GetAppLayer();
    }
    else if (programming.DoipAdapter != null)
    {
      if (programming.DoipAdapter is GenericRp1210Adapter)
      {
        CreateConnectionIfGeneric(programming.DoipAdapter);
      }
      else if (sequenceControl.TcpIpForDoipProgrammingStep == null)
      {
        DoipEntityRequestTask doipEntityRequestTask = new(programming.DoipAdapter, null, new DoipEntityRequestProperties(EntityRequestProperty.None), Priority, null);
        Add(doipEntityRequestTask);
        WaitForTcpTask waitTask = new(Priority);
        Add(new Bridge<DoipEntityRequestTask, WaitForTcpTask>(doipEntityRequestTask, waitTask, EvaluateDoIP));
        Add(waitTask);
      }
      else
      {
        WaitForTcpTask waitTask = new(Priority);
        Add(new Cliff<WaitForTcpTask>(waitTask, CreateTcpConnection));
        Add(waitTask);
      }
    }

    // Added on every path past the null check; it does nothing when doipAppLayer was never set.
    Add(new Cliff(this, SwitchToDoipIfExists));
  }

  /// <summary>
  /// Connects only when the Cliff runs, reserves the connection's session coordinator for this
  /// task, keeps it as programming's TemporaryConnection and hands it to the WaitForTcpTask.
  /// </summary>
  private void CreateConnectionIfGeneric(IDoipAdapter adapter)
  {
    var waitTask = new WaitForTcpTask(Priority);
    Add(new Cliff<WaitForTcpTask>(waitTask, waitTask =>
    {
      IConnection connection = adapter.Connect(Iso13400NetworkLayer.Protocol);
      Tea2PlusContext.SessionManager.SessionCoordinators[connection].Reserve(this);

      ICommunicationBroker broker = Tea2PlusContext.CommunicationBroker;
      doipAppLayer = broker.GetIso14229Internal(connection);
      programming.TemporaryConnection = connection;
      waitTask.SetConnection(connection);
    }));
    Add(waitTask);
  }

  private void CreateTcpConnection(WaitForTcpTask waitTask)
  {
    CreateTcpConnection(waitTask, sequenceControl.TcpIpForDoipProgrammingStep);
  }

  private void SwitchToDoipIfExists()
  {
    if (doipAppLayer != null)
    {
      provider.ApplicationLayer = doipAppLayer;
    }
  }

  /// <summary>
  /// Prefers the entity whose logical address equals the node's physical address, otherwise the
  /// only responding entity. Example: node 0x20 with responses 0x10 and 0x20 picks 0x20; node 0x20
  /// with only 0x30 picks 0x30. LINQ's SingleOrDefault throws if more than one entity matches a
  /// step.
  /// </summary>
  private void EvaluateDoIP(DoipEntityRequestTask doipEntityRequestTask, WaitForTcpTask waitTask)
  {
    doipEntityResult = doipEntityRequestTask.GetResult();
    var matchingEntity = doipEntityResult
          .SingleOrDefault(r => r.LogicalAddress == node.Id.PhysicalAddress)
      ?? doipEntityResult.SingleOrDefault();
    if (matchingEntity == null)
    {
      // Passes the logged exception, listing every responding address, to Set and skips
      // connecting.
      Set(Log.Error(new NodeNotFoundOnDoipException(node.Id.PhysicalAddress,
        doipEntityResult.Select(r => r.LogicalAddress)
      )));
      return;
    }

    CreateTcpConnection(waitTask, matchingEntity.Ip);
  }

  /// <summary>
  /// Builds direct DoIP settings for the given IP on a clone of the adapter's default ISO 13400
  /// settings, then connects and registers the connection like CreateConnectionIfGeneric.
  /// </summary>
  private void CreateTcpConnection(WaitForTcpTask waitTask, IPAddress? ipAddress)
  {
    IAdapter adapter = programming.DoipAdapter!;
    IAdapterSettings? adapterSettings = adapter.GetDefaultAdapterSettings(Iso13400NetworkLayer.Protocol).Clone() as IAdapterSettings;
    DoipDirectCommunicationSetting communicationSettings = new(ipAddress, true);
    ConnectionSettings connectionSettings = new(adapterSettings, communicationSettings);
    IConnection connection = adapter.Connect(connectionSettings);
    Tea2PlusContext.SessionManager.SessionCoordinators[connection].Reserve(this);

    ICommunicationBroker broker = Tea2PlusContext.CommunicationBroker;
    doipAppLayer = broker.GetIso14229Internal(connection);
    programming.TemporaryConnection = connection;
    waitTask.SetConnection(connection);
  }

  private void StartExecution()
  {
    stopwatch = new Stopwatch();
  }

  /// <summary>
  /// MeasuredTicks spans from the opening Cliff to this one; GetResult reports it.
  /// </summary>
  private void EndExecution()
  {
    MeasuredTicks = stopwatch.Ticks;
  }

  /// <summary>
  /// Maps the type of each raised task to a progress step and stamps the start time used by the
  /// time-based progress properties. It runs under Lock because PopProgressItems reads newDetails
  /// under the same lock.
  /// </summary>
  private void NewTaskHandler(ITask task)
  {
    lock (Lock)
    {
      if (task is SecurityTask)
      {
        authorizationStartTime = DateTime.Now;
        newDetails = new SoftwareDownloadDetails(ProgrammingTask.Authentication, newDetails?.TotalBytesDownloaded ?? 0);
      }
      else if (task is ModuleDownloadTask)
      {
        if (package.SecondaryBootloader != null && !isSecondaryBootloaderStarted)
        {
          isSecondaryBootloaderStarted = true;
          newDetails = new SoftwareDownloadDetails(ProgrammingTask.SecondaryBootloaderDownload, newDetails?.TotalBytesDownloaded ?? 0);
        }
        else
        {
          newDetails = new SoftwareDownloadDetails(ProgrammingTask.SoftwareDownload, newDetails?.TotalBytesDownloaded ?? 0);
        }
      }
      else if (task is EraseMemoryTask)
      {
        memoryEraseStartTime = DateTime.Now;
        newDetails = new SoftwareDownloadDetails(ProgrammingTask.MemoryErase, newDetails?.TotalBytesDownloaded ?? 0);
      }
      else if (task is CheckProgrammingDependenciesTask)
      {
        dependencyCheckStartTime = DateTime.Now;
        newDetails = new SoftwareDownloadDetails(ProgrammingTask.DependencyCheck, newDetails?.TotalBytesDownloaded ?? 0);
      }

      // A separate if, so PblApprovalTask is checked even after one of the branches above matched.
      if (task is PblApprovalTask)
      {
        pblApprovalStartTime = DateTime.Now;
        newDetails = new SoftwareDownloadDetails(ProgrammingTask.PblApproval, newDetails?.TotalBytesDownloaded ?? 0);
      }
    }
  }

  /// <summary>
  /// Attached to each ModuleDownloadTask's NewTaskEvent; a CheckDownloadOfModuleTask switches the
  /// step to SoftwareValidation.
  /// </summary>
  private void NewBlockTaskHandler(ITask task)
  {
    if (task is CheckDownloadOfModuleTask)
    {
      newDetails = new SoftwareDownloadDetails(ProgrammingTask.SoftwareValidation, newDetails?.TotalBytesDownloaded ?? 0);
    }
  }

  private void AddEnterDefaultSession()
  {
    var diagnosticSessionControlTask = new DiagnosticSessionControlTask(provider, node.Id.PhysicalAddress, TAType.Physical, suppressPositiveResponse: false, SessionType.DefaultSession, Priority);
    Add(diagnosticSessionControlTask);
  }

  /// <summary>
  /// Wraps the session task in a Shield and follows it with a Cliff that evaluates the outcome,
  /// then records where an awake-detection task may be inserted.
  /// </summary>
  private void AddEnterProgrammingSession()
  {
    Shield<CoordinatedSessionControlTask> shield = new(new CoordinatedSessionControlTask(provider, node.Id.PhysicalAddress, TAType.Physical, suppressPositiveResponse: false, SessionType.ProgrammingSession,
        node.MaximumResetTimes, Priority));
    Add(shield);

    var cliff = new Cliff<Shield<CoordinatedSessionControlTask>>(shield, EvaluateEnterProgrammingSession);
    Add(cliff);
    indexFollowingProgrammingSession = Tasks.IndexOf(cliff) + 1;
  }

  /// <summary>
  /// On a DoIP UnknownTa negative confirmation anywhere in the exception chain, drops the temporary
  /// connection and sets NodeNotFoundOnDoipException. A completed session, or a timeout of any type
  /// other than OkToSendNextMessage, registers the node with programmingManager. The shield is
  /// removed in every case.
  /// </summary>
  private void EvaluateEnterProgrammingSession(Shield<CoordinatedSessionControlTask> shield)
  {
    CoordinatedSessionControlTask diagnosticSessionControl = shield.Shielded;
    switch (diagnosticSessionControl.State)
    {
      case TaskState.Failed:
        {
          if (FindDoipNegativeConfirmException(diagnosticSessionControl.Exception)?.Result == DoIp_Result.UnknownTa)
          {
            programming?.DisconnectTemporary();
            var exception = diagnosticSessionControl.Exception;
            var doipEntityResults = doipEntityResult?.Select(r => r.LogicalAddress);
            // Empty when no entity request ran, as on the existing-connection and
            // configured-address paths.
            doipEntityResults ??= new List<ushort>();
            Exception exc = Log.Error(new NodeNotFoundOnDoipException(node.Id.PhysicalAddress,
              doipEntityResults,
              exception
            ));
            Set(exc);
          }

          if (diagnosticSessionControl.Exception is CommunicationTimeoutException communicationTimeoutException && communicationTimeoutException.TimeoutType != TimeoutType.OkToSendNextMessage)
            programmingManager.AddProgrammedNode(node);
          break;
        }
      case TaskState.Completed:
        programmingManager.AddProgrammedNode(node);
        break;
    }

    shield.Unshield();
  }

  private void AddEvaluateToUseAwakeDetection()
  {
    Add(new Cliff(this, EvaluateToUseAwakeDetection));
  }

  /// <summary>
  /// Runs when its Cliff executes, after SwitchToDoipIfExists, so it checks the layer actually in
  /// use; awake detection is added only for an ISO 13400 connection.
  /// </summary>
  private void EvaluateToUseAwakeDetection()
  {
    IConnection? connection = Tea2PlusContext.CommunicationBroker.GetConnection(provider.ApplicationLayer);
    if (connection != null && connection.Protocol == Iso13400NetworkLayer.Protocol)
    {
      AddAwakeDetectTask();
    }
  }

  private void AddAwakeDetectTask()
  {
    long timeout = SingleEcuAwakeDetectTask.GetEcuAwakeTimeout(package, node);
    SingleEcuAwakeDetectTask task = new(provider, node.Id.PhysicalAddress, Priority, timeout);
    // The evaluating Cliff runs before the programming-session task while the index already points
    // past that session's Cliff, so the detection runs right after the session is entered.
    Insert(indexFollowingProgrammingSession, task);
  }

  private void AddSecurity(ISecurityData? security, Fingerprint? writeFingerprint)
  {
    IEnumerable<DataIdentifier> dataIdentifierAddresses = GetDids();
    SecurityTask task = Helper.CreateSecurityTask(provider, node.Id.PhysicalAddress, security, writeFingerprint, dataIdentifierAddresses, Priority, WriteFingerPrintAt00SeedResp);
    Add(task);
  }

  /// <summary>
  /// Collects at most one software-fingerprint and one data-fingerprint identifier, in order of
  /// first occurrence in Softwares. Example: PBL, MSW, DataPatch gives application software
  /// fingerprint then application data fingerprint; a lone Data module gives only the data
  /// fingerprint.
  /// </summary>
  private IEnumerable<DataIdentifier> GetDids()
  {
    List<DataIdentifier> dids = new();
    bool SoftwareFingerprintAdded = false;
    bool ApplicationDataFingerprintAdded = false;
    foreach (ISoftware software in Softwares)
    {
      if (!SoftwareFingerprintAdded && IsApplicationSoftware(software))
      {
        dids.Add(DataIdentifier.applicationSoftwareFingerprint);
        SoftwareFingerprintAdded = true;
      }
      else if (!ApplicationDataFingerprintAdded && IsApplicationData(software))
      {
        dids.Add(DataIdentifier.applicationDataFingerprint);
        ApplicationDataFingerprintAdded = true;
      }
    }

    return dids;
  }

  private static bool IsApplicationData(ISoftware software)
  {
    return software.ModuleType == ModuleType.Data ||
           software.ModuleType == ModuleType.DataPatch;
  }

  private static bool IsApplicationSoftware(ISoftware software)
  {
    return software.ModuleType == ModuleType.MSW ||
           software.ModuleType == ModuleType.CSW ||
           software.ModuleType == ModuleType.PBL;
  }

  /// <summary>
  /// One erase per module in Softwares order, skipping delta-programmed ones. The size counts both
  /// bounds: LowAddress 0x1000 and HighAddress 0x1FFF erase 0x1000 bytes. The response-pending
  /// timeout is the module's maximum flash erase time.
  /// </summary>
  private void AddEraseMemory()
  {
    foreach (ISoftware software in Softwares)
    {
      if (software.CompressionMethod != CompressionMethodDeltaProgramming) // Eraseing is omitted for Delta Programming
      {
        byte memoryIdentifier = software.MemoryIdentifier;
        uint memoryAddress = software.LowAddress;
        uint memorySize = software.HighAddress - memoryAddress + 1;
        uint nrc78Timeout = software.ComponentProgrammingTimeouts.MaximumFlashEraseMs.GetMaximum(software);
        EraseMemoryTask task = new(provider, node.Id.PhysicalAddress, TAType.Physical,
          memoryIdentifier, memoryAddress, memorySize, Priority, nrc78Timeout);
        Add(task);
      }
    }
  }

  /// <summary>
  /// The lifted comparison is false when SecondaryBootloader is null, so the download is added only
  /// for a present bootloader with a positive TotalSize.
  /// </summary>
  private void AddSecondaryBootloader()
  {
    if (package.SecondaryBootloader?.TotalSize > 0)
    {
      byte memoryIdentifier = package.SecondaryBootloader.MemoryIdentifier;
      secondaryBootloaderTask = new ModuleDownloadTask(provider, node, memoryIdentifier,
        package.SecondaryBootloader, package.SoftwareValidationTime, targetBusSpeed, Priority);
      Add(secondaryBootloaderTask);

      secondaryBootloaderTask.NewTaskEvent += NewBlockTaskHandler;
    }
  }

  /// <summary>
  /// One ModuleDownloadTask per module in Softwares order, each hooked to NewBlockTaskHandler so
  /// its validation is reported.
  /// </summary>
  private void AddSoftwares()
  {
    foreach (var software in Softwares)
    {
      byte memoryIdentifier = software.MemoryIdentifier;
      ModuleDownloadTask moduleDownloadTask =
        new(provider, node, memoryIdentifier, software, package.SoftwareValidationTime, targetBusSpeed, Priority);
      Add(moduleDownloadTask);

      moduleDownloadTask.NewTaskEvent += NewBlockTaskHandler;
    }
  }

  /// <summary>
  /// Skipped when there are no modules or only erasing was requested.
  /// </summary>
  private void AddCheckProgrammingDependencies(uint nrc78Timeout)
  {
    if (Softwares.Count == 0 || eraseMemoryOnly)
    {
      return;
    }

    checkProgrammingDependenciesTask = new CheckProgrammingDependenciesTask(provider, node.Id.PhysicalAddress, TAType.Physical, Priority, nrc78Timeout);
    Add(checkProgrammingDependenciesTask);
  }

  /// <summary>
  /// Basis points: 10_000 means complete.
  /// </summary>
  public override Progress GetProgress()
  {
    return new Progress(GetBasisPoints(), true);
  }

  /// <summary>
  /// Returns null until a step exists or while nothing changed. The byte count is refreshed only
  /// when it exceeds the last reported one. While reportedDetails is null the lifted comparison is
  /// false, so the first report keeps the carried count. Basis points are held at or above the last
  /// reported value so progress never goes back.
  /// </summary>
  public override object? PopProgressItems()
  {
    lock (Lock)
    {
      if (newDetails != null)
      {
        int basisPoints = GetBasisPoints();
        ulong bytesTransfered = GetTransferedBytes();

        // update the detail when more bytes have been transferred than reported
        if (bytesTransfered > reportedDetails?.TotalBytesDownloaded)
        {
          newDetails = new SoftwareDownloadDetails(newDetails.Step, (uint)bytesTransfered);
        }

        // assure that the percentage is not less than reported
        if (basisPoints < reportedPercentage)
        {
          basisPoints = reportedPercentage;
        }

        // only report if the detail has changed or percentage increased.
        if (newDetails != reportedDetails || basisPoints != reportedPercentage)
        {
          SoftwareDownloadNodeProgress progress = new(node.Id, basisPoints, newDetails);

          reportedDetails = newDetails;
          reportedPercentage = basisPoints;
          return progress;
        }
      }
    }

    return null;
  }

  /// <summary>
  /// Appends the node's physical address in hex, padded to at least two digits.
  /// </summary>
  protected override string LocalToString(int nestingLevel)
  {
    return $"{base.LocalToString(nestingLevel)}, Node={node.Id.PhysicalAddress:X2}";
  }

  /// <summary>
  /// Weighs each step by estimated milliseconds. Example: authentication 500 of 500, erase 1000 of
  /// 1000, PBL 0 of 1000, dependency 0 of 200, and one module at 5000 basis points of 3000 ms
  /// giving 1500 ms. That is 3000 of 5700 ms, so 10_000 × 3000 / 5700 = 5263.
  /// </summary>
  private int GetBasisPoints()
  {
    // time
    ulong totalTimeTask = 0;
    ulong totalTimeDone = 0;
    totalTimeTask += AuthenticationEstimateMs;
    totalTimeTask += MemoryEraseEstimateMs;
    totalTimeTask += PblApprovalEstimateMs;
    totalTimeTask += DependencyCheckEstimateMs;

    totalTimeDone += AuthenticationDoneMs;
    totalTimeDone += MemoryEraseDoneMs;
    totalTimeDone += PblApprovalDoneMs;
    totalTimeDone += DependencyCheckDoneMs;

    foreach (var task in Tasks)
    {
      if (task is ModuleDownloadTask download)
      {
        lock (Lock)
        {
          var timeTask = download.OriginalEstimatedTimeMs;
          totalTimeTask += timeTask;
          // Converts the module's basis points back to milliseconds: 5000 of a 3000 ms estimate
          // gives 1500.
          totalTimeDone += (ulong)(download.GetBasisPoints() * timeTask) / 10_000;
        }
      }
    }

    // With nothing estimated the task counts as complete, which also avoids dividing by zero.
    if (totalTimeTask == 0)
    {
      return 10_000;
    }

    return (int)(10_000 * totalTimeDone / totalTimeTask);
  }

  /// <summary>
  /// Sums the bytes sent by every ModuleDownloadTask, including the secondary bootloader.
  /// </summary>
  private ulong GetTransferedBytes()
  {
    ulong totalBytesTransfered = 0;
    foreach (var task in Tasks)
    {
      if (task is ModuleDownloadTask download)
      {
        lock (Lock)
        {
          totalBytesTransfered += download.Transfered;
        }
      }
    }

    return totalBytesTransfered;
  }

  private uint AuthenticationEstimateMs => 500;

  /// <summary>
  /// Elapsed time since authentication began, capped at the estimate, while authenticating; the
  /// full estimate once any later step is active. A step outside the listed values throws.
  /// </summary>
  private uint AuthenticationDoneMs
  {
    get
    {
      if (newDetails == null)
        return 0;
      return newDetails.Step switch
      {
        ProgrammingTask.Undefined => 0,
        ProgrammingTask.Authentication => Math.Min((uint)(DateTime.Now - authorizationStartTime).TotalMilliseconds, AuthenticationEstimateMs),
        ProgrammingTask.SecondaryBootloaderDownload or
        ProgrammingTask.MemoryErase or
        ProgrammingTask.SoftwareDownload or
        ProgrammingTask.SoftwareValidation or
        ProgrammingTask.DependencyCheck or
        ProgrammingTask.PblApproval => AuthenticationEstimateMs,
        _ => throw new ArgumentOutOfRangeException()
      };
    }
  }

  /// <summary>
  /// One millisecond per 128 bytes of total software size: 1,280,000 bytes estimate 10,000 ms.
  /// </summary>
  private uint MemoryEraseEstimateMs => (uint)package.TotalSoftwareSize / (128);

  /// <summary>
  /// Zero before erasing, elapsed time capped at the estimate during it, and full afterwards.
  /// SoftwareValidation counts as full only if erasing started, because the secondary bootloader is
  /// validated before any erase runs.
  /// </summary>
  private uint MemoryEraseDoneMs
  {
    get
    {
      if (newDetails == null)
        return 0;
      return newDetails.Step switch
      {
        ProgrammingTask.Undefined or ProgrammingTask.Authentication or ProgrammingTask.SecondaryBootloaderDownload => 0,
        ProgrammingTask.SoftwareValidation => memoryEraseStartTime == DateTime.MinValue ? 0 : MemoryEraseEstimateMs,
        ProgrammingTask.MemoryErase => Math.Min((uint)(DateTime.Now - memoryEraseStartTime).TotalMilliseconds, MemoryEraseEstimateMs),
        ProgrammingTask.SoftwareDownload or ProgrammingTask.DependencyCheck or ProgrammingTask.PblApproval => MemoryEraseEstimateMs,
        _ => throw new ArgumentOutOfRangeException()
      };
    }
  }

  /// <summary>
  /// Example: three modules estimate 300 ms.
  /// </summary>
  private uint DependencyCheckEstimateMs => (uint)(Softwares.Count * 100); // 100 ms per software is a guess

  /// <summary>
  /// Nonzero only in the DependencyCheck step: the full estimate once the task has completed,
  /// otherwise elapsed time capped at the estimate.
  /// </summary>
  private uint DependencyCheckDoneMs
  {
    get
    {
      if (newDetails == null)
        return 0;
      return newDetails.Step switch
      {
        ProgrammingTask.Undefined or ProgrammingTask.Authentication or
          ProgrammingTask.SecondaryBootloaderDownload or ProgrammingTask.MemoryErase
          or ProgrammingTask.SoftwareDownload or ProgrammingTask.SoftwareValidation or
          ProgrammingTask.PblApproval => 0,
        ProgrammingTask.DependencyCheck => checkProgrammingDependenciesTask!.State == TaskState.Completed
          ? DependencyCheckEstimateMs
          : Math.Min((uint)(DateTime.Now - dependencyCheckStartTime).TotalMilliseconds,
            DependencyCheckEstimateMs),
        _ => throw new ArgumentOutOfRangeException()
      };
    }
  }

  private uint PblApprovalEstimateMs => 1_000; // 1s should be more than enough time

  /// <summary>
  /// Counts as full in DependencyCheck, since the dependency check is queued after PBL approval.
  /// </summary>
  private uint PblApprovalDoneMs
  {
    get
    {
      if (newDetails == null)
        return 0;
      return newDetails.Step switch
      {
        ProgrammingTask.Undefined or ProgrammingTask.Authentication or
        ProgrammingTask.SecondaryBootloaderDownload or ProgrammingTask.MemoryErase or
        ProgrammingTask.SoftwareDownload or ProgrammingTask.SoftwareValidation => 0,
        ProgrammingTask.PblApproval => pblApprovalTask!.State == TaskState.Completed
          ? PblApprovalEstimateMs
          : Math.Min((uint)(DateTime.Now - pblApprovalStartTime).TotalMilliseconds, PblApprovalEstimateMs),
        ProgrammingTask.DependencyCheck => PblApprovalEstimateMs,
        _ => throw new ArgumentOutOfRangeException()
      };
    }
  }

  /// <summary>
  /// Prefers this set's own exception over the first child exception. Erase and module statistics
  /// that are null are left out, and the secondary bootloader's download is reported on its own
  /// rather than among the modules.
  /// </summary>
  internal SoftwareDownloadNodeResult GetResult()
  {
    SecurityStatistics? securityStatistics = null;
    SecurityTask? securityTask = SingleOrDefaultOfType<SecurityTask>();
    if (securityTask != null)
      securityStatistics = securityTask.Statistics;

    ModuleDownloadStatistics? bootloaderStatistics = null;
    if (secondaryBootloaderTask != null)
      bootloaderStatistics = secondaryBootloaderTask.Statistics;

    List<MemoryEraseStatistics> memoryEraseStatistics = new();
    foreach (EraseMemoryTask task in TasksOfType<EraseMemoryTask>())
      if (task.Statistics != null)
        memoryEraseStatistics.Add(task.Statistics);

    List<ModuleDownloadStatistics> moduleDownloadStatistics = new();
    foreach (ModuleDownloadTask task in TasksOfType<ModuleDownloadTask>())
      if (task != secondaryBootloaderTask && task.Statistics != null)
        moduleDownloadStatistics.Add(task.Statistics);

    PblApprovalStatistics? pblApprovalStatistics = null;
    if (pblApprovalTask != null)
      pblApprovalStatistics = pblApprovalTask.Statistics;

    CheckProgrammingDependenciesStatistics? checkProgrammingDependenciesStatistics = null;
    if (checkProgrammingDependenciesTask != null)
      checkProgrammingDependenciesStatistics = checkProgrammingDependenciesTask.Statistics;

    return new SoftwareDownloadNodeResult(node.Id, Exception ?? GetFirstException())
    {
      Statistics = new ProgrammingStepNodeStatistics(MeasuredTicks, securityStatistics, bootloaderStatistics, memoryEraseStatistics.AsReadOnly(), moduleDownloadStatistics.AsReadOnly(), pblApprovalStatistics, checkProgrammingDependenciesStatistics)
    };
  }

  /// <summary>
  /// Walks the InnerException chain and returns the first DoipNegativeConfirmException, or null
  /// when the chain has none.
  /// </summary>
  internal static DoipNegativeConfirmException? FindDoipNegativeConfirmException(Exception? exception)
  {
    if (exception == null)
      return null;

    if (exception is DoipNegativeConfirmException d)
      return d;

    return FindDoipNegativeConfirmException(exception.InnerException);
  }

  /// <summary>
  /// Orders a software package as PBL, MSW, CSW, Data, then every other module type in package
  /// order; a bootloader package yields its one software, and any other package an empty list.
  /// </summary>
  private void OrderSoftwares()
  {
    orderedSoftwares = new List<ISoftware>();

    if (package is ISoftwarePackage p)
    {
      orderedSoftwares.AddRange(p.Softwares.Where(s => s.ModuleType == ModuleType.PBL));
      orderedSoftwares.AddRange(p.Softwares.Where(s => s.ModuleType == ModuleType.MSW));
      orderedSoftwares.AddRange(p.Softwares.Where(s => s.ModuleType == ModuleType.CSW));
      orderedSoftwares.AddRange(p.Softwares.Where(s => s.ModuleType == ModuleType.Data));
      orderedSoftwares.AddRange(p.Softwares.Where(s => s.ModuleType != ModuleType.MSW && s.ModuleType != ModuleType.CSW && s.ModuleType != ModuleType.Data && s.ModuleType != ModuleType.PBL));
    }
    else if (package is IBootloader b)
    {
      orderedSoftwares.Add(b.Software);
    }
  }

  /// <summary>
  /// Built on first access, which happens while the constructor adds tasks; the package is not read
  /// again afterwards.
  /// </summary>
  private List<ISoftware> Softwares
  {
    get
    {
      if (orderedSoftwares == null)
        OrderSoftwares();
      return orderedSoftwares!;
    }
  }

  /// <summary>
  /// Sums the same fixed estimates as GetBasisPoints plus each module download's original estimate,
  /// adding in ulong and truncating to uint.
  /// </summary>
  public uint EstimateTimeMs()
  {
    ulong totalTimeTask = 0;
    totalTimeTask += AuthenticationEstimateMs;
    totalTimeTask += MemoryEraseEstimateMs;
    totalTimeTask += PblApprovalEstimateMs;
    totalTimeTask += DependencyCheckEstimateMs;

    var moduleDownloads = TasksOfType<ModuleDownloadTask>();
    foreach (var download in moduleDownloads)
    {
      if (download != null)
      {
        lock (Lock)
        {
          totalTimeTask += download.OriginalEstimatedTimeMs;
        }
      }
    }
    return (uint)totalTimeTask;
  }

  /// <summary>
  /// Holds the application layer the tasks use and the tester address that goes with it. The
  /// address starts as the request's sa; assigning a new layer derives it again from that layer's
  /// connection.
  /// </summary>
  internal class SwdlAppLayerProvider : IApplicationLayerProvider
  {
    private IDiagnosticServices? applicationLayer;

    public SwdlAppLayerProvider(IDiagnosticServices? applicationLayer, ushort sa)
    {
      this.applicationLayer = applicationLayer;
      TesterAddress = sa;
    }

    public IDiagnosticServices? ApplicationLayer
    {
      get => applicationLayer;
      set
      {
        applicationLayer = value;
        IConnection? c = Tea2PlusContext.CommunicationBroker.GetConnection(applicationLayer!);
        TesterAddress = ConnectionToAddress<TesterAddress>.Instance.Get(c);
      }
    }

    public ushort TesterAddress { get; private set; }
  }

  /// <summary>
  /// Receives the byte array supplied by the approval task; AddPblApproval returns whatever the
  /// caller's approval delegate produces for the PBL part number and those bytes.
  /// </summary>
  public delegate byte[] SignPblSeed(byte[] key);
}
