/*
 * Writes parameter values to ISO 15765 CAN nodes through the APCI+ service and reports
 * per-parameter results to the parent actor. A write request received while idle builds an
 * extended-session observable and a parameter-update observable, then switches the actor to Busy.
 * The first notification or error from the extended session starts the parameter update. Each
 * update response is mapped to results, filtered against parameters already reported, and sent to
 * the parent as progress messages; completion or error sends a final message and cancels the
 * extended session. Inputs carrying only node IDs become one request per node in leaf-first order,
 * while any input without a node ID turns the whole message into vehicle-wide requests.
 */
using IParameterId = ElvaRo.Core.ValueObjects.ParameterAggregate.IParameterId;
using Akka.Actor;
using Akka.Util.Internal;
using ElvaRo.ApciPlusWrapper.Commands.ExtendedSession.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.ParameterUpdate.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.VehicleParameterUpdate.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Domain.ValueRecord;
using ElvaRo.ApciPlusWrapper.Exceptions;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Bus.WriteParameters.Child;
using ElvaRo.Core.Domain;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;
using ElvaRo.SharedKernel.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using INodeId = ElvaRo.Core.ValueObjects.NodeAggregate.INodeId;
using ParameterAccessType = ElvaRo.ApciPlusWrapper.Domain.ParameterAccessType;

namespace ElvaRo.Core.ActorModel.Actors.Bus.WriteParameters
{
    /// <summary>
    /// Starts in Idle and moves to Busy once both observables for a request have been built.
    /// </summary>
    internal class Iso15765BusParameterWriterChildActor : ProdComActorBase
    {
        private readonly ApciPlusWrapper.Interfaces.IApciPlusService apciPlusService;
        private readonly IMapperService mapperService;
        private readonly ILogService logService;
        private readonly IDataSourceFactory dataSourceFactory;
        private readonly ElvaRo.Core.Domain.InternalOptions internalOptions;
        /// <summary>
        /// Created once per actor and passed into every progress and completion message this actor
        /// sends, so the parent always sees the same instance.
        /// </summary>
        private readonly SingleProgress progress;
        /// <summary>
        /// Refilled from each incoming message's node keys, keeping only ISO 15765 CAN nodes; keys
        /// of other node types are dropped before requests are built.
        /// </summary>
        private readonly List<ElvaRo.Core.ValueObjects.NodeAggregate.IIso15765CanNode> iso15765Nodes = [];

        public Iso15765BusParameterWriterChildActor(ApciPlusWrapper.Interfaces.IApciPlusService apciPlusService, IMapperService mapperService, ILogService logService, IDataSourceFactory dataSourceFactory, ElvaRo.Core.Domain.InternalOptions internalOptions)
        {
            this.apciPlusService = apciPlusService;
            this.mapperService = mapperService;
            this.logService = logService;
            this.dataSourceFactory = dataSourceFactory;
            this.internalOptions = internalOptions;

            this.progress = new SingleProgress();

            Become(Idle);
        }

        private void Idle()
        {
            // ReceiveAsync keeps the mailbox from processing further messages until the returned
            // task finishes, so the awaits in RequestToWriteParameters complete before any other
            // message is handled.
            ReceiveAsync<BusChildWriteParametersMessage>(RequestToWriteParameters);
        }

        /// <summary>
        /// CancelMessage cancels only the token source handed in here, which is the
        /// parameter-update one; the extended session is cancelled separately by the update's
        /// completion or error handlers.
        /// </summary>
        private void Busy(CancellationTokenSource? cancellationTokenSource)
        {
            Receive<CancelMessage>(message =>
            {
                cancellationTokenSource?.Cancel();
            });

            // Any other IMessage, including a second write request, gets an InvalidStateMessage
            // reply to its sender instead of being processed.
            Receive<IMessage>(message =>
            {
                Sender.Tell(new InvalidStateMessage(message, nameof(Busy), "Busy, no other action can be performed now. " + message.GetType().Name));
            });
        }

