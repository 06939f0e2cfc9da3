/*
 * Splits a parameter write request into per-protocol groups, fans it out to the matching bus
 * actors and merges their replies into one progress stream for the requester. The actor starts
 * Idle. A write request is grouped by GroupWriteParameterInput, and each bus whose protocol has a
 * group gets a BusWriteParametersMessage naming this actor as the reply target. The actor then
 * switches to Busy. The compositionProgress field, rebuilt for each request, is updated from every
 * bus reply. The requester and the parent receive the completed or errored result before the actor
 * returns to Idle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.WriteParameters;
using ElvaRo.Core.ActorModel.Messages.Bus.WriteParameters;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;

namespace ElvaRo.Core.ActorModel.Actors.Adapter.WriteParameters;

internal class AdapterParameterWriterActor : ProdComActorBase
{
    public AdapterParameterWriterActor()
    {
        // Behaviour is set through Become, so Idle and Busy each replace the whole set of handlers
        // rather than adding to it.
        Become(() => Idle());
    }

    private void Idle()
    {
        Receive<AdapterWriteParametersMessage>(OnWriteParameters);
    }

    /// <summary>
    /// While Busy, only bus replies have handlers, so a new AdapterWriteParametersMessage is not
    /// matched until a finish or an error returns the actor to Idle; replyTo is the requester
    /// captured from the triggering message.
    /// </summary>
    private void Busy(IActorRef replyTo)
    {
        Receive<ErroredMessage>((ErroredMessage message) =>
        {
            // Each bus error is recorded first. The error is forwarded and the actor reset only
            // once the composed status reads Errored; otherwise it stays Busy and keeps waiting on
            // the other buses.
            compositionProgress.MarkAsErrored();

            if (compositionProgress.Status == ProgressStatus.Errored)
            {
                ErroredMessage msg = new(message.Exception , compositionProgress);
                replyTo.Tell(msg);
                Context.Parent.Tell(msg);
                Become(() => Idle());
            }
        }
        );

        Receive<BusWriteParametersProgressMessage>((BusWriteParametersProgressMessage message) =>
        {
            // Sender is the replying bus actor, so progress is tracked per bus, and every
            // intermediate report is relayed with the composed progress and that bus's value.
            compositionProgress.UpdateProgress(Sender , message.Progress);
            replyTo.Tell(new AdapterWriteParametersProgressMessage(compositionProgress , message.Value));
        }
        );

        Receive<BusWriteParametersCompletedMessage>((BusWriteParametersCompletedMessage message) =>
        {
            compositionProgress.UpdateProgress(Sender , message.Progress);
            // One bus completing does not end the request. With two buses, the first completion
            // only yields a progress message, and the completed message goes out once the composed
            // status is finished.
            if (compositionProgress.Status.IsFinished())
            {
                AdapterWriteParametersCompletedMessage msg = new(compositionProgress);
                replyTo.Tell(msg);
                Context.Parent.Tell(msg);
                Become(() => Idle());
            }
            else
            {
                replyTo.Tell(new AdapterWriteParametersProgressMessage(compositionProgress));
            }
        }
        );
    }

    /// <summary>
    /// Adds at most one entry per protocol and leaves out protocols whose filtered list is empty,
    /// so the keys are exactly the protocols with something to write. Groups can overlap: an input
    /// with a null NodeId and filters {doid, pgn} puts the doid under both Iso15765 and J1587 and
    /// the pgn under J1939.
    /// </summary>
    private static IReadOnlyDictionary<ProtocolType , IReadOnlyList<IWriteParameterInput>> GroupWriteParameterInput(
        IReadOnlyList<IWriteParameterInput> writeParameterInputs)
    {
        Dictionary<ProtocolType , IReadOnlyList<IWriteParameterInput>> iso15765GroupedParameterFilter = new();
        IReadOnlyList<IWriteParameterInput> iso15765ParameterRequestFilters =
            FilterIso15765WriteParameters(writeParameterInputs);
        if (!iso15765ParameterRequestFilters.IsNullOrEmpty())
        {
            iso15765GroupedParameterFilter.Add(ProtocolType.Iso15765 , iso15765ParameterRequestFilters);
        }

        IReadOnlyList<IWriteParameterInput> j1587ParameterRequestFilters =
            FilterJ1587WriteParameters(writeParameterInputs);
        if (!j1587ParameterRequestFilters.IsNullOrEmpty())
        {
            iso15765GroupedParameterFilter.Add(ProtocolType.J1587 , j1587ParameterRequestFilters);
        }

        IReadOnlyList<IWriteParameterInput> j1939ParameterRequestFilters =
            FilterJ1939WriteParameters(writeParameterInputs);
        if (!j1939ParameterRequestFilters.IsNullOrEmpty())
        {
            iso15765GroupedParameterFilter.Add(ProtocolType.J1939 , j1939ParameterRequestFilters);
        }

        return iso15765GroupedParameterFilter;
    }

    private static IReadOnlyList<IWriteParameterInput> FilterIso15765WriteParameters(
        IReadOnlyList<IWriteParameterInput> writeParameterInputs) =>
        Adapter.WriteParameters.AdapterParameterWriterActor.FilterWriteParameters<INodeName>(
            writeParameterInputs ,
            Iso15765ParameterIdTypes);

    private static IReadOnlyList<IWriteParameterInput> FilterJ1587WriteParameters(
        IReadOnlyList<IWriteParameterInput> writeParameterInputs) =>
        Adapter.WriteParameters.AdapterParameterWriterActor.FilterWriteParameters<IMid>(
            writeParameterInputs ,
            J1587ParameterIdTypes);

    private static IReadOnlyList<IWriteParameterInput> FilterJ1939WriteParameters(
        IReadOnlyList<IWriteParameterInput> writeParameterInputs) =>
        Adapter.WriteParameters.AdapterParameterWriterActor.FilterWriteParameters<IJ1939NodeId>(
            writeParameterInputs ,
            J1939ParameterIdTypes);

    /// <summary>
    /// Keeps inputs whose NodeId is null or of type TNodeId, narrows each one's filters to
    /// parameter ids of the given types, and drops inputs left with no filters. The result is a new
    /// list of new WriteParameterInput objects; it may be empty but is not null.
    /// </summary>
    private static IReadOnlyList<IWriteParameterInput> FilterWriteParameters<TNodeId>(
        IReadOnlyList<IWriteParameterInput> listParameterInputs ,
        IReadOnlyList<Type> parameterIdTypes)
        where TNodeId : INodeId
    {
        List<IWriteParameterInput> parameterList = new();
        List<WriteParameterInput> queriedParameterInputs =
            listParameterInputs
                .Where(pi => pi.NodeId is null or TNodeId)
                .Select(pi => new
                {
                    pi ,
                    queriedParameterFilter = Adapter.WriteParameters.AdapterParameterWriterActor.FilterParameterFilter(
                        pi.ParameterFilters ,
                        parameterIdTypes)
                })
                .Where(pi => !pi.queriedParameterFilter.IsNullOrEmpty())
                .Select(pi => new WriteParameterInput
                {
                    ParameterFilters = pi.queriedParameterFilter , NodeId = pi.pi.NodeId
                })
                .ToList();
        if (!queriedParameterInputs.IsNullOrEmpty())
        {
            parameterList.AddRange(queriedParameterInputs);
        }

        return parameterList;
    }

    /// <summary>
    /// Copies the entries whose key is an instance of any listed type; empty input or no match
    /// gives an empty dictionary.
    /// </summary>
    private static IReadOnlyDictionary<IParameterId , IValue> FilterParameterFilter(
        IReadOnlyDictionary<IParameterId , IValue> writeParameterFilters ,
        IReadOnlyList<Type> parameterIdTypes)
    {
        Dictionary<IParameterId , IValue> queriedParameterFilters = new();
        foreach (KeyValuePair<IParameterId , IValue> pif in writeParameterFilters.Where(
                     pif => parameterIdTypes.Any(pit => pit.IsInstanceOfType(pif.Key))).ToList())
        {
            queriedParameterFilters.Add(pif.Key , pif.Value);
        }

        return queriedParameterFilters;
    }

    private void OnWriteParameters(AdapterWriteParametersMessage message)
    {
        IReadOnlyDictionary<ProtocolType , IReadOnlyList<IWriteParameterInput>> groupedWriteParameterInput =
            GroupWriteParameterInput(message.WriteParameterInputs);
        List<ProtocolType> protocols = groupedWriteParameterInput.Keys.ToList();
        // Sovd buses are mapped to Iso15765, so they are selected for the Iso15765 group and later
        // receive it.
        List<KeyValuePair<IConnectionInformation , IActorRef>> busActors =
            message.BusActors
                .Where(ba => protocols.Contains(ba.Key.ProtocolType == ProtocolType.Sovd ? ProtocolType.Iso15765 : ba.Key.ProtocolType))
                .ToList();

        // Reached when no bus serves any grouped protocol, including when no group was built at
        // all. Only the requester is told, compositionProgress is left alone and the actor stays
        // Idle.
        if (busActors.IsNullOrEmpty())
        {
            message.ReplyTo.Tell(
                new ErroredMessage(new SupportedProtocolsNotFoundException(protocols) , ErroredProgress.Instance));
            return;
        }

        // One progress slot per selected bus, replaced on every request.
        compositionProgress = new CompositionProgress(busActors.Count);

        // The dictionary lookup by mapped protocol cannot miss, because every selected bus passed
        // the protocols check above. Self is passed so that bus replies come back to this actor's
        // Busy handlers.
        foreach ((IActorRef BusActor , BusWriteParametersMessage Message) busActor in busActors
                     .Select(ba => new
                     { ba , busProtocolType = ba.Key.ProtocolType == ProtocolType.Sovd ? ProtocolType.Iso15765 : ba.Key.ProtocolType})
                     .Select(bawpi => new
                     {
                         bawpi ,
                         busMessage = new BusWriteParametersMessage(Self ,
                                                                    message.PartnerId ,
                                                                    message.ProductInformation ,
                                                                    groupedWriteParameterInput[bawpi.busProtocolType])
                     })
                     .Where(bawpi => bawpi.busMessage is not null)
                     .Select(bawpi => (BusActor: bawpi.bawpi.ba.Value , Message: bawpi.busMessage))
                     .ToList())
        {
            busActor.BusActor.Tell(busActor.Message);
        }

        // Switching after the sends is enough, because the actor handles one message at a time and
        // bus replies wait until this handler returns.
        Become(() => Busy(message.ReplyTo));
    }

    /// <summary>
    /// Parameter id types accepted per protocol. J1587 shares IDoid with Iso15765, which is why a
    /// DOID filter can land in both groups.
    /// </summary>
    private static readonly IReadOnlyList<Type> Iso15765ParameterIdTypes = new List<Type> {typeof(IDoid)};

    private static readonly IReadOnlyList<Type> J1587ParameterIdTypes = new List<Type>
    {
        typeof(IDoid) , typeof(IPid) , typeof(IPpid)
    };

    private static readonly IReadOnlyList<Type> J1939ParameterIdTypes = new List<Type> {typeof(IPgn)};

    /// <summary>
    /// Set for each request in OnWriteParameters and read by the Busy handlers.
    /// </summary>
    private CompositionProgress compositionProgress;
}
