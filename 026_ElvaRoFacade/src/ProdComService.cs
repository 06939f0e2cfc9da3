/*
 * Exposes product-connection operations (connecting, node and fault readout, parameter reads,
 * writes and monitoring, routines, SOVD vehicle update and certificate requests) as observables,
 * and routes each call to a per-adapter connection service. Connect creates that service from the
 * factory and stores it in a dictionary keyed by the mapped adapter. Every other operation looks
 * the adapter up there and throws NotConnectedException when it is missing; disconnecting, a
 * Disconnected status or a failed connect removes the entry. Most operations pass their core
 * observable through CreateObservable, which maps results to facade responses, skips repeated
 * responses, logs each run under one id and runs optional hooks that build a summary line. Private
 * helpers group parameter inputs per node, validate file-push lists and turn monitor inputs that
 * cannot run into warning responses sent before the run.
 */
namespace ElvaRo.Facade;

using System.Collections.Concurrent;
using System.Diagnostics;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using Types = Dordera.ProdCom.Types;
using Dordera.ProdCom.Types.Model.Connection;
using Dordera.ProdCom.Types.Model.Fault;
using Dordera.ProdCom.Types.Model.File;
using Dordera.ProdCom.Types.Model.Node;
using Dordera.ProdCom.Types.Model.Parameter;
using Dordera.ProdCom.Types.Model.Routine;
using Dordera.ProdCom.Types.Services.ProductService;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Commands;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.AdapterAggregate;
using ElvaRo.Facade.Domain;
using ElvaRo.Facade.Interfaces;
using ArchitectureAggregate = ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using FaultAggregate = ElvaRo.Core.ValueObjects.FaultAggregate;
using NodeAggregate = ElvaRo.Core.ValueObjects.NodeAggregate;
using RoutineAggregate = ElvaRo.Core.ValueObjects.RoutineAggregate;
using ValueAggregate = ElvaRo.Core.ValueObjects.ValueAggregate;
using FaultStatusFilter = ElvaRo.Core.ValueObjects.FaultAggregate.FaultStatusFilter;
using InternetConnectivityType = ElvaRo.Core.ValueObjects.ArchitectureAggregate.InternetConnectivityType;
using ArrayExtensions = Extensions.ArrayExtensions;

/// <summary>
/// Every public operation maps its facade arguments to core types with the mapper service, builds a
/// core command and hands it to the connection service registered for the header's adapter. The
/// connection service is never passed in by callers.
/// </summary>
internal class ProdComService : ServiceBase, IProductService
{
    /// <summary>
    /// Converts in both directions: facade arguments to core commands before a call, and core
    /// results to facade responses in CreateObservable.
    /// </summary>
    private readonly IMapperService mapperService;
    private readonly IProductConnectionServiceFactory productConnectionServiceFactory;
    /// <summary>
    /// Receives the mapped request header once for each subscription to an observable built by
    /// CreateObservable.
    /// </summary>
    private readonly IHeaderRepository headerRepository;
    /// <summary>
    /// Every log call passes the caller file, member and line that CreateObservable captured from
    /// the public method.
    /// </summary>
    private readonly ILogService logService;
    /// <summary>
    /// Connection registry: an adapter counts as connected only while it is a key here. Lookups
    /// rely on how the mapped core adapter compares for equality. Entries are added only by Connect
    /// and removed by a Connect error, a Disconnected status, a disconnect that completes or a
    /// monitor run that ends Disconnected.
    /// </summary>
    private readonly IDictionary<IAdapter, IProductConnectionService> productConnectionServiceCache = new ConcurrentDictionary<IAdapter, IProductConnectionService>();

    /// <summary>
    /// Set when a Connect observable completes; a later successful Connect overwrites the reference
    /// with its own status subscription.
    /// </summary>
    private IDisposable? prodComStatusObservable;

    /// <summary>
    /// The serializer goes straight to the base class. The other four dependencies are null-checked
    /// first.
    /// </summary>
    public ProdComService(
        IMapperService mapperService,
        IProductConnectionServiceFactory productConnectionServiceFactory,
        IHeaderRepository headerRepository,
        ILogService logService,
        ISerializer serializer)
        : base(serializer)
    {
        ArgumentNullException.ThrowIfNull(mapperService);
        ArgumentNullException.ThrowIfNull(productConnectionServiceFactory);
        ArgumentNullException.ThrowIfNull(headerRepository);
        ArgumentNullException.ThrowIfNull(logService);
        
        this.mapperService = mapperService;
        this.productConnectionServiceFactory = productConnectionServiceFactory;
        this.headerRepository = headerRepository;
        this.logService = logService;
    }

    /// <summary>
    /// Connection speeds and mode, connectivity type and chassis identifier are optional; each one
    /// that is given is mapped into the core connect command. The adapter is registered before the
    /// returned observable is subscribed, so other operations can find it at once. The status
    /// subscription made on completion removes the adapter again when the product later reports
    /// Disconnected.
    /// </summary>
    public IObservable<IResponse> Connect(IHeader header, IConnectionSpeed[]? connectionSpeed = null, IConnectionMode? connectionMode = null, ConnectionType? connectionType = null, IChassisIdentifier? chassisIdentifier = null)
    {
        ArgumentNullException.ThrowIfNull(header);

        IAdapter coreAdapter = mapperService.Map<IAdapter>(header.Adapter);
        ElvaRo.Core.ValueObjects.ProdComAggregate.IHeader coreHeader = mapperService.Map<ElvaRo.Core.ValueObjects.ProdComAggregate.IHeader>(header);

        // A second Connect for an adapter that is still registered fails here, before the factory
        // is called, so the existing service is left untouched.
        if (productConnectionServiceCache.ContainsKey(coreAdapter))
        {
            throw new AlreadyConnectedException(coreAdapter);
        }

        // Each speed is paired with the same connection mode to form one connection-information
        // entry; for example, two speeds give two entries that share the mode. When IsNullOrEmpty
        // reports true for the speeds, null is passed and the mode is not used at all.
        List<ArchitectureAggregate.IConnectionInformation>? coreConnectionInformation = !connectionSpeed.IsNullOrEmpty()
            ? connectionSpeed!.Select(cs =>
            {
                return mapperService.Map<IConnectionSpeed, IConnectionMode, ArchitectureAggregate.IConnectionInformation>(cs, connectionMode!);
            })
            .ToList()
            : null;
        NodeAggregate.IChassisIdentifier? coreChassisIdentifier = chassisIdentifier != null
            ? mapperService.Map<NodeAggregate.IChassisIdentifier>(chassisIdentifier)
            : null;
        InternetConnectivityType? coreConnectionType = connectionType != null
            ? mapperService.Map<ArchitectureAggregate.InternetConnectivityType>(connectionType.Value)
            : null;

        // The new service is stored when Connect is called, not when the returned observable is
        // subscribed. On the IDictionary interface, Add throws if the key is already present.
        IProductConnectionService productConnectionService = productConnectionServiceFactory.Create();
        productConnectionServiceCache.Add(coreAdapter, productConnectionService);


        return CreateObservable<IResponse, IConnectResult>(
            serviceObservable: productConnectionService.Connect(new ConnectCommand(
                [coreAdapter],
                coreHeader,
                coreConnectionInformation,
                coreChassisIdentifier,
                coreConnectionType,
                header.UserLanguage)),
            header: header,
            properties: GetProperties(header.Adapter, "header.Adapter")
                .And(connectionSpeed, nameof(connectionSpeed))
                .And(connectionMode, nameof(connectionMode))
                .And(connectionType, nameof(connectionType))
                .And(chassisIdentifier, nameof(chassisIdentifier)),
            onError: error =>
            {
                // Dropping the entry on failure lets a later Connect for the same adapter pass the
                // check above.
                _ = productConnectionServiceCache.Remove(coreAdapter);
            },
            onCompleted: () =>
            {
                // Runs only after the connect sequence completes. From then on, every status
                // update is checked, so a disconnect reported by the product cleans up without any
                // call to Disconnect.
                _ = (prodComStatusObservable = productConnectionService.GetStatus()
                    .Subscribe(status =>
                    {
                        // A null status gives a null ConnectionStatus, which is not Disconnected,
                        // so null updates are ignored like any other status.
                        if (status?.ConnectionStatus != Core.ValueObjects.ProdComAggregate.ConnectionStatus.Disconnected)
                        {
                            return;
                        }

                        // The service is disposed before its cache entry is removed; after that,
                        // operations for this adapter throw NotConnectedException until Connect
                        // runs again.
                        productConnectionService.Dispose();

                        _ = productConnectionServiceCache.Remove(coreAdapter);
                    }));
            });
    }

