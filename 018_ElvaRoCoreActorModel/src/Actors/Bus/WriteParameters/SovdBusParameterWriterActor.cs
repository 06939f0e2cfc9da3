/*
 * Specializes the bus parameter writer for Sovd. It builds each child message from the message
 * currently being handled and creates the Sovd child actor that carries out the writes.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Messages.Bus.WriteParameters;
using ElvaRo.Core.ActorModel.Messages.Bus.WriteParameters.Child;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;

namespace ElvaRo.Core.ActorModel.Actors.Bus.WriteParameters;

internal class SovdBusParameterWriterActor : BusParameterWriterActorBase
{
    protected override BusChildWriteParametersMessageBase CreateChildMessage(
        IReadOnlyList<IWriteParameterInput> inputs)
    {
        // This cast assumes the message in progress is a SovdBusWriteParametersMessage and throws
        // InvalidCastException otherwise.
        var msg = (SovdBusWriteParametersMessage)CurrentMessage;
        return new SovdBusChildWriteParametersMessage(
            msg.Connection,
            msg.ConnectionInformation,
            msg.ProductInformation,
            msg.PartnerId,
            inputs,
            msg.NodeActors ?? new Dictionary<INode, IActorRef>());
    }

    protected override IActorRef CreateParameterWriterChildActor()
    {
        return Context.CreateActor<SovdBusParameterWriterChildActor>();
    }
}