        private async Task RequestToWriteParameters(BusChildWriteParametersMessage message)
        {
            // Parent and Self are captured here because the Rx callbacks below run outside the
            // actor's message handling, where Context cannot be used.
            IActorRef parent = Context.Parent;
            IActorRef self = Context.Self;
            // Declared outside the try so both catch blocks can dispose whatever subscriptions
            // exist; they stay null if setup fails before subscribing.
            IDisposable parameterRequestDisposable = null;
            IDisposable extendedSessionDisposable = null;

            // Clearing first stops nodes from a previous request leaking into this one.
            this.iso15765Nodes.Clear();
            this.iso15765Nodes.AddRange(message.NodeActors.Select(na => na.Key).OfType<IIso15765CanNode>().ToList());

            try
            {
                // Sends the initial progress to the parent before any request is made to the
                // device.
                parent.Tell(new BusChildWriteParametersProgressMessage(this.progress), self);
                // Cancelled from the update's onError and onCompleted handlers, ending the
                // extended session once writing finishes.
                CancellationTokenSource extendedSessionCts = new();

                IObservable<ITea2PlusExtendedSessionResponse> extendedSessionObservable = await CreateExtendedSessionObservable(message, extendedSessionCts.Token);

                CancellationTokenSource parameterUpdateCts = new CancellationTokenSource();
                // The same token source goes into every update request and into Busy, so a
                // CancelMessage aborts the update requests.
                IObservable<ITea2PlusParameterUpdateResponse> parameterUpdateObservable = await CreateParameterUpdateObservable(message, parameterUpdateCts);

                Become(() => Busy(parameterUpdateCts));

                List<IParameterId> resultParameters = new();

                // Makes sure the parameter update is subscribed at most once, even if the extended
                // session emits several responses or emits and then errors.
                bool hasWriteStarted = false;

                // Start extended session but don't wait for it to be completed.
                extendedSessionDisposable = extendedSessionObservable.Subscribe(onNext =>
                {
                    // Later extended-session responses are ignored once writing has begun.
                    if (hasWriteStarted)
                    {
                        return;
                    }

                    hasWriteStarted = true;
                    parameterRequestDisposable = SubscribeToParameterUpdate(parent, self, extendedSessionCts, message, parameterUpdateObservable, resultParameters);
                },
                onError =>
                {
                    // An extended-session error still starts the write, so a failed session does
                    // not block the parameter update.
                    if (hasWriteStarted)
                    {
                        return;
                    }

                    hasWriteStarted = true;
                    parameterRequestDisposable = SubscribeToParameterUpdate(parent, self, extendedSessionCts, message, parameterUpdateObservable, resultParameters);
                });
            }
            catch (ParameterUpdateMissingParameterMetadataException ex)
            {
                // Missing parameter metadata is reported as a completed write with a warning, not
                // as an error to the parent.
                logService.Warn(ex.Message);
                this.progress.MarkAsCompleted();
                BusChildWriteParametersCompletedMessage completedMessage = new(this.progress);
                parent.Tell(completedMessage, self);
                extendedSessionDisposable?.Dispose();
                parameterRequestDisposable?.Dispose();
            }
            catch (Exception ex)
            {
                // Any other setup failure, such as an exception from a HandleAsync call, goes
                // through HandleError before existing subscriptions are released.
                HandleError(this.progress, ex, this.mapperService, parent, self, parent);
                extendedSessionDisposable?.Dispose();
				parameterRequestDisposable?.Dispose();
			}
        }