    /// <summary>
    /// Streams connection readouts for a connected adapter. When the stream completes and the last
    /// status seen was Disconnected, the service is disposed and unregistered. Any other final
    /// status leaves the connection registered.
    /// </summary>
    public IObservable<IMonitorConnectionResponse> MonitorConnection(IHeader header)
    {
        ArgumentNullException.ThrowIfNull(header);

        IAdapter coreAdapter = mapperService.Map<IAdapter>(header.Adapter);

        if (!productConnectionServiceCache.TryGetValue(coreAdapter, out IProductConnectionService? productConnectionService))
        {
            throw new NotConnectedException(coreAdapter);
        }

        // One variable for each MonitorConnection call, shared by the onNext and onCompleted
        // closures and by every subscription to the returned observable. It holds the status of
        // the most recent response that was passed on.
        Types.Model.Connection.ConnectionStatus? lastStatus = default;

        return CreateObservable<IMonitorConnectionResponse, IMonitorConnectionResult>(
            serviceObservable: productConnectionService.MonitorConnection(new MonitorConnectionCommand()),
            header: header,
            properties: GetProperties(header.Adapter, "header.Adapter"),
            onNext: (result, response, id) => lastStatus = response.MonitorConnectionReadout.ConnectionStatus,
            onCompleted: () =>
            {
                // Stays null when no response arrived, and then nothing is cleaned up.
                if (lastStatus == Types.Model.Connection.ConnectionStatus.Disconnected)
                {
                    productConnectionService?.Dispose();

                    _ = productConnectionServiceCache.Remove(coreAdapter);
                }
            });
    }

    /// <summary>
    /// Cleanup happens only on completion: disposing the service and removing the entry. If the
    /// disconnect sequence errors, the adapter stays registered and later calls still reach the
    /// same service.
    /// </summary>
    public IObservable<IResponse> Disconnect(IHeader header)
    {
        ArgumentNullException.ThrowIfNull(header);

        IAdapter coreAdapter = mapperService.Map<IAdapter>(header.Adapter);

        if (!productConnectionServiceCache.TryGetValue(coreAdapter, out IProductConnectionService? productConnectionService))
        {
            throw new NotConnectedException(coreAdapter);
        }

        return CreateObservable<IResponse, IDisconnectResult>(
            serviceObservable: productConnectionService.Disconnect(new DisconnectCommand()),
            header: header,
            properties: GetProperties(header.Adapter, "header.Adapter"),
            onCompleted: () =>
            {
                productConnectionService.Dispose();

                _ = productConnectionServiceCache.Remove(coreAdapter);
            });
    }

    /// <summary>
    /// Plain pass-through: no arguments besides the header, and no hooks.
    /// </summary>
    public IObservable<IIdentifyProductResponse> IdentifyProduct(IHeader header)
    {
        ArgumentNullException.ThrowIfNull(header);

        var coreAdapter = mapperService.Map<IAdapter>(header.Adapter);

        if (!productConnectionServiceCache.TryGetValue(coreAdapter, out IProductConnectionService? productConnectionService))
        {
            throw new NotConnectedException(coreAdapter);
        }

        return CreateObservable<IIdentifyProductResponse, IIdentifyProductResult>(
            serviceObservable: productConnectionService.IdentifyProduct(new IdentifyProductCommand()),
            header: header,
            properties: GetProperties(header.Adapter, "header.Adapter"));
    }

    /// <summary>
    /// Passes the force flag and any node filter to the core readout and collects every reported
    /// node identifier so the finish log can list them grouped by protocol.
    /// </summary>
    public IObservable<INodeResponse> ListNodes(IHeader header, bool forcePhysicalReadout = false, params INodeIdentifier[] nodeIdentifiers)
    {
        ArgumentNullException.ThrowIfNull(header);

        var coreAdapter = mapperService.Map<IAdapter>(header.Adapter);
        // The params array is never null when callers use the params form. An empty array is still
        // handed to the mapper, which decides what an empty filter means for the core command.
        var coreNodeIdentifiers = mapperService.Map<IReadOnlyList<NodeAggregate.INodeId>?>(nodeIdentifiers);
        var coreHeader = mapperService.Map<ElvaRo.Core.ValueObjects.ProdComAggregate.IHeader>(header);

        if (!productConnectionServiceCache.TryGetValue(coreAdapter, out IProductConnectionService? productConnectionService))
        {
            throw new NotConnectedException(coreAdapter);
        }

        // Filled by the onNext hook and read by finishLog. Like the other per-call collections in
        // this class, it is shared by every subscription to the returned observable.
        ICollection<INodeIdentifier> nodeIdentiferList = new List<INodeIdentifier>();

        return CreateObservable<INodeResponse, IListNodesResult>(
            serviceObservable: productConnectionService.ListNodes(new ListNodesCommand(coreHeader, coreNodeIdentifiers, forcePhysicalReadout)),
            header: header,
            properties: GetProperties(header.Adapter, "header.Adapter")
                .And(nodeIdentifiers, nameof(nodeIdentifiers))
                .And(forcePhysicalReadout, nameof(forcePhysicalReadout)),
            onNext: (result, response, id) =>
            {
                // Responses without a node add nothing. A node with a null identifier is still
                // added, so it counts in the total but drops out of every protocol group below.
                if (response != null && response.Node != null)
                {
                    try
                    {
                        nodeIdentiferList.Add(response.Node.NodeIdentifier);
                    }
                    catch (Exception)
                    {
                        // Ignore
                    }
                }
            }, finishLog: response =>
            {
                // Each protocol gets its own sort key: ISO 14229 identifiers by node-name family,
                // then type, then position; J1587 by MID; J1939 by source address. Identifiers of
                // any other type are left out of the groups but still counted in the total.
                var sortedIso14229 = nodeIdentiferList
                    .OfType<IIso14229NodeIdentifier>()
                    .OrderBy(x => x.NodeName.Family)
                    .ThenBy(x => x.NodeName.Type)
                    .ThenBy(x => x.NodeName.Position);
                var sortedJ1587 = nodeIdentiferList.OfType<IJ1587NodeIdentifier>()
                    .OrderBy(x => x.Mid);
                var sortedJ1939 = nodeIdentiferList.OfType<IJ1939NodeIdentifier>()
                    .OrderBy(x => x.SourceAddress);

                // GroupBy keeps the element order of its input within each group, so the sorting
                // above survives the grouping. Groups are ordered by protocol value. Each group
                // becomes "Key: [a, b]", for example "J1939: [SA:[0], SA:[3]]".
                var communicationProtocolGroups = sortedIso14229.Concat<INodeIdentifier>(sortedJ1587).Concat(sortedJ1939)
                    .GroupBy(x => x.CommunicationProtocol)
                    .OrderBy(x => x.Key)
                    .Select(x => $"{x.Key}: [" + string.Join(", ", x.Select(StringfyNodeIdentifier)) + "]");

                // With three collected identifiers the line reads "(3 nodes) " followed by the
                // comma-joined groups. The count comes from the raw list, so it can exceed the
                // number of identifiers shown.
                return $"({nodeIdentiferList.Count} nodes) " + string.Join(", ", communicationProtocolGroups);
            });
    }

    /// <summary>
    /// Both the fault and the node identifier arrays are mapped to optional core lists and passed
    /// through unchanged. The result carries no hooks.
    /// </summary>
    public IObservable<IResponse> ClearFaults(IHeader header, IFaultIdentifier[] faultIdentifiers, params INodeIdentifier[] nodeIdentifiers)
    {
        ArgumentNullException.ThrowIfNull(header);

        var coreAdapter = mapperService.Map<IAdapter>(header.Adapter);
        var coreNodeIdentifiers = mapperService.Map<IReadOnlyList<NodeAggregate.INodeId>?>(nodeIdentifiers);
        var coreFaultIdentifiers = mapperService.Map<IReadOnlyList<FaultAggregate.IFaultIdentifier>?>(faultIdentifiers);

        if (!productConnectionServiceCache.TryGetValue(coreAdapter, out IProductConnectionService? productConnectionService))
        {
            throw new NotConnectedException(coreAdapter);
        }

        return CreateObservable<IResponse, IClearFaultResult>(
            serviceObservable: productConnectionService.ClearFaults(new ClearFaultsCommand(coreFaultIdentifiers, coreNodeIdentifiers)),
            header: header,
            properties: GetProperties(header.Adapter, "header.Adapter")
                .And(nodeIdentifiers, nameof(nodeIdentifiers))
                .And(faultIdentifiers, nameof(faultIdentifiers)));
    }

