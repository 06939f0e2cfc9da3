/*
 * Writes parameter values to units on a J1587 bus in two phases. When a write message arrives in
 * the idle state, the actor starts a child lister actor to read the definition and binding of each
 * requested parameter. It collects the Tea2 parameters reported in the lister's progress messages
 * and stops the lister once listing completes. If none were found it reports completion at once;
 * otherwise it sends the write message, now carrying the found parameters, to
 * RequestToWriteParameters. The override that builds the update requests turns inputs without a
 * node id into vehicle-level updates that run in sequence, and inputs for known units into
 * per-unit updates that are merged, each value set on a private copy of a found parameter.
 */
using Akka.Actor;
using Akka.DependencyInjection;
using ElvaRo.ApciPlusWrapper.Commands.ParameterUpdate.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.VehicleParameterUpdate.Tea2;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Actors.Bus.ListParameters;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages.Bus.ListParameters;
using ElvaRo.Core.ActorModel.Messages.Bus.WriteParameters;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;
using System.Reactive.Linq;
using INodeId = ElvaRo.Core.ValueObjects.NodeAggregate.INodeId;
using IParameterId = ElvaRo.Core.ValueObjects.ParameterAggregate.IParameterId;
using ParameterProperty = ElvaRo.ApciPlusWrapper.Domain.ParameterProperty;