        /// <summary>
        /// Reports inputs that name unknown nodes, then subscribes to the update observable and
        /// translates each response into progress messages; returns the subscription so the caller
        /// can dispose it.
        /// </summary>
        private IDisposable SubscribeToParameterUpdate(
            IActorRef parent,
            IActorRef self,
            CancellationTokenSource extendedSessionCts,
            BusChildWriteParametersMessage message,
            IObservable<ITea2PlusParameterUpdateResponse> parameterUpdateObservable,
            List<IParameterId> resultParameters)
        {
            // Built from every node key in the message, not only the ISO 15765 ones.
            List<INodeId> nodeIdsCache = [.. message.NodeActors.Keys.Select(na => na.Id)];

            // Inputs with a null NodeId are vehicle-wide and are skipped here; ToEmptyIfNull
            // covers a null input list. Example: inputs for nodes A and C with known nodes {A, B}
            // leave only C's input.
            foreach (var inputWithNodesNotInCache in (message.WriteParameterInputs?
                    .Where(lpi => lpi.NodeId != null && !nodeIdsCache.Contains(lpi.NodeId))
                    .ToList()).ToEmptyIfNull())
            {
                // Sends one error progress message per parameter filter of the unknown node, keyed
                // by the filter's parameter ID.
                inputWithNodesNotInCache?.ParameterFilters.ForEach(filter =>
                {
                    NodeNotFoundInCacheException nodeException = new(inputWithNodesNotInCache.NodeId);
                    WriteParametersResult result = new()
                    {
                        Progress = this.progress.Value,
                        Error = nodeException,
                        ParameterId = filter.Key
                    };
                    parent.Tell(new BusChildWriteParametersProgressMessage(this.progress, result), self);
                });
            }

            // Declared before assignment so the handlers can dispose it; if the observable
            // finishes during Subscribe, the variable is still null and the null-conditional calls
            // skip the dispose.
            IDisposable parameterRequestDisposable = null;
            // A null observable, which occurs when there are no inputs, is replaced by an empty
            // one that completes at once and sends the completed message.
            parameterRequestDisposable = (parameterUpdateObservable ?? Observable.Empty<ITea2PlusParameterUpdateResponse>()).Subscribe(onNext =>
            {
                try
                {
                    logService.Info($"Progress: {onNext.Progress}");

                    // Updated before mapping so every result built from this response carries the
                    // response's progress value.
                    this.progress.UpdateProgress(onNext.Progress);

                    var results = this.mapperService.Map<IReadOnlyList<IWriteParametersResult>>(onNext);

                    // Get results parameter IDs but only parameter IDs that are not already in the resultParameters list (result from previous ITea2PlusParameterUpdateResponse).
                    List<IParameterId> newParameterIds = results
                        .Where(r => r.ParameterId != null)
                        .Select(r => r.ParameterId)
                        .ToList()
                        .Where(cp => !resultParameters.Contains(cp))
                        .ToList();
                    // resultParameters lives across responses. Example: response one yields P1 and
                    // P2, response two yields P1, P2 and P3; only P3 is reported the second time.
                    resultParameters.AddRange(newParameterIds);

                    // Used only by the else branch, where no new parameter IDs exist; the loop
                    // below replaces it per parameter.
                    ExceptionBase? error = !results.IsNullOrEmpty() ? results[0]?.Error : null;

                    if (newParameterIds.Any())
                    {
                        this.LogResults(results, newParameterIds);

                        // Send results for parameters that were sent with this ITea2PlusParameterUpdateResponse
                        foreach (var newParameterId in newParameterIds)
                        {
                            // Takes the first error reported for this parameter; null means it was
                            // written. Recomputing it each iteration keeps one parameter's error
                            // from carrying over to the next.
                            error = results.FirstOrDefault(result => result.ParameterId != null && result.ParameterId.Equals(newParameterId) && result.Error != null)?.Error;

                            var parameterUpdateResult = new WriteParametersResult()
                            {
                                ParameterId = newParameterId,
                                Progress = this.progress.Value,
                                Error = error
                            };
                            // One progress message per newly reported parameter.
                            parent.Tell(new BusChildWriteParametersProgressMessage(this.progress, parameterUpdateResult), self);
                        }
                    }
                    else
                    {
                        // No parameters result sent, but software part number or other error - inform parent actor.
                        var parameterUpdateResult = new WriteParametersResult()
                        {
                            Progress = this.progress.Value,
                            Error = error
                        };
                        // Sent without a ParameterId, so the parent gets the response-level error,
                        // for example a software part number problem.
                        parent.Tell(new BusChildWriteParametersProgressMessage(this.progress, parameterUpdateResult), self);
                    }
                }
                catch (Exception ex)
                {
                    logService.Error(ex.CreateReport());
                    // The exception is caught inside onNext, so the subscription stays alive and
                    // later responses are still processed.
                    WriteParametersResult error = mapperService.Map<WriteParametersResult>(ex);
                    parent.Tell(new BusChildWriteParametersProgressMessage(this.progress, error), self);
                }
            }, onError =>
            {
                // A stream error reports through HandleError, releases this subscription and
                // cancels the extended session; no completed message follows.
                logService.Info("Errored: " + onError.CreateReport());
                HandleError(this.progress, onError, this.mapperService, parent, self, parent);
                parameterRequestDisposable?.Dispose();
                extendedSessionCts?.Cancel();
            },
            () =>
            {
                logService.Info("Completed.");
                // Normal completion marks progress complete before the completed message is sent,
                // then ends the extended session.
                this.progress.MarkAsCompleted();
                BusChildWriteParametersCompletedMessage completedMessage = new(this.progress);
                parent.Tell(completedMessage, self);
                parameterRequestDisposable?.Dispose();
                extendedSessionCts?.Cancel();
            });
            return parameterRequestDisposable;
        }

