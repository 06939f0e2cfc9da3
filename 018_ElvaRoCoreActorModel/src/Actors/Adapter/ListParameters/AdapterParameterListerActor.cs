/*
 * Answers a list-parameters request by splitting its inputs per bus protocol, sending one request
 * to each matching bus actor and merging their replies into a single composition progress for the
 * requester. StartBusActors handles the first request in Idle: it groups the inputs, picks the bus
 * actors that can serve a group, routes all J1939 buses through one child aggregator, then
 * switches to Busy. In Busy, each reply updates compositionProgress for its Sender, and a
 * progress, completed or errored message is sent on to the requester. Final completed and errored
 * messages also go to the parent unless the parent is the requester.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.ListParameters;
using ElvaRo.Core.ActorModel.Messages.Bus;
using ElvaRo.Core.ActorModel.Messages.Bus.ListParameters;
using ElvaRo.Core.ActorModel.Actors.Bus.ListParameters;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;

namespace ElvaRo.Core.ActorModel.Actors.Adapter.ListParameters
{
    internal class AdapterParameterListerActor : ProdComActorBase
    {
        #region Constructors

        public AdapterParameterListerActor()
        {
            // Starts in Idle, so only AdapterListParametersMessage is handled until a request
            // arrives.
            Become(Idle);
        }

        #endregion Constructors

        #region Idle

        private void Idle()
        {
            Receive<AdapterListParametersMessage>(StartBusActors);
        }

        #endregion Idle

        #region Busy

        /// <summary>
        /// Created in StartBusActors with one slot per request target, and updated in Busy for each
        /// reply's Sender.
        /// </summary>
        private CompositionProgress compositionProgress;

        /// <summary>
        /// replyTo is captured by the Become closure, so every reply for this request goes to the
        /// original requester.
        /// </summary>
        private void Busy(IActorRef replyTo)
        {
            Receive<ErroredMessage>(m =>
            {
                // Marks the sender as errored; whether the whole request failed then depends on
                // how CompositionProgress combines this with the other targets.
                compositionProgress.UpdateProgress(Sender, ErroredProgress.Instance);

                if (compositionProgress.Status == ProgressStatus.Errored)
                {
                    var erroredMessage = new ErroredMessage(m.Exception, compositionProgress);

                    replyTo.Tell(erroredMessage);
                    // Skips the parent when it is the requester, so it does not get the same
                    // message twice.
                    if (!Context.Parent.Equals(replyTo))
                    {
                        Context.Parent.Tell(erroredMessage);
                    }
                }
                else if (compositionProgress.Status.IsFinished())
                {
                    SendCompletedMessage(replyTo);
                }
                else
                {
                    // Other targets are still running, so the error is passed on as an
                    // intermediate progress with its exception.
                    replyTo.Tell(new AdapterListParametersProgressMessage(compositionProgress, m.Exception));
                }
            });

            Receive<BusListParametersProgressMessage>(m =>
            {
                compositionProgress.UpdateProgress(Sender, m.Progress);

                if (m.Error is not null)
                {
                    replyTo.Tell(new AdapterListParametersProgressMessage(compositionProgress, m.Error));
                }
                else
                {
                    // When Error is null, the message is taken to carry a Value, hence the
                    // null-forgiving operator.
                    replyTo.Tell(new AdapterListParametersProgressMessage(compositionProgress, m.Value!));
                }
            });

            Receive<BusListParametersCompletedMessage>(m =>
            {
                compositionProgress.UpdateProgress(Sender, m.Progress);

                // A single bus completion finishes the request only once every target in
                // compositionProgress has finished; before that only progress is reported.
                if (compositionProgress.Status.IsFinished())
                {
                    SendCompletedMessage(replyTo);
                }
                else
                {
                    replyTo.Tell(new AdapterListParametersProgressMessage(compositionProgress));
                }
            });
        }

        #endregion Busy

        #region Message Handling

        private void StartBusActors(AdapterListParametersMessage message)
        {
            var groupedListParameterInput = GroupListParameterInput(message.ListParameterInputs);
            var protocols = groupedListParameterInput.Keys.ToList();
            // SOVD buses are matched against the Iso15765 group, so a SOVD bus is served whenever
            // ISO 15765 inputs exist. Empty inputs give no protocols and therefore no bus actors.
            var busActors = message.BusActors
                .Where(ba => protocols.Contains(ba.Key.ProtocolType == ProtocolType.Sovd ? ProtocolType.Iso15765 : ba.Key.ProtocolType))
                .ToList();
            // No usable bus means no work is started: the requester gets an error and the actor
            // stays Idle.
            if (busActors.IsNullOrEmpty())
            {
                message.ReplyTo.Tell(new ErroredMessage(new SupportedProtocolsNotFoundException(protocols), ErroredProgress.Instance));
                return;
            }

            // Each bus gets only its own protocol's inputs; the same SOVD-to-Iso15765 mapping
            // picks the group, so the lookup cannot miss for a bus that passed the filter above.
            var busMessages = busActors.Select(ba => (BusProtocolType: ba.Key.ProtocolType,
                    BusActor: ba.Value,
                    Message: new BusListParametersMessage(Self, message.PartnerId, message.ProductInformation, groupedListParameterInput[ba.Key.ProtocolType == ProtocolType.Sovd ? ProtocolType.Iso15765 : ba.Key.ProtocolType], message.DisableDtcControl, false)))
                .Where(ba => ba.Message is not null)
                .ToList();
            var remainingBusMessages = busMessages
                .Where(p => p.BusProtocolType != ProtocolType.J1939)
                .Select(p => new KeyValuePair<IActorRef, object>(p.BusActor, p.Message))
                .ToList();
            // J1939 buses are not told directly; together they become a single target behind an
            // aggregator child.
            var j1939BusMessages = busMessages
                .Where(p => p.BusProtocolType == ProtocolType.J1939)
                .ToList();
            if (j1939BusMessages.Count > 0)
            {
                var j1939BusActor = Context.CreateActor<J1939BusParameterListerAggregatorActor>();
                // All J1939 messages are built from the same grouped inputs, so the first serves
                // as the template, and every J1939 bus actor goes into the aggregate message.
                remainingBusMessages.Add(KeyValuePair.Create<IActorRef, object>(j1939BusActor,
                    new AggregateBusListParametersMessage(j1939BusMessages[0].Message, j1939BusMessages.Select(p => p.BusActor).ToList())));
            }

            // One slot per target actually told: with two ISO 15765 buses and three J1939 buses,
            // the count is 2 + 1 = 3.
            compositionProgress = new CompositionProgress(remainingBusMessages.Count);
            // Become is called before the sends, so by the time any reply is processed the Busy
            // handlers are in place.
            Become(() => Busy(message.ReplyTo));
            foreach (var messageToSend in remainingBusMessages)
            {
                messageToSend.Key.Tell(messageToSend.Value);
            }
        }

        #endregion Message Handling

        #region Helpers

        /// <summary>
        /// Parameter-id kinds each protocol accepts; FilterParameterFilter keeps an id filter only
        /// if its ParameterId is an instance of one of these.
        /// </summary>
        private static readonly IReadOnlyList<Type> Iso15765ParameterIdTypes = new List<Type>
           {
               typeof(IDoid)
           };
        private static readonly IReadOnlyList<Type> J1587ParameterIdTypes = new List<Type>
           {
               typeof(IDoid),
               typeof(IPid),
               typeof(IPpid)
           };
        private static readonly IReadOnlyList<Type> J1939ParameterIdTypes = new List<Type>
           {
               typeof(IPgn)
           };
        private static readonly IReadOnlyList<Type> SovdParameterIdTypes = new List<Type>
           {
               typeof(IDoid)
           };

        /// <summary>
        /// Builds one entry per protocol that has at least one usable input, so the dictionary's
        /// keys are the protocols the bus actors are matched against.
        /// </summary>
        private static IReadOnlyDictionary<ProtocolType, IReadOnlyList<IListParameterInput>> GroupListParameterInput(IReadOnlyList<IListParameterInput> listParameterInputs)
        {
            var result = new Dictionary<ProtocolType, IReadOnlyList<IListParameterInput>>();
            var iso15765ListParameterInputs = FilterIso15765ListParameters(listParameterInputs);
            if (!iso15765ListParameterInputs.IsNullOrEmpty())
            {
                result.Add(ProtocolType.Iso15765, iso15765ListParameterInputs);
            }

            var j1587ListParameterInputs = FilterJ1587ListParameters(listParameterInputs);
            if (!j1587ListParameterInputs.IsNullOrEmpty())
            {
                result.Add(ProtocolType.J1587, j1587ListParameterInputs);
            }

            var j1939ListParameterInputs = FilterJ1939ListParameters(listParameterInputs);
            if (!j1939ListParameterInputs.IsNullOrEmpty())
            {
                result.Add(ProtocolType.J1939, j1939ListParameterInputs);
            }

            // The SOVD group is only built when there is no Iso15765 group. Its filter rules match
            // the Iso15765 ones, so this branch is reached only after the Iso15765 filter came
            // back empty.
            if (iso15765ListParameterInputs.IsNullOrEmpty())
            {
                var sovdListParameterInputs = FilterSovdListParameters(listParameterInputs);
                if (!sovdListParameterInputs.IsNullOrEmpty())
                {
                    result.Add(ProtocolType.Sovd, sovdListParameterInputs);
                }
            }

            return result;
        }

        private static IReadOnlyList<IListParameterInput> FilterIso15765ListParameters(IReadOnlyList<IListParameterInput> listParameterInputs) =>
            FilterListParameters<INodeName>(listParameterInputs, Iso15765ParameterIdTypes, canFilterByGroup: true, canFilterByPolicyFlag: true);

        private static IReadOnlyList<IListParameterInput> FilterJ1587ListParameters(IReadOnlyList<IListParameterInput> listParameterInputs) =>
            FilterListParameters<IMid>(listParameterInputs, J1587ParameterIdTypes, canFilterByGroup: true, canFilterByPolicyFlag: true);

        /// <summary>
        /// J1939 takes only PGN id filters; group and policy-flag filters are always dropped for
        /// it.
        /// </summary>
        private static IReadOnlyList<IListParameterInput> FilterJ1939ListParameters(IReadOnlyList<IListParameterInput> listParameterInputs) =>
            FilterListParameters<IJ1939NodeId>(listParameterInputs, J1939ParameterIdTypes, canFilterByGroup: false, canFilterByPolicyFlag: false);

        private static IReadOnlyList<IListParameterInput> FilterSovdListParameters(IReadOnlyList<IListParameterInput> listParameterInputs) =>
            FilterListParameters<INodeName>(listParameterInputs, SovdParameterIdTypes, canFilterByGroup: true, canFilterByPolicyFlag: true);

        private static IReadOnlyList<IListParameterInput> FilterListParameters<TNodeId>(
            IReadOnlyList<IListParameterInput> listParameterInputs,
            IReadOnlyList<Type> parameterIdTypes,
            bool canFilterByGroup,
            bool canFilterByPolicyFlag)
            where TNodeId : INodeId
        {
            var result = new List<IListParameterInput>();

            // Inputs without a node id are offered to every protocol, while a node id limits an
            // input to its own protocol. Inputs with no applicable filter left are dropped. For
            // example, an input with a null node id and only a group filter is kept for Iso15765
            // and J1587 but dropped for J1939.
            var parameters = listParameterInputs
                .Where(pi => pi.NodeId is null || pi.NodeId is TNodeId)
                .Select(pi => new
                {
                    pi,
                    queriedParameterFilter = FilterParameterFilter(pi.ParameterFilters, parameterIdTypes, canFilterByGroup, canFilterByPolicyFlag)
                })
                .Where(a => !a.queriedParameterFilter.IsNullOrEmpty())
                .Select(a => new ListParameterInput
                {
                    ParameterFilters = a.queriedParameterFilter,
                    NodeId = a.pi.NodeId
                })
                .ToList();

            if (!parameters.IsNullOrEmpty())
            {
                result.AddRange(parameters);
            }

            return result;
        }

        /// <summary>
        /// Result order is id filters, then group filters, then policy-flag filters; an empty
        /// result means the input does not apply to this protocol.
        /// </summary>
        private static IReadOnlyList<IListParameterFilter> FilterParameterFilter(IReadOnlyList<IListParameterFilter> listParameterFilters, IReadOnlyList<Type> parameterIdTypes, bool canFilterByGroupId, bool canFilterByPolicyFlag)
        {
            var result = new List<IListParameterFilter>();

            var parameterIdFilters = listParameterFilters
                .OfType<IParameterIdFilter>()
                .Where(pif => pif?.ParameterId is not null && parameterIdTypes.Any(pit => pit.IsInstanceOfType(pif.ParameterId)))
                .ToList();
            if (!parameterIdFilters.IsNullOrEmpty())
            {
                result.AddRange(parameterIdFilters);
            }

            if (canFilterByGroupId)
            {
                var groupFilters = listParameterFilters
                    .OfType<IGroupIdFilter>()
                    .Where(gif => !string.IsNullOrWhiteSpace(gif?.GroupId))
                    .ToList();
                if (!groupFilters.IsNullOrEmpty())
                {
                    result.AddRange(groupFilters);
                }
            }

            if (canFilterByPolicyFlag)
            {
                var policyFlagFilters = listParameterFilters
                    .OfType<IPolicyFlagsFilter>()
                    .Where(pff => pff?.PolicyFlags is not null && pff.PolicyFlags != PolicyFlags.NoFlags)
                    .ToList();
                if (!policyFlagFilters.IsNullOrEmpty())
                {
                    result.AddRange(policyFlagFilters);
                }
            }

            return result;
        }

        /// <summary>
        /// Reports the current compositionProgress as completed to the requester, and also to the
        /// parent unless the parent is the requester.
        /// </summary>
        private void SendCompletedMessage(IActorRef replyTo)
        {
            var completedMessage = new AdapterListParametersCompletedMessage(compositionProgress);

            replyTo.Tell(completedMessage);
            if (!Context.Parent.Equals(replyTo))
            {
                Context.Parent.Tell(completedMessage);
            }
        }

        #endregion Helpers
    }
}