namespace ElvaRo.Core.ActorModel.Actors.Bus.WriteParameters
{
    internal class J1587BusParameterWriterActor : BusCanParameterWriterActorBase<
        IMid, ITea2ParameterUpdateResponse>
    {
        /// <summary>
        /// Used to create a fresh data source for every update request built below.
        /// </summary>
        private readonly IDataSourceFactory dataSourceFactory;
        /// <summary>
        /// Tea2 parameters gathered from the lister's progress messages; reset on entering
        /// ReadingParameterBindings and later searched by code and kind when building requests.
        /// </summary>
        private List<ITea2Parameter> wrappedParameters;

        public J1587BusParameterWriterActor(IApciPlusService apciPlusService,
            IDataSourceFactory dataSourceFactory,
            IMapperService mapperService,
            ILogService logService,
            ISerializer serializer)
            : base(apciPlusService, mapperService, logService, serializer)
        {
            // Only the data source factory is checked here; the other dependencies go straight to
            // the base constructor.
            ArgumentNullException.ThrowIfNull(dataSourceFactory, nameof(dataSourceFactory));
            this.dataSourceFactory = dataSourceFactory;
        }

        /// <inheritdoc />
        protected override void Idle()
        {
            Receive<BusWriteParametersMessage>(message =>
            {
                // Set the initiator of the call
                ReplyTo = message.ReplyTo;
                // An initial progress message goes to the caller before any listing starts.
                ReplyTo.Tell(new BusWriteParametersProgressMessage(Progress), Context.Self);

                // The lister is asked for both definition and binding, since the found parameters
                // must later be written back with values set on them.
                var productProperty = ValueObjects.ParameterAggregate.ParameterProperty.Definition | ValueObjects.ParameterAggregate.ParameterProperty.Binding;

                var inputs = CreateListParametersInput(message);

                // The lister is a child of this actor and is stopped with a PoisonPill once it
                // reports completion.
                var poller = Context.CreateActor<J1587BusParameterListerActor>();
                var listParameterMessage = new BusListParametersMessage(
                    Context.Self,
                    message.Connection,
                    message.PartnerId,
                    message.ConnectionInformation,
                    message.ProductInformation,
                    inputs,
                    message.NodeActors,
                    productProperty
                );
                poller.Tell(listParameterMessage);

                // From here on, write messages are no longer handled by the idle handler; the
                // actor waits for the lister's results.
                Become(() => ReadingParameterBindings(message));
            });
        }

        private void ReadingParameterBindings(BusWriteParametersMessage writeMsg)
        {
            // Reset so that parameters from an earlier listing are not matched against this write.
            wrappedParameters = [];

            Receive<BusListParametersProgressMessage>(message =>
            {
                // Progress messages can arrive many times; the parameters accumulate across them,
                // and any parameter that is not a Tea2 parameter is ignored.
                if (message?.WrappedValue?.Parameters != null && message.WrappedValue.Parameters.OfType<ITea2Parameter>().Any())
                {
                    var found = message.WrappedValue.Parameters.OfType<ITea2Parameter>();
                    wrappedParameters.AddRange(found);
                }
            });

            ReceiveAsync<BusListParametersCompletedMessage>(async message =>
            {
                // Sender here is the lister that reported completion, so it is stopped whether or
                // not anything was found.
                Sender.Tell(PoisonPill.Instance);

                if (!wrappedParameters.Any())
                {
                    LogService.Info($"No Tea2 parameters found to be updated.");
                    Progress.MarkAsCompleted();
                    BusWriteParametersCompletedMessage finalMessage = new(Progress);
                    ReplyTo.Tell(finalMessage);
                    // The parent also gets the completion message, unless it is the caller and has
                    // already received it.
                    if (!Context.Parent.Equals(ReplyTo))
                    {
                        Context.Parent.Tell(finalMessage);
                    }
                }
                else
                {
                    // The inputs are rebuilt with fresh dictionaries before being resent.
                    // Dictionary.Add throws if the filters of one input repeat a key.
                    var inputs = new List<IWriteParameterInput>();
                    foreach (IWriteParameterInput input in writeMsg.WriteParameterInputs)
                    {
                        var dict = new Dictionary<IParameterId, IValue>();
                        foreach (KeyValuePair<IParameterId, IValue> pf in input.ParameterFilters)
                        {
                            dict.Add(pf.Key, pf.Value);
                        }
                        inputs.Add(new WriteParameterInput
                        {
                            NodeId = input.NodeId,
                            ParameterFilters = dict
                        });
                    }

                    // Same routing data as the original message, but with the rebuilt inputs and
                    // the Tea2 parameters found by the listing.
                    var writeMessage = new BusWriteParametersMessage(
                        writeMsg.ReplyTo,
                        writeMsg.Connection,
                        writeMsg.PartnerId,
                        writeMsg.ConnectionInformation,
                        writeMsg.ProductInformation,
                        inputs,
                        writeMsg.NodeActors,
                        wrappedParameters
                    );

                    await RequestToWriteParameters(writeMessage);
                }
            });

            // Error and cancel handling and the catch-all for unexpected messages are registered
            // in this state too.
            HandleErroredMessage();
            HandleCancelMessage(null);

            HandleInvalidMessage(nameof(ReadingParameterBindings));
        }

        /// <inheritdoc />
        protected override async Task<IObservable<ITea2ParameterUpdateResponse>> CreateParameterUpdateRequestObservable(
            BusWriteParametersMessage message,
            CancellationTokenSource cancellationTokenSource)
        {
            // Collects the distinct MIDs of every unit that any found parameter names as a source
            // node, cast to ushort to compare with the node ids below.
            var identifiedNodes = message.WrappedParameters.OfType<ITea2Parameter>()
                .SelectMany(tea2Parameter => tea2Parameter.SourceNodes.OfType<ITea2NodeId>(), (tea2Parameter, tea2NodeId) => (ushort)tea2NodeId.Mid)
                .Distinct()
                .ToList();

            // Only J1587 nodes among the node actor keys whose id is among those MIDs take part;
            // the same list is used for vehicle and per-unit requests.
            var nodes = message.NodeActors
                .Select(na => na.Key)
                .OfType<IJ1587Node>()
                .Where(n => identifiedNodes.Contains(n.Id.Value))
                .ToList();

            var nodeIds = nodes
                .Select(n => n.Id)
                .Cast<INodeId>()
                .ToList();

            // An input with no node id is a vehicle-level write, not tied to one unit.
            var vehicleInputs = message.WriteParameterInputs
                .Where(input => input.NodeId == null)
                .ToList();

            // Inputs for a unit that is not among the identified nodes are dropped here and get no
            // request.
            var nodeIdInputs = message.WriteParameterInputs
                .Where(input => input.NodeId != null && nodeIds.Contains(input.NodeId))
                .ToList();

            var vehicleParameterUpdateObs = await CreateVehicleParameterUpdateObservables(vehicleInputs, message.Connection, message.ConnectionInformation, message.ProductInformation, message.PartnerId, nodes, cancellationTokenSource);
            var parameterUpdateObs = await CreateParameterUpdateObservables(nodeIdInputs, message.Connection, message.ConnectionInformation, message.ProductInformation, message.PartnerId, nodes, cancellationTokenSource);

            // Vehicle requests are concatenated, so each starts only after the one before it
            // completes; per-unit requests are merged and may run together.
            var vehicleObs = vehicleParameterUpdateObs?.Concat();
            var obs = parameterUpdateObs?.Merge();

            if (vehicleObs != null && obs != null)
            {
                // When both kinds exist, all vehicle updates finish before the per-unit updates
                // start.
                return vehicleObs.Concat(obs);
            }

            // Null when neither kind of input was present.
            return vehicleObs ?? obs;
        }

        private async Task<IReadOnlyList<IObservable<ITea2ParameterUpdateResponse>>> CreateVehicleParameterUpdateObservables(
            IReadOnlyList<IWriteParameterInput> inputs,
            IConnection connection,
            ElvaRo.Core.ValueObjects.ArchitectureAggregate.IConnectionInformation connectionInformation,
            ElvaRo.Core.ValueObjects.ProductAggregate.IProductInformation productInformation,
            string partnerId,
            IReadOnlyList<IJ1587Node> nodes,
            CancellationTokenSource cancellationTokenSource)
        {
            // Returns null, not an empty list, so the caller can tell that there were no vehicle
            // inputs.
            if (inputs.IsNullOrEmpty())
            {
                return null;
            }

            var observables = new List<IObservable<ITea2ParameterUpdateResponse>>(inputs.Count);

            // Only nodes with a main software part number are mapped into the vehicle sent with
            // the request; the others are only logged.
            var nodesWithMainSoftware = nodes
                .Where(n => n.MainSoftware?.PartNumber != null)
                .ToList();

            var nodesWithoutMainSoftware = nodes.Where(n => n.MainSoftware?.PartNumber == null);

            if (!nodesWithoutMainSoftware.IsNullOrEmpty())
            {
                LogService.Warn($"Nodes without MainSoftware {string.Join(",", nodesWithoutMainSoftware.Select(x => $"{x.Id}"))}");
            }

            // Each vehicle input becomes its own request and its own observable, in input order.
            foreach (var input in inputs)
            {
                var dwParameters = new List<ITea2Parameter>();
                foreach (var parameterFilter in input.ParameterFilters)
                {
                    // A filter is matched to a found parameter by normalized code and by kind
                    // (PPID, PID or address); Find takes the first match, and filters with no
                    // match are left out of the request without notice.
                    var tea2Parameter = MapperService.Map<ITea2Parameter>(parameterFilter);
                    var normalizedCode = NormalizeParameterCode(tea2Parameter.Id.Code);
                    var found = wrappedParameters.Find(x =>
                        NormalizeParameterCode(x.Id.Code) == normalizedCode &&
                        IsSameTea2ParameterType(x, tea2Parameter));
                    if (found != null)
                    {
                        // Each request gets its own copy of the found parameter, so an input that
                        // matches the same parameter later does not change this request's value.
                        found = CopyForRequest(found);
                        found.SetValue(tea2Parameter.Value);
                        dwParameters.Add(found);
                    }
                }

                // The parameter context is set to null. Errors on one node neither abort the
                // update nor stop that node after its first failure, and results are reported per
                // parameter.
                var request = new Tea2VehicleParameterUpdateRequest()
                {
                    Connection = connection,
                    Vehicle = MapperService.Map<IVehicle>(nodesWithMainSoftware),
                    Fingerprint = MapperService.Map<ITea2Fingerprint>(partnerId),
                    ParameterContext = null!,
                    Parameters = dwParameters,
                    Properties = new ParameterUpdateProperties
                    {
                        ResultLevel = ParameterUpdateResultLevel.ParameterResultLevel,
                        AbortOnNodeError = false,
                        AbortNodeOnFirstFailure = false
                    },
                    DataSource = dataSourceFactory.CreateDataSource(connectionInformation, productInformation)
                };

                // Awaiting only obtains the response stream; the requests are run through the
                // observables the caller combines.
                var handle = await ApciPlusService.HandleAsync(request, cancellationTokenSource.Token);

                observables.Add(handle);
            }

            return observables;
        }

        private async Task<IReadOnlyList<IObservable<ITea2ParameterUpdateResponse>>> CreateParameterUpdateObservables(
            IReadOnlyList<IWriteParameterInput> inputs,
            IConnection connection,
            ElvaRo.Core.ValueObjects.ArchitectureAggregate.IConnectionInformation connectionInformation,
            ElvaRo.Core.ValueObjects.ProductAggregate.IProductInformation productInformation,
            string partnerId,
            IReadOnlyList<IJ1587Node> nodes,
            CancellationTokenSource cancellationTokenSource)
        {
            // Returns null for no inputs, like the vehicle variant.
            if (inputs.IsNullOrEmpty())
            {
                return null;
            }

            var observables = new List<IObservable<ITea2ParameterUpdateResponse>>(inputs.Count);

            // Node lookup by id; ToDictionary throws if two nodes share an id.
            var nodeCache = nodes.ToDictionary(x => x.Id, x => x);

            // Inputs are grouped per unit and their filters merged, so two inputs for the same
            // unit become one entry; a repeated parameter id keeps its last value.
            Dictionary<INodeId, IReadOnlyDictionary<IParameterId, IValue>> nodeParameters = inputs
                .GroupBy(input => input.NodeId)
                .ToDictionary(groupedInputs => groupedInputs.Key, groupedInputs =>
                    (IReadOnlyDictionary<IParameterId, IValue>)groupedInputs
                        .SelectMany(groupedInput => groupedInput.ParameterFilters)
                        .GroupBy(pf => pf.Key)
                        .ToDictionary(pf => pf.Key, pf => pf.Last().Value));

            // One request is built per unit, not per input.
            foreach (var nodeParameter in nodeParameters)
            {
                var tea2Parameters = new List<KeyValuePair<ITea2Node, ITea2Parameter>>();

                // Every key here passed the earlier filter against the identified node ids, so the
                // lookup targets a node in the cache; the key is cast to IMid to index it.
                var matchedNode = nodeCache[(IMid)nodeParameter.Key];
                var tea2Node = MapperService.Map<ITea2Node>(matchedNode);

                foreach (var parameterFilter in nodeParameter.Value)
                {
                    var tea2Parameter = MapperService.Map<ITea2Parameter>(parameterFilter);
                    var normalizedCode = NormalizeParameterCode(tea2Parameter.Id.Code);
                    var found = wrappedParameters.Find(x =>
                        NormalizeParameterCode(x.Id.Code) == normalizedCode &&
                        IsSameTea2ParameterType(x, tea2Parameter));
                    if (found != null)
                    {
                        found = CopyForRequest(found);
                        found.SetValue(tea2Parameter.Value);
                        // Each parameter is paired with the Tea2 form of its unit, so the request
                        // knows where to write it.
                        tea2Parameters.Add(new KeyValuePair<ITea2Node, ITea2Parameter>(tea2Node, found));
                    }
                }

                // Unlike the vehicle request, this one carries no vehicle description and no
                // parameter context.
                var request = new Tea2ParameterUpdateRequest()
                {
                    Connection = connection,
                    Fingerprint = MapperService.Map<ITea2Fingerprint>(partnerId),
                    Parameters = tea2Parameters,
                    Properties = new ParameterUpdateProperties
                    {
                        ResultLevel = ParameterUpdateResultLevel.ParameterResultLevel,
                        AbortOnNodeError = false,
                        AbortNodeOnFirstFailure = false
                    },
                    DataSource = dataSourceFactory.CreateDataSource(connectionInformation, productInformation)
                };

                var handle = await ApciPlusService.HandleAsync(request, cancellationTokenSource.Token);

                observables.Add(handle);
            }

            return observables;
        }

        /// <summary>
        /// Creates a list of ListParameterInput requests based on the message provided
        /// </summary>
        private static IReadOnlyList<IListParameterInput> CreateListParametersInput(BusWriteParametersMessage message)
        {
            // Each write input becomes one list input for the same node, asking only for the ids
            // of its parameters, not their values.
            var inputs = new List<IListParameterInput>();
            foreach (var input in message.WriteParameterInputs)
            {
                var parameterFilters = new List<ParameterIdFilter>();
                var listInput = new ListParameterInput()
                {
                    ParameterFilters = new List<ParameterIdFilter>(),
                    NodeId = input.NodeId
                };
                parameterFilters.AddRange(input.ParameterFilters.Select(p => new ParameterIdFilter { ParameterId = p.Key }));
                listInput.ParameterFilters = parameterFilters;
                inputs.Add(listInput);
            }

            return inputs;
        }

        /// <summary>
        /// Strips a leading "PPID " or "PID " in any casing so codes from the input and from the
        /// listing compare equal, e.g. "PPID 12" gives "12" and "pid 7" gives "7"; null gives an
        /// empty string and any other code is returned unchanged.
        /// </summary>
        private static string NormalizeParameterCode(string code)
        {
            if (code == null)
            {
                return string.Empty;
            }

            if (code.StartsWith("PPID ", StringComparison.OrdinalIgnoreCase))
            {
                return code[5..];
            }

            if (code.StartsWith("PID ", StringComparison.OrdinalIgnoreCase))
            {
                return code[4..];
            }

            return code;
        }

        /// <summary>
        /// A found parameter for one request, with its own copy of the parameter that it wraps. A
        /// request sets its value into the wrapped parameter when it is made but writes it only when
        /// it runs, so requests that shared one wrapped parameter would all write the value set last.
        /// A request reads the parameter's id, value and wrapped parameter; a parameter without a
        /// wrapped one shares none and is used as it is.
        /// </summary>
        private static ITea2Parameter CopyForRequest(ITea2Parameter parameter) => parameter switch
        {
            PidParameter { Wrapped: not null } pid => new PidParameter { Id = pid.Id, Wrapped = new(pid.Wrapped) },
            PpidParameter { Wrapped: not null } ppid => new PpidParameter { Id = ppid.Id, Wrapped = new(ppid.Wrapped) },
            AddressParameter { Wrapped: not null } address => new AddressParameter { Id = address.Id, Wrapped = new(address.Wrapped) },
            _ => parameter,
        };

        /// <summary>
        /// Both parameters must be PPID, both PID or both address parameters; a code match across
        /// kinds does not count.
        /// </summary>
        private static bool IsSameTea2ParameterType(ITea2Parameter a, ITea2Parameter b)
        {
            return (a is IPpidParameter && b is IPpidParameter)
                || (a is IPidParameter && b is IPidParameter)
                || (a is IAddressParameter && b is IAddressParameter);
        }

        /// <inheritdoc />
        protected override IActorRef CreateParameterWriterChildActor()
        {
            // This actor builds its update requests itself and has no per-write child actor;
            // calling this method always throws.
            throw new NotSupportedException();
        }
    }
}