        /// <summary>
        /// Logs, among results whose parameter is newly reported, which succeeded and which failed;
        /// a parameter appearing in several results is counted once for each.
        /// </summary>
        private void LogResults(IReadOnlyList<IWriteParametersResult> results, List<IParameterId> newParameterIds)
        {
            var updatedParameters = results
                   .Where(result => result.Error == null && newParameterIds.Contains(result.ParameterId))
                   .Select(result => result.ParameterId);
            if (!updatedParameters.IsNullOrEmpty())
            {
                logService.Info($"{(updatedParameters.Count())} parameters successfully written {String.Join(",", updatedParameters.Select(x => x.ToString()))}");
            }

            var notUpdatedParameterIds = results
                .Where(result => result.Error != null && newParameterIds.Contains(result.ParameterId))
                .Select(result => result.ParameterId);
            if (!notUpdatedParameterIds.IsNullOrEmpty())
            {
                logService.Info($"{(notUpdatedParameterIds.Count())} parameters not written {String.Join(",", notUpdatedParameterIds.Select(x => x.ToString()))}");
            }
        }

        private async Task<IObservable<ITea2PlusParameterUpdateResponse>?> CreateParameterUpdateObservable(BusChildWriteParametersMessage message, CancellationTokenSource cancellationTokenSource)
        {

            // A single input without a NodeId sends every input in the message down the
            // vehicle-wide path, including inputs that do name a node.
            if (message.WriteParameterInputs.Any(input => input.NodeId == null))
            {
                return await CreateVehicleParameterUpdateRequestObservable(message, cancellationTokenSource);
            }

            return await CreateParameterUpdateRequestObservable(message, cancellationTokenSource);
        }

        private async Task<IObservable<ITea2PlusParameterUpdateResponse>?> CreateVehicleParameterUpdateRequestObservable(BusChildWriteParametersMessage message, CancellationTokenSource cancellationTokenSource)
        {
            // Concat subscribes to each request's observable only after the previous one
            // completes, so requests run one after another and an error stops the rest.
            return (await CreateBroadcastObservables(message.WriteParameterInputs, message.Connection, message.ConnectionInformation, message.ProductInformation, message.PartnerId, this.iso15765Nodes, cancellationTokenSource))?.Concat();
        }

        private async Task<IObservable<ITea2PlusParameterUpdateResponse>?> CreateParameterUpdateRequestObservable(BusChildWriteParametersMessage message, CancellationTokenSource cancellationTokenSource)
        {
            return (await CreateNodeObservables(message.WriteParameterInputs, message.Connection, message.ConnectionInformation, message.ProductInformation, message.PartnerId, this.iso15765Nodes, cancellationTokenSource))?.Concat();
        }