    public IObservable<IParameterResponse> ListParameters(IHeader header, string partnerIdentifier, bool disableDtcControl = false, params IReadParameterInput[] readParameterInputs)
    {
        // Rejects the request with InvalidRequestException when the IsNullOrEmpty overload reports
        // true, given a predicate that matches an input with no parameter groups, read type,
        // parameter identifier or node identifiers.
        if (readParameterInputs.IsNullOrEmpty(x => x.ParameterGroups == null &&
                                                    x.ReadParameterType == null &&
                                                    x.ParameterIdentifier == null &&
                                                    x.NodeIdentifiers == null))
        {
            throw new InvalidRequestException("Missing Read Parameter Input");
        }

        var coreAdapter = mapperService.Map<IAdapter>(header.Adapter);
        // Collapses the inputs into one group for the node-less inputs plus one group for each
        // distinct node before mapping; see GroupReadParameterInputs.
        var coreGroupedReadParameterInputs = GroupReadParameterInputs(readParameterInputs);
        var coreListParameterInputs = mapperService.Map<IReadOnlyList<Core.ValueObjects.ParameterAggregate.IListParameterInput>>(coreGroupedReadParameterInputs);

        if (!productConnectionServiceCache.TryGetValue(coreAdapter, out IProductConnectionService? productConnectionService))
        {
            throw new NotConnectedException(coreAdapter);
        }

        // The onNext hook sorts each readout into one of these lists, and finishLog turns them
        // into the summary.
        ICollection<IParameterReadout> successParameterList = new List<IParameterReadout>();
        ICollection<IParameterReadout> failedParameterList = new List<IParameterReadout>();
        // Counts every readout that carries a parameter identifier, including those placed in
        // neither list. Being a ushort, it wraps to 0 after 65535 increments in an unchecked
        // context.
        ushort parameterReadCount = 0;

        return CreateObservable<IParameterResponse, IListParametersResult>(
            serviceObservable: productConnectionService.ListParameters(new ListParametersCommand(partnerIdentifier, coreListParameterInputs, disableDtcControl)),
            header: header,
            properties: GetProperties(header.Adapter, "header.Adapter")
                .And(partnerIdentifier, nameof(partnerIdentifier))
                .And(readParameterInputs, nameof(readParameterInputs))
                .And(disableDtcControl, nameof(disableDtcControl)),
            onNext: (result, response, id) =>
            {
                // A value list that is null makes the Any calls below throw. CreateObservable
                // swallows that exception, so such a readout is counted here but is in neither
                // list.
                if (response.ParameterReadout?.ParameterIdentifier != null)
                {
                    ++parameterReadCount;
                }

                // Success means no readout-level error and at least one value read without error.
                // For example, values [ok, error] count as a success, and the failed value does
                // not appear in the failed log.
                if (response.ParameterReadout != null && response.ParameterReadout.ParameterIdentifier != null && response.ParameterReadout.ReadoutError == null)
                {
                    if (response.ParameterReadout.ValueList.Any(x => x.ReadoutError == null))
                    {
                        successParameterList.Add(response.ParameterReadout);
                        return;
                    }
                }

                // Reached only when no value was read cleanly, so this branch takes readouts whose
                // values all failed. A readout with no error and an empty value list matches none
                // of the branches.
                if (response.ParameterReadout != null && response.ParameterReadout.ParameterIdentifier != null && response.ParameterReadout.ReadoutError == null)
                {
                    if (response.ParameterReadout.ValueList.Any(x => x.ReadoutError != null))
                    {
                        failedParameterList.Add(response.ParameterReadout);
                        return;
                    }
                }

                // A readout-level error marks the whole parameter as failed, whatever its values
                // hold.
                if (response.ParameterReadout != null && response.ParameterReadout.ParameterIdentifier != null && response.ParameterReadout.ReadoutError != null)
                {
                    failedParameterList.Add(response.ParameterReadout);
                    return;
                }
            }, finishLog: response =>
            {
                var successCount = successParameterList.Count;
                var failedCount = failedParameterList.Count;
                var parameterTotal = parameterReadCount;

                // Failed readouts that have values are listed as the identifier followed by the
                // source nodes of the failed values. Formatting a node type that
                // StringfyNodeIdentifier does not handle throws, and CreateObservable then logs an
                // empty custom summary.
                var failedWithValues = failedParameterList
                    .Where(x => !x.ValueList.IsNullOrEmpty())
                    .Select(x => $"{x.ParameterIdentifier} {string.Join(", ", x.ValueList!.Where(y => y.ReadoutError != null).Select(z => StringfyNodeIdentifier(z.SourceNodeIdentifier)))}");

                // Failed readouts without values are listed by their identifier alone.
                var failedWithoutValues = failedParameterList
                    .Where(x => x.ValueList.IsNullOrEmpty())
                    .Select(x => x.ParameterIdentifier!.ToString()!);

                // Both kinds are merged and sorted with the default string comparer, so the
                // failures are listed in alphabetical order.
                var allFailed = failedWithValues.Concat(failedWithoutValues).Order();

                var failedLog = allFailed.Any() ? $": " + string.Join(", ", allFailed) : string.Empty;

                // With 5 readouts, 3 successes and 2 failures, the line reads "Parameters read: 5,
                // Success: 3, Failed: 2 : A, B". With no failures, it ends in a trailing space.
                return $"Parameters read: {parameterTotal}, Success: {successCount}, Failed: {failedCount} {failedLog}";
            });
    }

    /// <summary>
    /// The inputs are grouped by ArrayExtensions.Group before mapping. The raw inputs, not the
    /// grouped ones, are logged as the start properties.
    /// </summary>
    public IObservable<IWriteParameterResponse> WriteParameters(IHeader header, string partnerIdentifier, params IWriteParameterInput[] parameterInputs)
    {
        ArgumentNullException.ThrowIfNull(header);

        var coreAdapter = mapperService.Map<IAdapter>(header.Adapter);
        var groupedParameterInputs = ArrayExtensions.Group(parameterInputs);
        var coreParameterInputs = mapperService.Map<IReadOnlyList<Core.ValueObjects.ParameterAggregate.IWriteParameterInput>?>(groupedParameterInputs);

        if (!productConnectionServiceCache.TryGetValue(coreAdapter, out IProductConnectionService? productConnectionService))
        {
            throw new NotConnectedException(coreAdapter);
        }

        return CreateObservable<IWriteParameterResponse, IWriteParametersResult>(
            serviceObservable: productConnectionService.WriteParameters(new WriteParametersCommand(coreParameterInputs, partnerIdentifier)),
            header: header,
            properties: GetProperties(header.Adapter, "header.Adapter")
                .And(partnerIdentifier, nameof(partnerIdentifier))
                .And(parameterInputs, nameof(parameterInputs)));
    }

    /// <summary>
    /// The routine specification is flattened into a single ExecuteRoutineCommand. The cancellation
    /// token goes inside the command, so stopping the routine is left to the core service.
    /// </summary>
    public IObservable<IExecuteRoutineResponse> ExecuteRoutine(IHeader header, IRoutineSpecification routineSpecification, CancellationToken cancellationToken)
    {
        var coreAdapter = mapperService.Map<IAdapter>(header.Adapter);
        if (!productConnectionServiceCache.TryGetValue(coreAdapter, out IProductConnectionService? productConnectionService))
        {
            throw new NotConnectedException(coreAdapter);
        }

        var routinePartnerIdentifier = routineSpecification.PartnerIdentifier;
        // Only ISO 14229 routines carry a diagnostic object identifier, and only J1587 routines
        // carry a PCMD type and a manual-stop flag. Other specifications get null, the default
        // PCMD type and false.
        var routineDiagnosticObjectIdentifier = routineSpecification is IIso14229RoutineSpecification iso14229RoutineSpecification
            ? iso14229RoutineSpecification.DiagnosticObjectIdentifier
            : null;
        var routinePcmdType = routineSpecification is IJ1587RoutineSpecification j1587RoutineSpecification
            ? mapperService.Map<RoutineAggregate.PcmdType>(j1587RoutineSpecification.Pcmd)
            : default;
        // Needs a pattern variable with a new name, because the one declared two statements above
        // stays in scope for the rest of the method.
        var routineRequiresManualStop = routineSpecification is IJ1587RoutineSpecification j1587RoutineSpecification2 && j1587RoutineSpecification2.RequiresManualStop;
        // Node and value are mapped for every specification type. Only the fields handled above
        // depend on the protocol.
        var routineNodeIdentifier = mapperService.Map<NodeAggregate.INodeId>(routineSpecification.Node.NodeIdentifier);
        var coreValue = mapperService.Map<ValueAggregate.IValue>(routineSpecification.Value);

        ExecuteRoutineCommand command = new ExecuteRoutineCommand(
            partnerId: routinePartnerIdentifier,
            routineCode: routineDiagnosticObjectIdentifier,
            pcmd: routinePcmdType,
            nodeId: routineNodeIdentifier,
            value: coreValue,
            requiresManualStop: routineRequiresManualStop,
            cancellationToken: cancellationToken);

        return CreateObservable<IExecuteRoutineResponse, IExecuteRoutineResult>(
            serviceObservable: productConnectionService.ExecuteRoutine(command),
            header: header,
            properties: GetProperties(header.Adapter, "header.Adapter")
                .And(routineSpecification, nameof(routineSpecification)));
    }

