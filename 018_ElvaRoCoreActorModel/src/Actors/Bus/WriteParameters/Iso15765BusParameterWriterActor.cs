/*
 * Turns a bus write message into one stream of parameter-update responses for the ISO 15765 CAN
 * nodes it holds. Inputs with no node id become whole-vehicle update requests, one per input.
 * Inputs aimed at one of those nodes are grouped into one request per node. The bus-wide streams
 * are concatenated, so each is subscribed only after the previous one completes. The per-node
 * streams are merged, so their responses interleave. The combined bus-wide part always comes
 * before the per-node part. Every request gets the same cancellation token, a new data source from
 * the factory, and the access type mapped from the internal options.
 */
using System.Reactive.Linq;
using Akka.Actor;
using Microsoft.Extensions.DependencyInjection;
using ElvaRo.ApciPlusWrapper.Commands;
using ElvaRo.ApciPlusWrapper.Commands.ParameterUpdate.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.VehicleParameterUpdate.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Domain.ValueRecord;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages.Bus.WriteParameters;
using ElvaRo.Core.Domain;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;
using INodeId = ElvaRo.Core.ValueObjects.NodeAggregate.INodeId;
using IParameterId = ElvaRo.Core.ValueObjects.ParameterAggregate.IParameterId;
using ParameterAccessType = ElvaRo.ApciPlusWrapper.Domain.ParameterAccessType;

namespace ElvaRo.Core.ActorModel.Actors.Bus.WriteParameters
{
    /// <summary>
    /// Bus parameter writer specialised for ISO 15765 node ids and Tea2Plus update responses;
    /// builds requests through the base class's mapper and APCI services.
    /// </summary>
    internal class Iso15765BusParameterWriterActor : BusCanParameterWriterActorBase<IIso15765NodeId, ITea2PlusParameterUpdateResponse>
    {
        private readonly IDataSourceFactory _dataSourceFactory;
        /// <summary>
        /// Read only for PreferredAccessType, which is mapped into every request this class builds.
        /// </summary>
        private readonly InternalOptions internalOptions;

        public Iso15765BusParameterWriterActor(
            IApciPlusService apciPlusService,
            IDataSourceFactory dataSourceFactory,
            IMapperService mapperService,
            ILogService logService,
            ISerializer serializer,
            InternalOptions internalOptions
            )
                : base(apciPlusService, mapperService, logService, serializer)
        {
            // Fails at construction, so a missing factory is not discovered later when the first
            // request is built.
            ArgumentNullException.ThrowIfNull(dataSourceFactory, nameof(dataSourceFactory));

            _dataSourceFactory = dataSourceFactory;
            this.internalOptions = internalOptions;
        }

        /// <summary>
        /// Takes the nodes from the keys of NodeActors and keeps only ISO 15765 CAN nodes. Splits
        /// the inputs into bus-wide and per-node sets, then builds both groups of streams. Returns
        /// null when neither set has any inputs.
        /// </summary>
        protected override async Task<IObservable<ITea2PlusParameterUpdateResponse>?> CreateParameterUpdateRequestObservable(BusWriteParametersMessage message, CancellationTokenSource cancellationTokenSource)
        {
            var iso15765Nodes = message.NodeActors
                    .Select(na => na.Key)
                    .OfType<IIso15765CanNode>()
                    .ToList();

            // The ids are typed as INodeId so they can be compared with input NodeIds. An input
            // addressed to a node of another type matches neither filter below, so it is dropped
            // from both sets.
            var nodeIds = iso15765Nodes.Select(n => n.Id).Cast<INodeId>().ToList();

            // A null NodeId marks an input that applies to the whole bus rather than one node.
            var busInputs = message.WriteParameterInputs
                    .Where(lpi => lpi.NodeId == null)
                    .ToList();

            var nodeIdInputs = message.WriteParameterInputs
                   .Where(lpi => lpi.NodeId is not null && nodeIds.Contains(lpi.NodeId))
                   .ToList();

            IReadOnlyList<IObservable<ITea2PlusParameterUpdateResponse>>? broadcastObservables = await CreateBroadcastObservables(
                busInputs,
                message.Connection,
                message.ConnectionInformation,
                message.ProductInformation,
                message.PartnerId,
                iso15765Nodes,
                cancellationTokenSource);

            IReadOnlyList<IObservable<ITea2PlusParameterUpdateResponse>>? nodeObservables = await CreateNodeObservables(
                nodeIdInputs,
                message.Connection,
                message.ConnectionInformation,
                message.ProductInformation,
                message.PartnerId,
                iso15765Nodes,
                cancellationTokenSource);

            // Concat keeps the bus-wide requests strictly ordered: the second input's responses
            // start only after the first stream completes.
            IObservable<ITea2PlusParameterUpdateResponse>? sequentialObservable = broadcastObservables is null
                    ? null
                    : Observable.Concat(broadcastObservables);

            IObservable<ITea2PlusParameterUpdateResponse>? parallelObservable = nodeObservables is null
                    ? null
                    : Observable.Merge(nodeObservables);

            // For example, if only node inputs exist, the merged per-node stream is returned
            // alone. If there are no inputs at all, the result is null and no stream is produced.
            return (sequentialObservable, parallelObservable) switch
            {
                ({ } s, { } p) => Observable.Concat(s, p),
                ({ } s, null) => s,
                (null, { } p) => p,
                (null, null) => null,
            };
        }

