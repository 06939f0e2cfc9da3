/*
 * Fans one adapter-level control-parameter request out to the bus handler actors whose protocol
 * matches it, then merges their replies into one answer stream. In Idle, an
 * AdapterControlParametersMessage has its inputs grouped by protocol according to node-id type,
 * the matching bus actors are picked, a CompositionProgress sized to their count is created, and
 * each picked actor is told one bus message. The actor then switches to Busy, where progress,
 * completion and error replies update the shared compositionProgress and are relayed to the
 * requester; final outcomes also go to the parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.ControlParameters;
using ElvaRo.Core.ActorModel.Messages.Bus.ControlParameters;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;

namespace ElvaRo.Core.ActorModel.Actors.Adapter.ControlParameters
{
    internal class AdapterParameterControllerActor : ProdComActorBase
    {
        /// <summary>
        /// Created per request with the number of bus actors told a message; Busy's handlers update
        /// it per replying actor and read its Status to decide when a final answer is sent.
        /// </summary>
        private CompositionProgress compositionProgress;

        public AdapterParameterControllerActor()
        {
            Become(() => Idle());
        }

        void Idle()
        {
            Receive<AdapterControlParametersMessage>(message =>
            {
                IReadOnlyDictionary<ProtocolType, IReadOnlyList<IControlParameterInput>> groupedControlParameterInput =
                    GroupControlParameterInput(message.ControlParameterInputs);

                List<ProtocolType> protocols = groupedControlParameterInput.Keys.ToList();

                // Sovd bus actors are kept when Iso15765 inputs exist, since Sovd is fed the
                // Iso15765 group. For example, protocols [Iso15765] with bus actors for Iso15765,
                // Sovd and J1587 leaves the first two.
                List<KeyValuePair<IConnectionInformation, IActorRef>> filteredBusActors = message.BusActors
                    .Where(ba => protocols.Contains(ba.Key.ProtocolType) || (ba.Key.ProtocolType == ProtocolType.Sovd && protocols.Contains(ProtocolType.Iso15765))).ToList();

                // With no matching bus actor there is nothing to wait for, so the error carries
                // ErroredProgress.Instance instead of a CompositionProgress and the actor stays
                // Idle.
                if (filteredBusActors.IsNullOrEmpty())
                {
                    // The parent waits on this actor's answer as well, as in Busy.
                    HandleError(ErroredProgress.Instance, new SupportedProtocolsNotFoundException(protocols), message.ReplyTo, Self, Context.Parent);
                    return;
                }

                // Sized before any message is sent so that each later reply counts against the
                // expected number of bus actors.
                compositionProgress = new CompositionProgress(filteredBusActors.Count);

                try
                {
                    // Each bus actor is given the input group of its own protocol, except Sovd,
                    // which is looked up under Iso15765. The whole list is materialised with
                    // ToList before the loop, so messages are told only once all of them exist.
                    var messages = filteredBusActors
                        .Select(ba => new
                        {
                            ba,
                            inputKey = ba.Key.ProtocolType != ProtocolType.Sovd ? ba.Key.ProtocolType : ProtocolType.Iso15765
                        })
                        .Select(x => new
                        {
                            x,
                            Message = CreateBusControlParametersMessage(message, x.ba.Key.ProtocolType, groupedControlParameterInput[x.inputKey])
                        })
                        .Where(x => x.Message != null)
                        .Select(x => new { BusActor = x.x.ba.Value, x.Message })
                        .ToList();

                    foreach (var busMessage in messages)
                    {
                        busMessage.BusActor.Tell(busMessage.Message);
                    }
                }
                catch (Exception exception)
                {
                    // A protocol that has no control-parameter message (J1939) is answered with an
                    // error before any bus handler is sent a message, and the actor stays Idle.
                    HandleError(new ProdComException(exception), message.ReplyTo, Self, Context.Parent);
                    return;
                }

                // replyTo is captured by the Busy closure because later replies arrive from bus
                // actors, so Sender no longer points at the requester.
                Become(() => Busy(message.ReplyTo));
            });
        }

        void Busy(IActorRef replyTo)
        {
            Receive<ErroredMessage>(message =>
            {
                // Whether one error ends the request is left to CompositionProgress; the error
                // answer goes out only when its Status reads Errored.
                compositionProgress.MarkAsErrored();

                if (compositionProgress.Status == ProgressStatus.Errored)
                {
                    var erroredMessage = new ErroredMessage(message.Exception, compositionProgress);
                    replyTo.Tell(erroredMessage);
                    Context.Parent.Tell(erroredMessage);
                }
            });
            
            Receive<BusControlParametersProgressMessage>(message =>
            {
                // Progress is tracked per Sender, the bus actor that replied.
                compositionProgress.UpdateProgress(Sender, message.Progress);

                // The bus reply's value is passed on together with the merged progress.
                replyTo.Tell(new AdapterControlParametersProgressMessage(compositionProgress, message.Value));
            });
            
            Receive<BusControlParametersCompletedMessage>(message =>
            {
                compositionProgress.UpdateProgress(Sender, message.Progress);

                // The completed answer goes to requester and parent only once the merged status
                // counts as finished; earlier completions are reported as progress.
                if (compositionProgress.Status.IsFinished())
                {
                    var completedMessage = new AdapterControlParametersCompletedMessage(compositionProgress);
                    replyTo.Tell(completedMessage);
                    Context.Parent.Tell(completedMessage);
                }
                else
                {
                    replyTo.Tell(new AdapterControlParametersProgressMessage(compositionProgress));
                }
            });
        }

        /// <summary>
        /// Keys exist only for protocols with at least one input. An input with a null NodeId lands
        /// in every group: for A (INodeName), B (IMid) and C (null), Iso15765 gets [A, C], J1587
        /// gets [B, C] and J1939 gets [C], so a null-node input alone creates a J1939 key.
        /// </summary>
        private static IReadOnlyDictionary<ProtocolType, IReadOnlyList<IControlParameterInput>> GroupControlParameterInput(
            IReadOnlyList<IControlParameterInput> controlParameterInputs)
        {
            Dictionary<ProtocolType, IReadOnlyList<IControlParameterInput>> result = new Dictionary<ProtocolType, IReadOnlyList<IControlParameterInput>>();

            IReadOnlyList<IControlParameterInput> iso15765Pi = FilterIso15765ControlParameters(controlParameterInputs);

            if (!iso15765Pi.IsNullOrEmpty())
            {
                result.Add(ProtocolType.Iso15765, iso15765Pi);
            }

            IReadOnlyList<IControlParameterInput> j1587Pi = FilterJ1587ControlParameters(controlParameterInputs);

            if (!j1587Pi.IsNullOrEmpty())
            {
                result.Add(ProtocolType.J1587, j1587Pi);
            }

            IReadOnlyList<IControlParameterInput> j1939Pi = FilterJ1939ControlParameters(controlParameterInputs);

            if (!j1939Pi.IsNullOrEmpty())
            {
                result.Add(ProtocolType.J1939, j1939Pi);
            }

            return result;
        }

        private static IReadOnlyList<IControlParameterInput> FilterIso15765ControlParameters(IReadOnlyList<IControlParameterInput> controlParameterInputs)
        {
            return FilterControlParameters<INodeName>(controlParameterInputs);
        }

        private static IReadOnlyList<IControlParameterInput> FilterJ1587ControlParameters(IReadOnlyList<IControlParameterInput> controlParameterInputs)
        {
            return FilterControlParameters<IMid>(controlParameterInputs);
        }

        private static IReadOnlyList<IControlParameterInput> FilterJ1939ControlParameters(IReadOnlyList<IControlParameterInput> controlParameterInputs)
        {
            return FilterControlParameters<IJ1939NodeId>(controlParameterInputs);
        }

        /// <summary>
        /// Keeps inputs whose NodeId is null or of type TNodeId, in their original order, and
        /// copies each into a new ControlParameterInput; the result is an empty list when none
        /// match.
        /// </summary>
        private static IReadOnlyList<IControlParameterInput> FilterControlParameters<TNodeId>(IReadOnlyList<IControlParameterInput> controlParameterInputs)
            where TNodeId : INodeId
        {
            List<IControlParameterInput> result = new List<IControlParameterInput>();
            var iso15765Pi = controlParameterInputs.Where(pi => pi.NodeId == null || pi.NodeId is TNodeId)
                .Select(pi => new ControlParameterInput
                {
                    NodeId = pi.NodeId,
                    ParameterId = pi.ParameterId,
                    ControlAction = pi.ControlAction,
                    Value = pi.Value
                })
                .ToList();
            
            if (iso15765Pi is not null && iso15765Pi.Any())
            {
                result.AddRange(iso15765Pi);
            }

            return result;
        }

        /// <summary>
        /// Picks the bus message type from the protocol of the target bus handler, not from the
        /// input group; Sovd gets its own message type. J1939 has no control-parameter handler,
        /// so it throws, as does any other protocol.
        /// </summary>
        private IMessage CreateBusControlParametersMessage(AdapterControlParametersMessage message, ProtocolType protocolType, IReadOnlyList<IControlParameterInput> controlParameterInputs)
        {
            return protocolType switch
            {
                ProtocolType.J1587 => new BusControlParametersMessage<IJ1587Node>(Self, message.PartnerId, message.ProductInformation, controlParameterInputs),
                ProtocolType.Iso15765 => new BusControlParametersMessage<IIso15765CanNode>(Self, message.PartnerId, message.ProductInformation, controlParameterInputs),
                ProtocolType.Sovd => new SovdBusControlParametersMessage(Self, message.PartnerId, message.ProductInformation, controlParameterInputs),
                _ => throw new ArgumentOutOfRangeException(nameof(protocolType), $"{protocolType}")
            };
        }
    }
}