    /// <summary>
    /// The faults are read with the requested status filter, extended-data flag, snapshot flag and
    /// optional node and fault filters. Faults are counted by status for the finish log.
    /// </summary>
    public IObservable<IFaultResponse> ListFaults(IHeader header, FaultReadoutType faultReadoutType, bool shouldReadExtendedData, IFaultIdentifier[] faultIdentifiers, bool snapshot, params INodeIdentifier[] nodeIdentifiers)
    {
        ArgumentNullException.ThrowIfNull(header);

        var coreAdapter = mapperService.Map<IAdapter>(header.Adapter);
        if (!productConnectionServiceCache.TryGetValue(coreAdapter, out IProductConnectionService? productConnectionService))
        {
            throw new NotConnectedException(coreAdapter);
        }

        var coreNodeIdentifiers = mapperService.Map<IReadOnlyList<NodeAggregate.INodeId>?>(nodeIdentifiers);
        // The facade readout type becomes the core status filter that selects which faults are
        // read.
        var coreFaultStatusFilter = mapperService.Map<FaultStatusFilter>(faultReadoutType);
        var coreFaultIdentifiers = mapperService.Map<IReadOnlyList<FaultAggregate.IFaultIdentifier>?>(faultIdentifiers);

        // Five counters shared by the onNext and finishLog closures of this call. Faults with a
        // status outside the five cases are not counted anywhere.
        int undefinedFaults = 0;
        int inactiveFaults = 0;
        int activeFaults = 0;
        int inactiveHealedFaults = 0;
        int verifiedFaults = 0;

        return CreateObservable<IFaultResponse, IFaultResult>(
            serviceObservable: productConnectionService.ListFaults(new ListFaultsCommand(coreFaultStatusFilter, shouldReadExtendedData, snapshot, coreNodeIdentifiers, coreFaultIdentifiers)),
            header: header,
            properties: GetProperties(header.Adapter, "header.Adapter")
                .And(faultReadoutType, nameof(faultReadoutType))
                .And(shouldReadExtendedData, nameof(shouldReadExtendedData))
                .And(nodeIdentifiers, nameof(nodeIdentifiers))
                .And(coreFaultIdentifiers, nameof(coreFaultIdentifiers))
                .And(snapshot, nameof(snapshot)),
            onNext: (result, response, id) =>
            {
                // Responses without a fault, such as pure progress updates, leave every counter
                // unchanged.
                if (response.FaultsReadout?.Fault != null)
                {
                    switch (response.FaultsReadout.Fault.TorronixFaultStatus)
                    {
                        case TorronixFaultStatus.Undefined:
                            ++undefinedFaults;
                            break;
                        case TorronixFaultStatus.Active:
                            ++activeFaults;
                            break;
                        case TorronixFaultStatus.Inactive:
                            ++inactiveFaults;
                            break;
                        case TorronixFaultStatus.InactiveHealed:
                            ++inactiveHealedFaults;
                            break;
                        case TorronixFaultStatus.VerifiedOk:
                            ++verifiedFaults;
                            break;
                        default:
                            break;
                    }
                }
            }, finishLog: response =>
            {
                // With 2 active faults, 1 verified and no others, the line reads "Faults read: 3,
                // Active: 2, Inactive: 0, Inactive Healed: 0, Verified OK: 1, Undefined: 0".
                var totalFaults = undefinedFaults + activeFaults + inactiveFaults + inactiveHealedFaults + verifiedFaults;

                return $"Faults read: {totalFaults}, Active: {activeFaults}, Inactive: {inactiveFaults}, Inactive Healed: {inactiveHealedFaults}, Verified OK: {verifiedFaults}, Undefined: {undefinedFaults}";
            });
    }

    /// <summary>
    /// The requested duration goes into the core command unchanged, and the result carries no
    /// hooks.
    /// </summary>
    public IObservable<IResponse> ExecuteSessionPump(IHeader header, TimeSpan duration)
    {
        ArgumentNullException.ThrowIfNull(header);

        var coreAdapter = mapperService.Map<IAdapter>(header.Adapter);
        if (!productConnectionServiceCache.TryGetValue(coreAdapter, out IProductConnectionService? productConnectionService))
        {
            throw new NotConnectedException(coreAdapter);
        }

        return CreateObservable<IResponse, IExecuteSessionPumpResult>(
            serviceObservable: productConnectionService.ExecuteSessionPump(new ExecuteSessionPumpCommand(duration)),
            header: header,
            properties: GetProperties(header.Adapter, "header.Adapter")
                .And(duration, nameof(duration)));
    }

    public IObservable<IResponse> ResetNodes(IHeader header, NodeResetType resetType, params INodeIdentifier[] nodeIdentifiers)
    {
        ArgumentNullException.ThrowIfNull(header);

        var coreAdapter = mapperService.Map<IAdapter>(header.Adapter);
        // The facade reset type is mapped to its core counterpart before the command is built.
        var coreResetType = mapperService.Map<NodeAggregate.NodeResetType>(resetType);
        var coreNodeIdentifiers = mapperService.Map<IReadOnlyList<NodeAggregate.INodeId>?>(nodeIdentifiers);

        if (!productConnectionServiceCache.TryGetValue(coreAdapter, out IProductConnectionService? productConnectionService))
        {
            throw new NotConnectedException(coreAdapter);
        }

        return CreateObservable<IResponse, IResetNodeResult>(
            serviceObservable: productConnectionService.ResetNode(new ResetNodeCommand(coreResetType, coreNodeIdentifiers)),
            header: header,
            properties: GetProperties(header.Adapter, "header.Adapter")
                .And(resetType, nameof(resetType))
                .And(nodeIdentifiers, nameof(nodeIdentifiers)));
    }

    /// <summary>
    /// Inputs without a node, and J1587 inputs that ask for PID parameters, are taken out before
    /// the core call. One warning response per affected parameter is emitted ahead of the service
    /// results. The remaining inputs are merged per node.
    /// </summary>
    public IObservable<IParameterResponse> MonitorParameters(IHeader header, string partnerIdentifier, TimeSpan monitoringInterval, CancellationToken cancellationToken, params IMonitorParameterInput[] monitorParameterInputs)
    {
        var coreAdapter = mapperService.Map<IAdapter>(header.Adapter);

        if (!productConnectionServiceCache.TryGetValue(coreAdapter, out IProductConnectionService? productConnectionService))
        {
            throw new NotConnectedException(coreAdapter);
        }

        (IReadOnlyList<IParameterResponse> mpisNotSupportedResponses, IMonitorParameterInput[] mpisFiltered) = SanitizeMonitorParameterInputs(monitorParameterInputs);

        // Builds one input for each distinct node from the inputs that passed sanitizing.
        var coreGroupedMonitorParameterInputs = GroupMonitorParameterInputs(mpisFiltered);
        var coreMonitorParameterInputs = mapperService.Map<IReadOnlyList<Core.ValueObjects.ParameterAggregate.IMonitorParameterInput>?>(coreGroupedMonitorParameterInputs);

        // The start log records the inputs as received, including those turned into warnings.
        return CreateObservable<IParameterResponse, IMonitorParametersResult>(
            serviceObservable: productConnectionService.MonitorParameters(new MonitorParametersCommand(coreMonitorParameterInputs, partnerIdentifier, cancellationToken, monitoringInterval)),
            header: header,
            properties: GetProperties(header.Adapter, "header.Adapter")
                .And(partnerIdentifier, nameof(partnerIdentifier))
                .And(monitoringInterval, nameof(monitoringInterval))
                .And(monitorParameterInputs, nameof(monitorParameterInputs)),
            warningsBeforeExecution: mpisNotSupportedResponses);
    }