        /// <summary>
        /// Builds one vehicle-level update request per bus-wide input, all against the same
        /// vehicle. Returns null for null or empty input, which the caller reads as having no
        /// bus-wide part.
        /// </summary>
        private async Task<IReadOnlyList<IObservable<ITea2PlusParameterUpdateResponse>>?> CreateBroadcastObservables(
            IReadOnlyList<IWriteParameterInput>? inputs,
            IConnection connection,
            IConnectionInformation connectionInformation,
            IProductInformation productInformation,
            string? partnerId,
            IReadOnlyList<IIso15765CanNode> nodes,
            CancellationTokenSource cancellationTokenSource)
        {
            if (inputs.IsNullOrEmpty())            
                return null;            

            var observables = new List<IObservable<ITea2PlusParameterUpdateResponse>>(inputs.Count);

            // The vehicle is built only from nodes whose main software has a part number, in the
            // order given by OrderByLeafFirst. Nodes without one are left out of the vehicle and
            // only reported in a warning.
            List<IIso15765CanNode> nodesWithMainSoftware = nodes
                .Where(n => n.MainSoftware?.PartNumber is not null)
                .OrderByLeafFirst()
                .ToList();

            var nodesWithoutMainSoftware = nodes
                .Where(n => n.MainSoftware?.PartNumber is null);
            if (!nodesWithoutMainSoftware.IsNullOrEmpty())
            {
                LogService.Warn($"Nodes without MainSoftware {string.Join(", ", nodesWithoutMainSoftware.Select(x => x.Id.ToString()))}");
            }

            foreach (var input in inputs)
            {
                // Each parameter filter's key and value are mapped into a Tea2Plus parameter id
                // and value record.
                var parameters = input.ParameterFilters.Select(parameterFilter => new Tea2PlusParameter
                {
                    Id = MapperService.Map<ITea2PlusParameterId>(parameterFilter.Key),
                    Value = MapperService.Map<IValueRecord>(parameterFilter.Value)
                }).ToList();

                // Results are requested per parameter, and both abort flags are off, so a failing
                // parameter or node does not stop the rest of the update.
                Tea2PlusVehicleParameterUpdateRequest request = new()
                {
                    Connection = connection,
                    Vehicle = MapperService.Map<IVehicle>(nodesWithMainSoftware),
                    Parameters = parameters,
                    Fingerprint = MapperService.Map<ITea2PlusFingerprint>(partnerId),
                    Properties = new ParameterUpdateProperties
                    {
                        ResultLevel = ParameterUpdateResultLevel.ParameterResultLevel,
                        AbortNodeOnFirstFailure = false,
                        AbortOnNodeError = false,
                    },
                    DataSource = _dataSourceFactory.CreateDataSource(connectionInformation, productInformation),
                    UseEcuKeyOffOnReset = true,
                    PreferredAccessType = MapperService.Map<ParameterAccessType>(internalOptions.PreferredAccessType)
                };

                // Awaiting inside the loop creates the requests one at a time, in input order, so
                // the observables list keeps that order for Concat.
                IObservable<ITea2PlusParameterUpdateResponse> responseObservable = await ApciPlusService.HandleAsync(request, cancellationTokenSource.Token);
                observables.Add(responseObservable);

            }

            return observables;
        }