        private async Task<IReadOnlyList<IObservable<ITea2PlusParameterUpdateResponse>>?> CreateBroadcastObservables(IReadOnlyList<IWriteParameterInput> inputs, IConnection connection, IConnectionInformation connectionInformation, IProductInformation productInformation, string partnerId, IReadOnlyList<IIso15765CanNode> nodes, CancellationTokenSource cancellationTokenSource)
        {
            if (inputs.IsNullOrEmpty())
            {
                // Null here becomes an empty observable in SubscribeToParameterUpdate, which
                // completes immediately.
                return null;
            }

            List<IObservable<ITea2PlusParameterUpdateResponse>> observables = new List<IObservable<ITea2PlusParameterUpdateResponse>>(inputs.Count);

            // Only nodes with a main software part number are included in the vehicle description,
            // ordered leaf first.
            List<IIso15765CanNode> nodesWithMainSoftware = nodes.Where(n => n.MainSoftware?.PartNumber != null)
                .OrderByLeafFirst()
                .ToList();

            // Handle nodes missing software part-nr
            IEnumerable<IIso15765CanNode> nodesMissingMainSoftware = nodes.Where(n => n.MainSoftware?.PartNumber == null);
            if (!nodesMissingMainSoftware.IsNullOrEmpty())
            {
                this.logService.Warn("Nodes without MainSoftware " + String.Join(", ", nodesMissingMainSoftware.Select(x => x.Id.ToString())));
            }

            // One vehicle-wide request per input, each using the same vehicle description; the
            // input's own NodeId is not used here.
            foreach (var input in inputs)
            {
                // Map IParameterId objects to the Vida DLL corresponding object, to be used in the Vida DLL request object
                List<Tea2PlusParameter> tea2PlusParameters = input.ParameterFilters
                                 .Select(parameterFilter => new Tea2PlusParameter
                                 {
                                     Id = this.mapperService.Map<ITea2PlusParameterId>(parameterFilter.Key),
                                     Value = this.mapperService.Map<IValueRecord>(parameterFilter.Value)
                                 })
                                 .ToList();

                var request = new Tea2PlusVehicleParameterUpdateRequest
                {
                    Connection = connection,
                    Vehicle = this.mapperService.Map<IVehicle>(nodesWithMainSoftware),
                    Parameters = tea2PlusParameters,
                    Fingerprint = this.mapperService.Map<ITea2PlusFingerprint>(partnerId),
                    Properties = new ParameterUpdateProperties
                    {
                        ResultLevel = ParameterUpdateResultLevel.ParameterResultLevel,
                        AbortNodeOnFirstFailure = false,
                        AbortOnNodeError = false
                    },
                    DataSource = this.dataSourceFactory.CreateDataSource(connectionInformation, productInformation),
                    UseEcuKeyOffOnReset = true,
                    PreferredAccessType = this.mapperService.Map<ParameterAccessType>(this.internalOptions.PreferredAccessType)
                };

                // Each request is awaited before the next is built, so the returned observables
                // keep input order.
                var observable = await this.apciPlusService.HandleAsync<ITea2PlusParameterUpdateResponse>(request, cancellationTokenSource.Token);

                observables.Add(observable);
            }

            return observables;
        }