    /// <summary>
    /// The enabled flag and the optional node list go into the command unchanged.
    /// </summary>
    public IObservable<IResponse> SetBroadcast(IHeader header, bool enabled, params INodeIdentifier[] nodeIdentifiers)
    {
        ArgumentNullException.ThrowIfNull(header);

        var coreAdapter = mapperService.Map<IAdapter>(header.Adapter);
        var coreNodeIdentifiers = mapperService.Map<IReadOnlyList<NodeAggregate.INodeId>?>(nodeIdentifiers);

        if (!productConnectionServiceCache.TryGetValue(coreAdapter, out IProductConnectionService? productConnectionService))
        {
            throw new NotConnectedException(coreAdapter);
        }

        return CreateObservable<IResponse, ISetBroadcastResult>(
            serviceObservable: productConnectionService.SetBroadcast(new SetBroadcastCommand(enabled, coreNodeIdentifiers)),
            header: header,
            properties: GetProperties(header.Adapter, "header.Adapter")
                .And(enabled, nameof(enabled))
                .And(nodeIdentifiers, nameof(nodeIdentifiers)));
    }

    public IObservable<IWriteNodeResponse> WriteNode(IHeader header, string partnerIdentifier, IWriteNodeInput writeNodeInput)
    {
        ArgumentNullException.ThrowIfNull(header);

        var coreAdapter = mapperService.Map<IAdapter>(header.Adapter);
        // Unlike most operations, the command here also carries the mapped header.
        var coreHeader = mapperService.Map<ElvaRo.Core.ValueObjects.ProdComAggregate.IHeader>(header);
        var coreWriteNodeInput = mapperService.Map<NodeAggregate.IWriteNodeInput>(writeNodeInput);

        if (!productConnectionServiceCache.TryGetValue(coreAdapter, out IProductConnectionService? productConnectionService))
        {
            throw new NotConnectedException(coreAdapter);
        }

        return CreateObservable<IWriteNodeResponse, IWriteNodeResult>(
            serviceObservable: productConnectionService.WriteNode(new WriteNodeCommand(coreWriteNodeInput, partnerIdentifier, coreHeader)),
            header: header,
            properties: GetProperties(header.Adapter, "header.Adapter")
                .And(partnerIdentifier, nameof(partnerIdentifier))
                .And(writeNodeInput, nameof(writeNodeInput)));
    }

    /// <summary>
    /// The core power-state result is mapped to the facade vehicle power-state response.
    /// </summary>
    public IObservable<IVehiclePowerStateResponse> ReadVehiclePowerState(IHeader header)
    {
        ArgumentNullException.ThrowIfNull(header);

        var coreAdapter = mapperService.Map<IAdapter>(header.Adapter);

        if (!productConnectionServiceCache.TryGetValue(coreAdapter, out IProductConnectionService? productConnectionService))
        {
            throw new NotConnectedException(coreAdapter);
        }

        return CreateObservable<IVehiclePowerStateResponse, IProductPowerStateResult>(
            serviceObservable: productConnectionService.ReadProductPowerState(),
            header: header,
            properties: GetProperties(header.Adapter, "header.Adapter"));
    }

    public IObservable<IControlParameterResponse> ControlParameters(IHeader header, string partnerIdentifier, params IControlParameterInput[] controlParameterInputs)
    {
        var coreAdapter = mapperService.Map<IAdapter>(header.Adapter);
        // The inputs are mapped as they are, with no grouping or validation.
        var coreControlParameterInputs = mapperService.Map<IReadOnlyList<Core.ValueObjects.ParameterAggregate.IControlParameterInput>?>(controlParameterInputs);

        if (!productConnectionServiceCache.TryGetValue(coreAdapter, out IProductConnectionService? productConnectionService))
        {
            throw new NotConnectedException(coreAdapter);
        }

        return CreateObservable<IControlParameterResponse, IControlParametersResult>(
            serviceObservable: productConnectionService.ControlParameters(new ControlParametersCommand(coreControlParameterInputs, partnerIdentifier)),
            header: header,
            properties: GetProperties(header.Adapter, "header.Adapter")
                .And(partnerIdentifier, nameof(partnerIdentifier))
                .And(controlParameterInputs, nameof(controlParameterInputs)));
    }

    /// <summary>
    /// The target path, the node and the mapped file list go into the core command.
    /// </summary>
    public IObservable<IResponse> TransferFiles(IHeader header, string path, INodeIdentifier nodeIdentifier, params IFileInformation[] fileInformations)
    {
        ArgumentNullException.ThrowIfNull(header);

        var coreAdapter = mapperService.Map<IAdapter>(header.Adapter);
        var coreNodeIdentifier = mapperService.Map<NodeAggregate.INodeId>(nodeIdentifier);
        var coreFileInformationsList = mapperService.Map<IReadOnlyList<Core.ValueObjects.FileAggregate.IFileInformation>?>(fileInformations);

        if (!productConnectionServiceCache.TryGetValue(coreAdapter, out IProductConnectionService? productConnectionService))
        {
            throw new NotConnectedException(coreAdapter);
        }

        return CreateObservable<IResponse, IFileTransferResult>(
            serviceObservable: productConnectionService.TransferFiles(new TransferFilesCommand(coreNodeIdentifier, path, coreFileInformationsList)),
            header: header,
            properties: GetProperties(header.Adapter, "header.Adapter")
                .And(path, nameof(path))
                .And(nodeIdentifier, nameof(nodeIdentifier))
                .And(fileInformations, nameof(fileInformations)));
    }

    public IObservable<IResponse> SetNodeNormalMode(IHeader header, INodeIdentifier nodeIdentifier)
    {
        ArgumentNullException.ThrowIfNull(header);

        var coreAdapter = mapperService.Map<IAdapter>(header.Adapter);
        var coreNodeIdentifier = mapperService.Map<NodeAggregate.INodeId>(nodeIdentifier);

        if (!productConnectionServiceCache.TryGetValue(coreAdapter, out IProductConnectionService? productConnectionService))
        {
            throw new NotConnectedException(coreAdapter);
        }

        return CreateObservable<IResponse, ISetNodeNormalModeResult>(
            serviceObservable: productConnectionService.SetNodeNormalMode(new SetNodeNormalModeCommand(coreNodeIdentifier)),
            header: header,
            properties: GetProperties(header.Adapter, "header.Adapter").And(nodeIdentifier, nameof(nodeIdentifier)));
    }

    public IObservable<IListLampsResponse> ListLamps(IHeader header)
    {
        ArgumentNullException.ThrowIfNull(header);

        var coreAdapter = mapperService.Map<IAdapter>(header.Adapter);

        if (!productConnectionServiceCache.TryGetValue(coreAdapter, out IProductConnectionService? productConnectionService))
        {
            throw new NotConnectedException(coreAdapter);
        }

        return CreateObservable<IListLampsResponse, IListLampsResult>(
            serviceObservable: productConnectionService.ListLamps(),
            header: header,
            properties: GetProperties(header.Adapter, "header.Adapter"));
    }

    /// <summary>
    /// The result carries no arguments besides the header and no hooks; each core result is mapped
    /// to an update-package info item.
    /// </summary>
    public IObservable<Types.Model.Sovd.VehicleUpdate.IUpdatePackageInfo> SovdVehicleUpdateListAvailableUpdatePackages(IHeader header)
    {
        ArgumentNullException.ThrowIfNull(header);

        var coreAdapter = mapperService.Map<IAdapter>(header.Adapter);

        if (!productConnectionServiceCache.TryGetValue(coreAdapter, out IProductConnectionService? productConnectionService))
        {
            throw new NotConnectedException(coreAdapter);
        }

        return CreateObservable<Types.Model.Sovd.VehicleUpdate.IUpdatePackageInfo, IVehicleUpdateListResult>(
            serviceObservable: productConnectionService.SovdVehicleUpdateList(new SovdVehicleUpdateListCommand()),
            header: header,
            properties: GetProperties(header.Adapter, "header.Adapter"));
    }