        /// <summary>
        /// Builds one update request per addressed node, after folding together all inputs that
        /// share a node id. Returns null for null or empty input.
        /// </summary>
        private async Task<IReadOnlyList<IObservable<ITea2PlusParameterUpdateResponse>>?> CreateNodeObservables(
            IReadOnlyList<IWriteParameterInput>? inputs,
            IConnection connection,
            IConnectionInformation connectionInformation,
            IProductInformation productInformation,
            string? partnerId,
            IReadOnlyList<IIso15765CanNode> nodes,
            CancellationTokenSource cancellationTokenSource)
        {
            if (inputs.IsNullOrEmpty())            
                return null;            

            List<IObservable<ITea2PlusParameterUpdateResponse>> observables = new List<IObservable<ITea2PlusParameterUpdateResponse>>(inputs.Count);

            // Lets each node id be resolved to its node object; ToDictionary throws if two nodes
            // share an id.
            Dictionary<IIso15765NodeId, IIso15765CanNode> nodeCache = nodes.ToDictionary(x => x.Id, x => x);

            // The result maps each unit Id to its parameter values. Inputs for the same unit Id
            // are merged into one set of values, the later input winning for a repeated parameter.
            Dictionary<INodeId, IReadOnlyDictionary<IParameterId, IValue>> inputsByNodeId = inputs
            .GroupBy(input => input.NodeId!)
            .ToDictionary(
                groupedInputs => groupedInputs.Key,
                groupedInputs => (IReadOnlyDictionary<IParameterId, IValue>)groupedInputs
                    .SelectMany(groupedInput => groupedInput.ParameterFilters)
                    .GroupBy(parameterFilter => parameterFilter.Key)
                    .ToDictionary(g => g.Key, g => g.Last().Value));

            // For example, two inputs for unit A carrying P1=1, P2=2 and P2=5 yield a single
            // request with P1=1 and P2=5.
            foreach (var inputByNodeId in inputsByNodeId)
            {
                // Every input reaching here matched one of the nodes' ids in the caller. The key
                // is cast back to the ISO 15765 id type and looked up in the cache built from
                // those same nodes.
                IIso15765CanNode node = nodeCache[(IIso15765NodeId)inputByNodeId.Key];

                var parameterFilters = inputByNodeId.Value;

                // Each parameter is paired with the mapped node it targets, because this request
                // type carries node–parameter pairs instead of a vehicle.
                var parameters = (from parameterFilter in parameterFilters
                                  let parameter = new Tea2PlusParameter
                                  {
                                      Id = MapperService.Map<ITea2PlusParameterId>(parameterFilter.Key),
                                      Value = MapperService.Map<IValueRecord>(parameterFilter.Value)
                                  }
                                  select new KeyValuePair<ITea2PlusNode, ITea2PlusParameter>(MapperService.Map<ITea2PlusNode>(node), parameter))
                    .ToList();

                // Uses the same result level, abort flags, key-off reset and access type as the
                // bus-wide request, but it is addressed per node and has no Vehicle.
                Tea2PlusParameterUpdateRequest request = new()
                {
                    Connection = connection,
                    Fingerprint = MapperService.Map<ITea2PlusFingerprint>(partnerId),
                    Parameters = parameters,
                    Properties = new ParameterUpdateProperties
                    {
                        ResultLevel = ParameterUpdateResultLevel.ParameterResultLevel,
                        AbortOnNodeError = false,
                        AbortNodeOnFirstFailure = false
                    },
                    DataSource = _dataSourceFactory.CreateDataSource(connectionInformation, productInformation),
                    UseEcuKeyOffOnReset = true,
                    PreferredAccessType = MapperService.Map<ParameterAccessType>(internalOptions.PreferredAccessType)
                };

                // One stream per node; the caller merges these, so their order in the list does
                // not fix the order of responses.
                IObservable<ITea2PlusParameterUpdateResponse> responseObservable = await ApciPlusService.HandleAsync(request, cancellationTokenSource.Token);
                observables.Add(responseObservable);
            }

            return observables;
        }

        /// <summary>
        /// Child writer actors for this bus are created as Iso15765BusParameterWriterChildActor in
        /// the current actor context.
        /// </summary>
        protected override IActorRef CreateParameterWriterChildActor() =>
            Context.CreateActor<Iso15765BusParameterWriterChildActor>();
    }
}
