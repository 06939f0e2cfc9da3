/*
 * Coordinates one bus-wide parameter listing request. Inputs with no node id form a broadcast
 * part, handed to a child actor that the subclass creates. Inputs for node actors the request
 * already knows become per-node requests, and inputs for unknown nodes are answered at once as
 * not-found results. A CompositionProgress sized to the number of dispatched parts tracks each
 * responder by its Sender. Every progress, error and completion goes to the request's ReplyTo, and
 * also to the parent when that is a different actor. The actor moves from Idle to ListingBroadcast
 * and then to ListingIndividual, so node requests go out only after the broadcast part has
 * completed or failed.
 */
using ParameterProperty = ElvaRo.Core.ValueObjects.ParameterAggregate.ParameterProperty;
using Akka.Actor;
using Akka.Event;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Bus.ListParameters;
using ElvaRo.Core.ActorModel.Messages.Node.ListParameters;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using ElvaRo.SharedKernel.Exceptions;
using ElvaRo.ApciPlusWrapper.Commands.Parameter;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ActorModel.Domain;
using INodeId = ElvaRo.Core.ValueObjects.NodeAggregate.INodeId;

namespace ElvaRo.Core.ActorModel.Actors.Bus.ListParameters;

/// <summary>
/// Abstract base: subclasses supply the broadcast child actor and may override the extended-session
/// hooks, which run before dispatch and at each terminal outcome.
/// </summary>
internal abstract class BusParameterListerActorBase<TNodeId , TResponse> : ProdComActorBase
    where TNodeId : INodeId
    where TResponse : IParameterResponse
{
    protected override void PreStart()
    {
        // Become replaces the default behavior, so at start the only message handled is
        // BusListParametersMessage.
        Become(() => Idle());
    }

    private void Idle()
    {
        Receive<BusListParametersMessage>(HandleListParameters);
    }

    /// <summary>
    /// Behavior while the broadcast child runs; the captured individualPairs are held back and sent
    /// only when the broadcast part completes or fails.
    /// </summary>
    private void ListingBroadcast(CompositionProgress compositionProgress,
        IReadOnlyDictionary<IActorRef , NodeListParametersMessage>? individualPairs , IActorRef replyTo , IConnection connection , bool disableDtcControl)
    {
        Receive<ErroredMessage>(message =>
        {
            // With no node requests left to fall back on, a broadcast failure fails the whole
            // composition; marking it errored forces the branch below.
            if (individualPairs.IsNullOrEmpty()) compositionProgress.MarkAsErrored();

            if (compositionProgress.Status is ProgressStatus.Errored)
            {
                // There are no other nodes that can respond
                LeaveExtendedSession(connection, disableDtcControl);

                var errorMessage = new ErroredMessage(message.Exception , compositionProgress);
                replyTo.Tell(errorMessage);

                if (!Context.Parent.Equals(replyTo))
                {
                    Context.Parent.Tell(errorMessage);
                }
            }
            else
            {
                // Otherwise the failed broadcast child is counted as completed, so the composition
                // can still finish through the node requests, and its exception travels with the
                // progress report.
                compositionProgress.UpdateProgress(Sender , CompletedProgress.Instance);

                // There are other nodes that can respond
                replyTo.Tell(new BusListParametersProgressMessage(compositionProgress , message.Exception));

                StartListingIndividuals(compositionProgress , individualPairs , replyTo , connection , disableDtcControl);
            }
        });

        Receive<BusListParametersProgressMessage>(message =>
        {
            // Progress is recorded against Sender, which here is the broadcast child, before being
            // re-wrapped for ReplyTo.
            compositionProgress.UpdateProgress(Sender , message.Progress);

            replyTo.Tell(new BusListParametersProgressMessage(compositionProgress , message.Value , message.WrappedValue));
        });

        Receive<BusListParametersCompletedMessage>(message =>
        {
            compositionProgress.UpdateProgress(Sender , message.Progress);

            // If the composed status is already finished, for example when the broadcast was the
            // only dispatched part, the request ends here and node requests are not started.
            if (compositionProgress.Status.IsFinished())
            {
                SendCompletedMessage(compositionProgress , replyTo, connection , disableDtcControl);
                return;
            }

            replyTo.Tell(new BusListParametersProgressMessage(compositionProgress));

            // individualPairs is null when every input lacked a node id or targeted a missing
            // node.
            if (!individualPairs.IsNullOrEmpty())
            {
                StartListingIndividuals(compositionProgress , individualPairs , replyTo , connection , disableDtcControl);
            }
        });
    }

    /// <summary>
    /// Behavior while node actors answer; there is no fallback left, so each reply only updates the
    /// shared progress.
    /// </summary>
    private void ListingIndividual(CompositionProgress compositionProgress , IActorRef replyTo , IConnection connection , bool disableDtcControl)
    {
        Receive<ErroredMessage>(message =>
        {
            // Each node error marks that sender errored; the composed status then decides whether
            // the whole request has failed or other nodes are still working.
            compositionProgress.UpdateProgress(Sender , ErroredProgress.Instance);

            if (compositionProgress.Status is ProgressStatus.Errored)
            {
                // There are no other nodes that can respond

                LeaveExtendedSession(connection , disableDtcControl);

                var errorMessage = new ErroredMessage(message.Exception , compositionProgress);
                replyTo.Tell(errorMessage);

                if (!Context.Parent.Equals(replyTo))
                {
                    Context.Parent.Tell(errorMessage);
                }
            }
            else
            {
                // The error came from the last outstanding node while the composition as a whole
                // did not fail, so the request ends as completed.
                if (compositionProgress.Status.IsFinished())
                {
                    SendCompletedMessage(compositionProgress , replyTo , connection , disableDtcControl);
                    return;
                }

                // Logs the failing sender's path together with the paths of the composition's
                // child actors.
                Context.GetLogger().Warning(message.Exception ,
                    "Error listing parameters for node {Node}, but other nodes are still in progress {Children}." ,
                    Sender.Path , string.Join(", " , compositionProgress.GetChildrenActors().Select(x => x.Path)));

                // There are other nodes that can respond
                replyTo.Tell(new BusListParametersProgressMessage(compositionProgress , message.Exception));
            }
        });

        Receive<NodeListParametersProgressMessage>(message =>
        {
            compositionProgress.UpdateProgress(Sender , message.Progress);

            replyTo.Tell(new BusListParametersProgressMessage(compositionProgress , message.Value , message.WrappedValue));
        });

        Receive<NodeListParametersCompletedMessage>(message =>
        {
            compositionProgress.UpdateProgress(Sender , message.Progress);

            if (compositionProgress.Status.IsFinished())
            {
                SendCompletedMessage(compositionProgress , replyTo , connection , disableDtcControl);
                return;
            }

            replyTo.Tell(new BusListParametersProgressMessage(compositionProgress));
        });
    }

    private void Busy(CancellationTokenSource? cancellationTokenSource)
    {
        // Cancels the token source if one was given; a null source makes the cancel a no-op.
        Receive<CancelMessage>(message =>
        {
            cancellationTokenSource?.Cancel();
        });
        // Akka matches handlers in registration order, so CancelMessage is caught above and any
        // other IMessage is answered with an InvalidStateMessage naming its type.
        Receive<IMessage>(message =>
        {
            Sender.Tell(new InvalidStateMessage(message , nameof(Busy) , "Busy, no other action can be performed now. " + message.GetType().Name));
        });
    }

    /// <summary>
    /// Default no-op hook, called with the request's connection and flag before any part is
    /// dispatched.
    /// </summary>
    protected virtual void EnterExtendedSession(IConnection connection, bool disableDtcControl) { }

    /// <summary>
    /// Default no-op hook, called once on each path that sends a final completed or errored
    /// message.
    /// </summary>
    protected virtual void LeaveExtendedSession(IConnection connection, bool disableDtcControl) { }

    protected static NodeListParametersMessage  CreateNodeListParametersMessage(IListParameterInput listParameterInput,
        IConnection connection , IConnectionInformation connectionInformation , IProductInformation productInformation ,
        string partnerId , ParameterProperty? parameterProperty,
        bool disableDtcControl = false)
    {
        // Context.Self is passed as the reply target so node actors report back to this actor.
        return new NodeListParametersMessage(Context.Self , connection , connectionInformation , productInformation ,
            partnerId , listParameterInput , null , parameterProperty, disableDtcControl: disableDtcControl);
    }

    /// <summary>
    /// Builds a not-found result for one input; a parameter id filter yields a Parameter carrying
    /// just that id so the receiver can match the error. EmptyProgress is used because these
    /// results are not counted in the composition.
    /// </summary>
    protected static BusListParametersProgressMessage CreateNodeNotPresentProgressMessage(IListParameterInput nodeInput , IListParameterFilter? parameterFilter)
    {
        var exception = new NodeNotFoundInCacheException(nodeInput.NodeId);

        Parameter? parameter = null;
        if(parameterFilter is IParameterIdFilter filter)
        {
            parameter = new Parameter
            {
                Id = filter.ParameterId
            };
        }

        var result = new ListParametersResult
        {
            Error = exception ,
            Parameter = parameter
        };
        return new BusListParametersProgressMessage(EmptyProgress.Instance , result , null);
    }

    private void StartListingIndividuals(CompositionProgress compositionProgress ,
        IReadOnlyDictionary<IActorRef, NodeListParametersMessage>? individualPairs , IActorRef replyTo , IConnection connection , bool disableDtcControl)
    {
        // Switching behavior drops the broadcast handlers, so from here only Node* messages and
        // ErroredMessage are matched.
        Become(() => ListingIndividual(compositionProgress , replyTo , connection , disableDtcControl));

        // ToEmptyIfNull makes a null dictionary send nothing.
        foreach (var (nodeActor, message) in individualPairs.ToEmptyIfNull())
        {
            nodeActor.Tell(message);
        }
    }

    private void SendCompletedMessage(CompositionProgress compositionProgress , IActorRef replyTo , IConnection connection , bool disableDtcControl)
    {
        // The session is left before the final message so the subclass hook runs whatever the
        // receivers do next.
        LeaveExtendedSession(connection , disableDtcControl);

        var completedMessage = new BusListParametersCompletedMessage(compositionProgress);
        replyTo.Tell(completedMessage);

        // The parent is told separately only when it is not already ReplyTo, which avoids a
        // duplicate final message.
        if (!Context.Parent.Equals(replyTo))
        {
            Context.Parent.Tell(completedMessage);
        }
    }

    private void HandleListParameters(BusListParametersMessage message)
    {
        // The session is entered on every request, including ones that end immediately below,
        // which each leave it again.
        EnterExtendedSession(message.Connection, message.DisableDtcControl);

        // Inputs with no node id are the broadcast part.
        var parameterInputsWithoutNodeId = message
            .ListParameterInputs
            .Where(lpi => lpi.NodeId == null)
            .ToList();

        // i counts dispatched parts: one for the broadcast plus one per existing node, and it
        // becomes the CompositionProgress size.
        var i = 0;

        KeyValuePair<IActorRef , BusListParametersMessage>? broadcast = null;
        if (!parameterInputsWithoutNodeId.IsNullOrEmpty())
        {
            // Self is passed as ReplyTo, so the broadcast child reports back here rather than to
            // the original requester.
            var nodeMessage = new BusListParametersMessage(Self , message.Connection , message.PartnerId ,
                message.ConnectionInformation ,
                message.ProductInformation , parameterInputsWithoutNodeId , message.NodeActors ,
                message.ParameterProperty , message.DisableDtcControl , message.IgnoreMswPresence);

            var broadcastActor = CreateBusParameterListerChildActor();
            broadcast = new KeyValuePair<IActorRef , BusListParametersMessage>(broadcastActor , nodeMessage);

            i++;
        }

        // Inputs for the same node are merged into one, so each node actor gets one request with
        // all of its filters.
        var existingNodes = message.ListParameterInputs
            .Where(lpi => lpi.NodeId != null && message.NodeActors.Keys.Any(k => k.Id.Equals(lpi.NodeId)))
            .GroupBy(lpi => lpi.NodeId)
            .Select(g => g.Count() == 1 ? g.First() : new ListParameterInput { NodeId = g.Key, ParameterFilters = [.. g.SelectMany(lpi => lpi.ParameterFilters ?? []).Distinct()] })
            .ToList();

        // Missing-node inputs are not grouped, so repeated inputs for the same unknown node each
        // produce their own reports.
        var missingNodes = message.ListParameterInputs
            .Where(lpi => lpi.NodeId != null && !message.NodeActors.Keys.Any(k => k.Id.Equals(lpi.NodeId)))
            .ToList();

        // Example: an unknown node C with filters f1 and f2 yields two not-found progress
        // messages, and with no filters it yields one message without a parameter.
        if (missingNodes.Count != 0)
        {
            foreach (var missingNode in missingNodes)
            {
                IReadOnlyList<IListParameterFilter>? missingNodeListParameterFilters = missingNode?.ParameterFilters;
                if(missingNodeListParameterFilters.IsNullOrEmpty()) 
                {
                    message.ReplyTo.Tell(CreateNodeNotPresentProgressMessage(missingNode! , null));
                    continue;
                }
                foreach (var filter in missingNodeListParameterFilters!)
                {
                    message.ReplyTo.Tell(CreateNodeNotPresentProgressMessage(missingNode! , filter));
                }
            }
        }

        Dictionary<IActorRef , NodeListParametersMessage>? individualPairs = null;
        if (!existingNodes.IsNullOrEmpty())
        {
            // Each merged input is paired with the node actor whose key id matches its NodeId, and
            // the resulting dictionary is keyed by that actor.
            individualPairs = existingNodes
                .Select(npi => new
                {
                    npi ,
                    NodeMessage = CreateNodeListParametersMessage(npi ,
                        message.Connection , message.ConnectionInformation , message.ProductInformation ,
                        message.PartnerId , message.ParameterProperty , disableDtcControl: message.DisableDtcControl)
                })
                .Select(x => new
                {
                    NodeActor = message.NodeActors.First(na => na.Key.Id.Equals(x.npi.NodeId)).Value ,
                    Message = x.NodeMessage
                })
                .ToDictionary(x => x.NodeActor , x => x.Message);

            // Example: two id-less inputs, inputs for known nodes A, A and B, and one for unknown
            // C give i = 1 + 2 = 3.
            i += individualPairs.Count;
        }

        // Missing nodes are not counted, because their results have already been sent.
        var compositionProgress = new CompositionProgress(i);

        if (broadcast != null)
        {
            var (broadcastActor, message1) = broadcast.Value;
            // The broadcast goes first; individualPairs ride along and are dispatched from
            // ListingBroadcast afterwards.
            Become(() => ListingBroadcast(compositionProgress , individualPairs , message.ReplyTo , message.Connection , message.DisableDtcControl));
            broadcastActor.Tell(message1);
            return;
        }

        if (!individualPairs.IsNullOrEmpty())
        {
            // With no broadcast part, the node requests are sent at once and ListingIndividual
            // gathers their replies.
            Become(() => ListingIndividual(compositionProgress , message.ReplyTo , message.Connection , message.DisableDtcControl));
            foreach (var (key, message1) in individualPairs!)
            {
                key.Tell(message1);
            }
        }
        else if (missingNodes.Count != 0)
        {
            // Only missing nodes were requested and their answers are already out, so the request
            // completes at once with CompletedProgress instead of the empty composition.
            LeaveExtendedSession(message.Connection, message.DisableDtcControl);

            var completedMessage = new BusListParametersCompletedMessage(CompletedProgress.Instance);
            message.ReplyTo.Tell(completedMessage);

            if (!Context.Parent.Equals(message.ReplyTo))
            {
                Context.Parent.Tell(completedMessage);
            }
        }
        else
        {
            // No inputs of any kind: the request ends as an error carrying the empty composition.
            LeaveExtendedSession(message.Connection, message.DisableDtcControl);

            var errorMessage = new ErroredMessage(new ProdComException("Error to handle request") , compositionProgress);
            message.ReplyTo.Tell(errorMessage);

            if (!Context.Parent.Equals(message.ReplyTo))
            {
                Context.Parent.Tell(errorMessage);
            }
        }
    }

    /// <summary>
    /// Supplies the child that handles the id-less broadcast inputs; it must reply to this actor
    /// with Bus* progress, completed or errored messages.
    /// </summary>
    protected abstract IActorRef CreateBusParameterListerChildActor();
}