    public IObservable<Types.Model.Sovd.VehicleUpdate.IExecuteStatus> SovdVehicleUpdateExecuteVehiclePackage(IHeader header, string updatePackageId)
    {
        ArgumentNullException.ThrowIfNull(header);

        // Null, empty and whitespace-only ids are rejected before the connection lookup, so a bad
        // id fails even when the adapter is not connected.
        if (string.IsNullOrWhiteSpace(updatePackageId))
        {
            throw new InvalidRequestException("'updatePackageId' must NOT be null or empty.");
        }

        var coreAdapter = mapperService.Map<IAdapter>(header.Adapter);

        if (!productConnectionServiceCache.TryGetValue(coreAdapter, out IProductConnectionService? productConnectionService))
        {
            throw new NotConnectedException(coreAdapter);
        }

        return CreateObservable<Types.Model.Sovd.VehicleUpdate.IExecuteStatus, IVehicleUpdateExecuteResult>(
            serviceObservable: productConnectionService.SovdVehicleUpdateExecute(new SovdVehicleUpdateExecuteCommand(updatePackageId)),
            header: header,
            properties: GetProperties(header.Adapter, "header.Adapter")
                .And(updatePackageId, nameof(updatePackageId)));
    }


    public IObservable<Types.Model.Sovd.VehicleUpdate.IVehicleReport> SovdVehicleUpdateGenerateVehicleReport(IHeader header)
    {
        ArgumentNullException.ThrowIfNull(header);

        var coreAdapter = mapperService.Map<IAdapter>(header.Adapter);

        if (!productConnectionServiceCache.TryGetValue(coreAdapter, out IProductConnectionService? productConnectionService))
        {
            throw new NotConnectedException(coreAdapter);
        }

        return CreateObservable<Types.Model.Sovd.VehicleUpdate.IVehicleReport, IVehicleReportResult>(
            serviceObservable: productConnectionService.SovdVehicleReport(new SovdVehicleReportCommand()),
            header: header,
            properties: GetProperties(header.Adapter, "header.Adapter"));
    }


    /// <summary>
    /// Bypasses CreateObservable, so this call writes no START or FINISH logs and does not store
    /// the header. It waits for the first core result and discards it. FirstAsync throws
    /// InvalidOperationException if the sequence completes without a value.
    /// </summary>
    public async Task SovdVehicleUpdateSetTime(IHeader header)
    {
        ArgumentNullException.ThrowIfNull(header);

        ElvaRo.Core.ValueObjects.AdapterAggregate.IAdapter coreAdapter = mapperService.Map<ElvaRo.Core.ValueObjects.AdapterAggregate.IAdapter>(header.Adapter);
        if (!productConnectionServiceCache.TryGetValue(coreAdapter, out IProductConnectionService? productConnectionService))
        {
            throw new NotConnectedException(coreAdapter);
        }

        _ = await productConnectionService.SovdSetTime(new SovdSetTimeCommand())
            .FirstAsync();
    }

    /// <summary>
    /// Validates the URL before the connection lookup, then waits for the first core result and
    /// discards it, the same way as the set-time call.
    /// </summary>
    public async Task SovdVehicleUpdateSetWellKnownFactory(IHeader header, string wellKnownConfigUrl)
    {
        ArgumentNullException.ThrowIfNull(header);

        if (string.IsNullOrWhiteSpace(wellKnownConfigUrl))
        {
            throw new InvalidRequestException("'wellKnownConfigUrl' must NOT be null or empty.");
        }

        var coreAdapter = mapperService.Map<IAdapter>(header.Adapter);

        if (!productConnectionServiceCache.TryGetValue(coreAdapter, out IProductConnectionService? productConnectionService))
        {
            throw new NotConnectedException(coreAdapter);
        }

        _ = await productConnectionService.SovdSetWellKnownFactory(new SovdSetWellKnownFactoryCommand(wellKnownConfigUrl))
            .FirstAsync();
    }


    public IObservable<Types.Model.Sovd.VehicleUpdate.IFilePushStatus> SovdVehicleUpdatePushFiles(IHeader header, params Types.Model.Sovd.VehicleUpdate.IFilePushInfo[] files)
    {
        ArgumentNullException.ThrowIfNull(header);

        // Validation runs before the connection lookup, so invalid file lists are rejected even
        // when the adapter is not connected. The start log records the validated list under
        // "validatedFiles".
        var ecuFiles = ValidateSovdVehicleUpdatePushFiles(files);

        var coreAdapter = mapperService.Map<IAdapter>(header.Adapter);

        if (!productConnectionServiceCache.TryGetValue(coreAdapter, out IProductConnectionService? productConnectionService))
        {
            throw new NotConnectedException(coreAdapter);
        }

        return CreateObservable<Types.Model.Sovd.VehicleUpdate.IFilePushStatus, IFilePushResult>(
            serviceObservable: productConnectionService.SovdVehicleUpdatePushFiles(new SovdVehicleUpdatePushFilesCommand(ecuFiles)),
            header: header,
            properties: GetProperties(header.Adapter, "header.Adapter")
                .And(ecuFiles, "validatedFiles"));
    }


    public async Task<Types.Model.Sovd.CertificateHandler.ICertificateStatus> SovdCertificateHandlerGetCertificateStatus(IHeader header)
    {
        ArgumentNullException.ThrowIfNull(header);

        // The request names no adapter: the connected SOVD adapter answers it.
        var coreAdapter = header.Adapter is null ? ConnectedSovdAdapter() : mapperService.Map<IAdapter>(header.Adapter);

        // When no adapter is given and no SOVD adapter is connected, the exception is created with
        // a null adapter.
        if (coreAdapter is null || !productConnectionServiceCache.TryGetValue(coreAdapter, out IProductConnectionService? productConnectionService))
        {
            throw new NotConnectedException(coreAdapter!);
        }

        // Only the first core result is used, and no request logging takes place.
        var result = await productConnectionService.SovdCertificateStatus(new SovdCertificateStatusCommand()).FirstAsync();

        return mapperService.Map<Types.Model.Sovd.CertificateHandler.ICertificateStatus>(result);
    }

    public IObservable<int> SovdCertificateHandlerForceGenerationCsr(IHeader header, IReadOnlyList<string>? ecus = null)
    {
        ArgumentNullException.ThrowIfNull(header);

        // The request names no adapter: the connected SOVD adapter answers it.
        var coreAdapter = header.Adapter is null ? ConnectedSovdAdapter() : mapperService.Map<IAdapter>(header.Adapter);

        // Uses the same adapter fallback as the certificate status request.
        if (coreAdapter is null || !productConnectionServiceCache.TryGetValue(coreAdapter, out IProductConnectionService? productConnectionService))
        {
            throw new NotConnectedException(coreAdapter!);
        }

        // Each response is reduced to its progress as an int, and a null response gives 0. The
        // logging and header handling of CreateObservable still apply.
        return CreateObservable<IResponse, IForceCsrResult>(
            serviceObservable: productConnectionService.SovdForceCsr(new SovdForceCsrCommand(ecus)),
            header: header,
            properties: GetProperties(header.Adapter, "header.Adapter").And(ecus, nameof(ecus)))
            .Select(r => r is not null ? (int)r.Progress : 0);
    }

    /// <summary>
    /// The connected SOVD adapter, for the SOVD requests that carry no header; null when none is connected.
    /// </summary>
    private IAdapter? ConnectedSovdAdapter() =>
        productConnectionServiceCache.Keys.OfType<ElvaRo.Core.ValueObjects.AdapterAggregate.Sovd.ISovdAdapter>().FirstOrDefault();