        private async Task<IReadOnlyList<IObservable<ITea2PlusParameterUpdateResponse>>?> CreateNodeObservables(IReadOnlyList<IWriteParameterInput> inputs, IConnection connection, IConnectionInformation connectionInformation, IProductInformation productInformation, string partnerId, IReadOnlyList<IIso15765CanNode> nodes, CancellationTokenSource cancellationTokenSource)
        {
            if (inputs.IsNullOrEmpty())
            {
                return null;
            }

            List<IObservable<ITea2PlusParameterUpdateResponse>> observables = new List<IObservable<ITea2PlusParameterUpdateResponse>>(inputs.Count);

            // ToDictionary throws if two nodes share an ID; the leaf-first order is kept in
            // nodeIdsCache and drives the order of the groups below.
            var nodeCache = nodes
                .OrderByLeafFirst()                
                .ToDictionary(x => x.Id, x => x);
            List<INodeId> nodeIdsCache = [.. nodeCache.Keys.Cast<INodeId>()];

            // Group input by NodeId, then create an observable for each input group - this will execute write for each parameter for the node
            // And finally combine all the observables (concat), no new write session will be performed, since the same node is used (just multiple observables waiting to be executed in series)
            var inputsByNodeIdFilteredAndInOrder = inputs
                .Where(input => nodeIdsCache.Contains(input.NodeId))
                .GroupBy(input => input.NodeId)
                .OrderBy(groupedInputs => nodeIdsCache.IndexOf(groupedInputs.Key))
                .Select(groupedInputs => new { NodeId = groupedInputs.Key, ParameterFilters = groupedInputs.SelectMany(groupedInput => groupedInput.ParameterFilters).ToList() })
                .ToDictionary(x => x.NodeId, x => x.ParameterFilters);

            // Handle nodes missing software part-nr
            IEnumerable<INodeId> nodesMissingMainSoftware = nodes.Where(n => n.MainSoftware?.PartNumber == null).Select(n => n.Id);
            // These nodes are only logged; unlike the broadcast path, they still receive requests
            // if inputs target them.
            if (!nodesMissingMainSoftware.IsNullOrEmpty())
            {
                this.logService.Warn("Nodes without MainSoftware " + String.Join(", ", nodesMissingMainSoftware.Select(x => x.ToString())));
            }

            // One request per node, merging the filters of all inputs for that node. Example:
            // inputs B:[p1], A:[p2], B:[p3] with leaf-first order [B, A] give a request for B with
            // p1 and p3, then one for A with p2.
            foreach (var groupedInput in inputsByNodeIdFilteredAndInOrder)
            {
                // Map IParameterId objects to the Vida DLL corresponding object, to be used in the Vida DLL request object
                var tea2PlusParameters = groupedInput.Value
                                 .Select(parameterFilter => new
                                 {
                                     parameter = new ElvaRo.ApciPlusWrapper.Domain.Tea2PlusParameter
                                     {
                                         Id = this.mapperService.Map<ITea2PlusParameterId>(parameterFilter.Key),
                                         Value = this.mapperService.Map<IValueRecord>(parameterFilter.Value)
                                     },
                                     filter = parameterFilter
                                 })
                                 .ToList();

                // The group key came from nodeCache's keys, so the lookup finds the node; the cast
                // matches the dictionary's key type.
                IIso15765CanNode node = nodeCache[(IIso15765NodeId)groupedInput.Key];
                // Every parameter in the request is paired with the same mapped node.
                var nodeParameterFilters = tea2PlusParameters
                    .Select(parameterFilter => new KeyValuePair<ITea2PlusNode, ITea2PlusParameter>(this.mapperService.Map<ITea2PlusNode>(node), parameterFilter.parameter))
                    .ToList();

                var request = new Tea2PlusParameterUpdateRequest
                {
                    Connection = connection,
                    Fingerprint = this.mapperService.Map<ITea2PlusFingerprint>(partnerId),
                    Parameters = nodeParameterFilters,
                    Properties = new ParameterUpdateProperties
                    {
                        ResultLevel = ParameterUpdateResultLevel.ParameterResultLevel,
                        AbortNodeOnFirstFailure = false,
                        AbortOnNodeError = false
                    },
                    DataSource = this.dataSourceFactory.CreateDataSource(connectionInformation, productInformation),
                    UseEcuKeyOffOnReset = true,
                    PreferredAccessType = this.mapperService.Map<ParameterAccessType>(this.internalOptions.PreferredAccessType)
                };

                // Awaited in turn so the observables follow the leaf-first node order when
                // concatenated.
                var observable = await this.apciPlusService.HandleAsync<ITea2PlusParameterUpdateResponse>(request, cancellationTokenSource.Token);

                observables.Add(observable);
            }

            return observables;
        }

        /// <summary>
        /// Receives the extended-session token, which is cancelled when the parameter update
        /// completes or fails.
        /// </summary>
        private async Task<IObservable<ITea2PlusExtendedSessionResponse>> CreateExtendedSessionObservable(BusChildWriteParametersMessage message, CancellationToken cancellationToken)
        {
            Tea2PlusExtendedSessionRequest request = new(message.Connection);
            return await this.apciPlusService.HandleAsync<ITea2PlusExtendedSessionResponse>(request, cancellationToken);
        }
    }
}