    /// <summary>
    /// Wraps a core result stream for one operation. Each subscription logs START, a line per
    /// result, and then FINISH or ERROR, all under one new id, and hooks run alongside. Caller-info
    /// parameters record the public method that built the observable, so log lines point there
    /// instead of here. Hook exceptions are swallowed, so a hook can never end the stream.
    /// </summary>
    private IObservable<TResponse> CreateObservable<TResponse, TResult>(
        IObservable<TResult> serviceObservable,
        IHeader header,
        ElvaRo.Facade.Domain.Properties? properties = null,
        Action<TResult, TResponse, Guid>? onNext = null,
        Action<Exception>? onError = null,
        Action? onCompleted = null,
        IReadOnlyList<TResponse>? warningsBeforeExecution = null,
        Func<TResponse, string>? finishLog = null, [CallerFilePath] string filePath = "",
        [CallerMemberName] string memberName = "",
        [CallerLineNumber] int lineNumber = 0)
        where TResponse : IResponse
        where TResult : ElvaRo.Core.Interfaces.Results.IResult
    {
        // Nothing happens until subscription. Each subscriber gets its own id, stopwatch and
        // finished flag, and its own subscription to the core observable.
        return Observable.Create<TResponse>(observer =>
        {
            // Ties together the START, progress, WARN, ERROR and FINISH lines of one subscription.
            Guid id = Guid.NewGuid();
            Stopwatch executionStopwatch = Stopwatch.StartNew();

            // Set by the first error or completion, or by a failed setup. After that, later
            // results and terminations from the core stream are dropped.
            bool isFinished = false;
            try
            {
                // Lets a response that equals the previous one be skipped; how they compare
                // depends on the response type's Equals. At completion, the last response passed
                // on goes to finishLog, or default if none was.
                TResponse? previousResponse = default;
                IDisposable subscription = serviceObservable.Subscribe(result =>
                {
                    if (isFinished)
                    {
                        return;
                    }

                    try
                    {
                        // A mapping failure is caught below and logged as WARN. That result is not
                        // passed on, and the stream keeps running.
                        TResponse response = mapperService.Map<TResponse>(result);
                        if (response != null && response.Equals(previousResponse))
                        {
                            return;
                        }
                        previousResponse = response;
                        Properties responseType = GetProperties(response, nameof(response));
                        string serializedJsonResult = SerializeToJson(responseType);
                        // A result that carries an error is still passed on to the observer; the
                        // error only chooses WARN over DEBUG logging.
                        if (result.Error != null)
                        {
                            logService.Warn($"  WARN: '{id}'{Environment.NewLine}{serializedJsonResult}", filePath, memberName, lineNumber);
                        }
                        else
                        {
                            // Progress is right-aligned in five characters, so 42 is logged as "
                            // 42%".
                            logService.Debug($"{response.Progress,5}%: '{id}'{Environment.NewLine}{serializedJsonResult}", filePath, memberName, lineNumber);
                        }

                        try
                        {
                            // Runs before the observer sees the response, so accumulated state is
                            // updated before any subscriber reacts.
                            onNext?.Invoke(result, response, id);
                        }
                        catch { /* Ignored */ }

                        observer.OnNext(response);
                    }
                    catch (Exception exception)
                    {
                        // Also catches exceptions thrown by the downstream observer's OnNext, so a
                        // failing subscriber does not end the core subscription.
                        logService.Warn($"  WARN: '{id}'{Environment.NewLine}OnNext Exception {exception.CreateReport()}", filePath, memberName, lineNumber);
                    }
                }, error =>
                {
                    // Cannot repeat errors - Ignore
                    if (isFinished)
                    {
                        return;
                    }
                    // Marked finished before logging and hooks run, so a second error or a
                    // completion arriving later is ignored.
                    isFinished = true;
                    executionStopwatch.Stop();
                    logService.Error($" ERROR: '{id}'  '{executionStopwatch.Elapsed}'.{Environment.NewLine}OnError Exception {error.CreateReport()}", filePath, memberName, lineNumber);

                    try
                    {
                        // The operation's cleanup runs before the error reaches the subscriber,
                        // for example removing a failed Connect from the registry.
                        onError?.Invoke(error);
                    }
                    catch { /* Ignored */ }

                    observer.OnError(error);
                }, () =>
                {
                    // Cannot repeat completions - Ignore
                    if (isFinished)
                    {
                        return;
                    }
                    // From here on, any further results, errors or completions from the core
                    // stream are ignored.
                    isFinished = true;

                    string finishCustomLog = string.Empty;
                    try
                    {
                        // A finishLog that throws, such as one formatting an unhandled node type,
                        // leaves the custom part of the FINISH line empty.
                        finishCustomLog = finishLog?.Invoke(previousResponse!) ?? string.Empty;
                    }
                    catch (Exception) { /* Ignored */ }

                    executionStopwatch.Stop();
                    logService.Trace($"FINISH: '{id}'  '{executionStopwatch.Elapsed}'. {finishCustomLog}", filePath, memberName, lineNumber);
                    try
                    {
                        // Cleanup hooks such as the registry removal in Disconnect run before the
                        // subscriber sees completion. A subscriber reacting to completion
                        // therefore already sees the updated registry.
                        onCompleted?.Invoke();
                    }
                    catch { /* Ignored */ }
                    observer.OnCompleted();
                });

                // The header is stored for every subscription, after the core stream has been
                // subscribed.
                Core.ValueObjects.ProdComAggregate.IHeader coreHeader = mapperService.Map<Core.ValueObjects.ProdComAggregate.IHeader>(header);
                headerRepository.AddOrUpdate(coreHeader);

                // Because the core stream is subscribed first, results that it emits synchronously
                // inside Subscribe are logged and passed on before this START line and before any
                // warnings.
                string serializedProperties = SerializeToJson(properties);
                logService.Trace($" START: '{id}'{Environment.NewLine}{serializedProperties}", filePath, memberName, lineNumber);

                // Warnings are logged as WARN and emitted directly. They skip the duplicate check
                // and the onNext hook, so they do not feed the finish counters.
                foreach (var warning in warningsBeforeExecution.ToEmptyIfNull())
                {
                    Properties warningProperties = GetProperties(warning, nameof(warning));
                    string serializedWarningProperties = SerializeToJson(warningProperties);
                    logService.Warn($"  WARN: '{id}'{Environment.NewLine}{serializedWarningProperties}", filePath, memberName, lineNumber);
                    observer.OnNext(warning);
                }

                // Disposing the subscription returned to the caller unsubscribes from the core
                // stream.
                return subscription;
            }
            catch (Exception exception)
            {
                // Setup failures, such as a throwing header mapping, log an ERROR with the elapsed
                // time and pass the exception to the observer.
                isFinished = true;
                executionStopwatch.Stop();
                logService.Error($" ERROR: '{id}'  '{executionStopwatch.Elapsed}'.{Environment.NewLine}Caught Exception {exception.CreateReport()}", filePath, memberName, lineNumber);
                observer.OnError(exception);
            }

            return Disposable.Empty;
        });
    }

    /// <summary>
    /// Splits read inputs into node-less and per-node groups. Example: A(type T, id P1, nodes N1
    /// and N2), B(id P2, node N1) and C(id P3, no nodes) give a node-less group with id P3, a group
    /// for N1 with ids P1 and P2, and a group for N2 with id P1. Null types and ids are kept in the
    /// distinct lists.
    /// </summary>
    private static IReadOnlyList<IReadParameterInputGroup>? GroupReadParameterInputs(IReadOnlyList<IReadParameterInput> readParameterInputs)
    {
        // A null or empty list gives null, not an empty list.
        if (readParameterInputs.IsNullOrEmpty())
        {
            return null;
        }

        // Group Unhandled Concrete Node
        var unhandledConcretNodeIdentifiers = readParameterInputs
            .Where(rpi => !rpi.NodeIdentifiers.IsNullOrEmpty())
            .SelectMany(rpi => rpi.NodeIdentifiers!, (rpi, ni) => new { rpi, ni })
            .Where(d => d.ni != null)
            .Select(d => d.ni!)
            .Distinct()
            .ToList();

        // Inputs whose node list IsNullOrEmpty reports as empty. They all share a single group
        // without a node.
        var nodelessReadParameterInputs = readParameterInputs.Where(rpi => rpi.NodeIdentifiers.IsNullOrEmpty()).ToList();

        // For each distinct node, collects every input whose node list contains it, so an input
        // naming several nodes appears in several groups.
        var grouped = unhandledConcretNodeIdentifiers
            .Select(ni => new { ni, rpis = readParameterInputs.Where(rpi => !rpi.NodeIdentifiers.IsNullOrEmpty() && rpi.NodeIdentifiers!.Contains(ni))!.ToList() })
            .Select(d => new { NodeIdentifier = d.ni, ReadParameterInputs = d.rpis })
            .ToList();

        List<IReadParameterInputGroup> coreGroupedReadParameterInputs = new List<IReadParameterInputGroup>();
        // The node-less group carries only types and identifiers; its GroupIds are not set.
        if (!nodelessReadParameterInputs.IsNullOrEmpty())
        {
            ReadParameterInputGroup group = new ReadParameterInputGroup
            {
                ReadParameterTypes = nodelessReadParameterInputs.Select(x => x.ReadParameterType).Distinct().ToList(),
                ParameterIdentifiers = nodelessReadParameterInputs.Select(x => x.ParameterIdentifier).Distinct().ToList()
            };
            coreGroupedReadParameterInputs.Add(group);
        }
        if (!grouped.IsNullOrEmpty())
        {
            foreach (var item in grouped)
            {
                // The parameter groups of all inputs for this node are merged and deduplicated,
                // and inputs without groups add nothing.
                ReadParameterInputGroup group = new ReadParameterInputGroup
                {
                    NodeIdentifier = item.NodeIdentifier,
                    ReadParameterTypes = item.ReadParameterInputs.Select(x => x.ReadParameterType).Distinct().ToList(),
                    ParameterIdentifiers = item.ReadParameterInputs.Select(x => x.ParameterIdentifier).Distinct().ToList(),
                    GroupIds = item.ReadParameterInputs.Where(x => !x.ParameterGroups.IsNullOrEmpty()).SelectMany(x => x.ParameterGroups!).Distinct().ToList()
                };
                coreGroupedReadParameterInputs.Add(group);
            }
        }

        return coreGroupedReadParameterInputs;
    }

    /// <summary>
    /// Returns the non-null files as core push files, in their original order. An empty or all-null
    /// list, a blank name or SHA-256, or anything other than exactly one vehicle package makes it
    /// throw. For example, a package with two artifacts passes, while two packages give a count of
    /// 2 in the exception.
    /// </summary>
    private static IReadOnlyList<ISovdVehicleUpdatePushFile> ValidateSovdVehicleUpdatePushFiles(Types.Model.Sovd.VehicleUpdate.IFilePushInfo[] files)
    {
        if (files is null || files.Length == 0)
        {
            throw new SovdVehicleUpdatePushFilesEmptyException();
        }

        // Null entries are dropped quietly; the list fails only when nothing is left.
        Types.Model.Sovd.VehicleUpdate.IFilePushInfo[] filtered = files.Where(static @file => @file is not null).ToArray();
        if (filtered.Length == 0)
        {
            throw new SovdVehicleUpdatePushFilesEmptyException();
        }
        if (filtered.Any(static @file => string.IsNullOrWhiteSpace(@file.Name)))
        {
            throw new IncompleteRequestException("Each file must define a non-empty Name.");
        }
        if (filtered.Any(static @file => string.IsNullOrWhiteSpace(@file.Sha256)))
        {
            throw new IncompleteRequestException("Each file must define a non-empty Sha256.");
        }

        // Counts vehicle-package entries. Zero or more than one is rejected, and the exception
        // carries the count.
        int count = filtered.Count(static @file => @file.Type == Types.Model.Sovd.VehicleUpdate.FilePushFileType.VehiclePackage);
        if (count != 1)
        {
            throw new SovdVehicleUpdatePushFilesInvalidVehiclePackageCountException(count);
        }

        // Artifact stays Artifact, and any other file type becomes VehiclePackage.
        return filtered.Select(static @file =>
        {
            return (ISovdVehicleUpdatePushFile)new SovdVehicleUpdatePushFile
            {
                Name = @file.Name!,
                Type = @file.Type == Types.Model.Sovd.VehicleUpdate.FilePushFileType.Artifact
                    ? SovdVehicleUpdatePushFileType.Artifact
                    : SovdVehicleUpdatePushFileType.VehiclePackage,
                Sha256 = @file.Sha256!
            };
        }).ToArray();
    }

    /// <summary>
    /// Splits monitor inputs into those that can run and warning responses for those that cannot.
    /// The warnings hold one readout per parameter identifier of each rejected input, with the
    /// reason mapped to a ProdComError. A null or empty input array throws InvalidRequestException.
    /// </summary>
    private (IReadOnlyList<IParameterResponse> Responses, IMonitorParameterInput[] FilteredInputs) SanitizeMonitorParameterInputs(IMonitorParameterInput[] monitorParameterInputs)
    {
        if (monitorParameterInputs.IsNullOrEmpty())
        {
            throw new InvalidRequestException("MonitorParameterInput MUST contain Parameter Inputs");
        }

        List<IMonitorParameterInput> monitorParameterInputsList = monitorParameterInputs.ToList();
        // An input counts as node-less when it has no node or its node has no identifier.
        List<IMonitorParameterInput> mpisWithoutNode = monitorParameterInputsList
                   .Where(mpi => mpi.Node == null || mpi.Node.NodeIdentifier == null)
                   .ToList();

        // Remove from monitorParameterInputsList
        _ = monitorParameterInputsList.RemoveAll(mpi => mpisWithoutNode.Contains(mpi));

        // A J1587 input is rejected as a whole when any of its identifiers is a PID. For example,
        // an input with one PID and one other identifier yields two unsupported-type warnings.
        List<IMonitorParameterInput> mpisNotSupported = monitorParameterInputsList
                          .Where(mpi => mpi.Node!.CommunicationProtocol == CommunicationProtocol.J1587 && mpi.ParameterIdentifiers.Any(pi => pi.Type == ParameterType.Pid))
                          .ToList();

        // Remove from monitorParameterInputsList
        _ = monitorParameterInputsList.RemoveAll(mpi => mpisNotSupported.Contains(mpi));

        // Reassigns only the local parameter; the caller's array is not changed and gets the
        // filtered array from the returned tuple.
        monitorParameterInputs = monitorParameterInputsList.ToArray();

        List<IParameterResponse> mpisNotSupportedResponses = new List<IParameterResponse>();

        // Node-less inputs become InvalidRequestException readouts, one per requested parameter
        // identifier.
        mpisNotSupportedResponses.AddRange(mpisWithoutNode.SelectMany(mpi => mpi.ParameterIdentifiers, (mpi, pi) => new { mpi, pi })
                   .Select(d => new { d.mpi, d.pi, error = new InvalidRequestException("MonitorParameterInput MUST contain Node.NodeIdentifier") })
                   .Select(d => new ParameterResponse()
                   {
                       ParameterReadout = new Types.Model.Parameter.ParameterReadout()
                       {
                           ParameterIdentifier = d.pi,
                           ReadoutError = mapperService.Map<Types.Model.Error.ProdComError>(d.error)
                       }
                   })
                   .ToList()
                   );

        // Each unsupported identifier is mapped to a core parameter id so that the exception can
        // name it.
        mpisNotSupportedResponses.AddRange(mpisNotSupported.SelectMany(mpi => mpi.ParameterIdentifiers, (mpi, pi) => new { mpi, pi })
                   .Select(d => new { d, error = new ParameterTypeNotSupportedException(mapperService.Map<Core.ValueObjects.ParameterAggregate.IParameterId>(d.pi)) })
                   .Select(d => new ParameterResponse()
                   {
                       ParameterReadout = new Types.Model.Parameter.ParameterReadout()
                       {
                           ParameterIdentifier = d.d.pi,
                           ReadoutError = mapperService.Map<Types.Model.Error.ProdComError>(d.error)
                       }
                   })
                   .ToList()
                   );

        // Warnings come first for node-less inputs, then for unsupported J1587 inputs.
        return (mpisNotSupportedResponses, monitorParameterInputs);
    }

    /// <summary>
    /// Merges inputs for the same node identifier into one input with the union of their parameter
    /// identifiers. For example, N1 {a, b}, N2 {c} and N1 {b, d} become N1 {a, b, d} and N2 {c}.
    /// Inputs without a node identifier are skipped.
    /// </summary>
    private static IReadOnlyList<IMonitorParameterInput> GroupMonitorParameterInputs(IReadOnlyList<IMonitorParameterInput> monitorParameterInputs) =>
        monitorParameterInputs
                .Where(mpi => mpi.Node?.NodeIdentifier != null)
                .Select(mpi => mpi.Node?.NodeIdentifier)
                .Distinct()
                .ToList()
                .Select(ni => new { ni, mpis = monitorParameterInputs.Where(mpi => mpi.Node!.NodeIdentifier!.Equals(ni)).ToList() })
                .Select(d => (MonitorParameterInput)new()
                {
                    // When inputs share an identifier but differ in other node fields, the first
                    // input's node is used.
                    Node = d.mpis[0].Node,
                    ParameterIdentifiers = d.mpis.SelectMany(mpi => mpi.ParameterIdentifiers!).Distinct().ToList()
                })
                .ToList();

    /// <summary>
    /// Formats an identifier for the summary logs. For ISO 14229 it gives the source address as two
    /// lowercase hex digits plus the node name, so source address 26 gives "[0x1a:" followed by
    /// family, type and position. J1587 gives "MID:[n]" and J1939 gives "SA:[n]". Any other type
    /// throws ArgumentOutOfRangeException.
    /// </summary>
    private static string StringfyNodeIdentifier(INodeIdentifier nodeIdentifier)
    {
        return nodeIdentifier switch
        {
            IIso14229NodeIdentifier o => $"[0x{o.SourceAddress:x2}:{o.NodeName.Family}.{o.NodeName.Type}.{o.NodeName.Position}]",
            IJ1587NodeIdentifier o => $"MID:[{o.Mid}]",
            IJ1939NodeIdentifier o => $"SA:[{o.SourceAddress}]",
            _ => throw new ArgumentOutOfRangeException(nameof(nodeIdentifier)),
        };
    }
}
