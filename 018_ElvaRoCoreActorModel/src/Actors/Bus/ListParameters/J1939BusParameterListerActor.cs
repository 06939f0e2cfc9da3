/*
 * Fronts one child J1939 parameter lister. In Idle it takes a bus-level request, remembers who
 * asked, rewrites the request into the child's message with itself as reply target, and switches
 * to Busy. In Busy it relays the child's progress to the requester. On completion or error it
 * tells both the requester and its parent, then returns to Idle.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Actors.Bus.J1939;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Bus.J1939.ListParameters;
using ElvaRo.Core.ActorModel.Messages.Bus.ListParameters;
using ElvaRo.Core.Interfaces;

namespace ElvaRo.Core.ActorModel.Actors.Bus.ListParameters;

internal class J1939BusParameterListerActor : ProdComActorBase
{
    /// <summary>
    /// Set on each accepted request and read in every Busy handler, which is why those handlers use
    /// the null-forgiving operator.
    /// </summary>
    private IActorRef? replyTo;
    private IActorRef j1939Actor;
    private readonly ILogService logger;
    public J1939BusParameterListerActor(ILogService logger)
    {
        ArgumentNullException.ThrowIfNull(logger);
        this.logger = logger;
        // The child is reused across requests until an error replaces it.
        j1939Actor = Context.CreateActor<J1939ParameterListerActor>();
        Become(Idle);
    }

    private void Idle()
    {
        Receive<BusJ1939ListParametersMessage>(message =>
        {
            replyTo = message.ReplyTo;
            // Passing Context.Self instead of the original sender routes the child's replies back
            // here, where they are translated into bus-level messages.
            var internalMessage = new J1939ListParametersMessage(message.Connection, Context.Self, message.MessengerCoordinatorActor, message.ListParameterInputs);
            j1939Actor.Tell(internalMessage);
            Become(Busy);
        });
    }

    private void Busy()
    {
        // Runs once each time Busy is entered, so the requester gets an initial single-bus
        // progress before any reply from the child arrives.
        replyTo!.Tell(new BusListParametersProgressMessage(new SingleProgress()));
        Receive<J1939ListParametersProgressMessage>(message =>
        {
            logger.Info($"{nameof(J1939BusParameterListerActor)} Progress: {message.Progress}");
            replyTo!.Tell(new BusListParametersProgressMessage(message.Progress, message.Result, null));
        });
        Receive<J1939ListParametersCompletedMessage>(message =>
        {
            logger.Info($"{nameof(J1939BusParameterListerActor)} Completed.");
            var returnMessage = new BusListParametersCompletedMessage(message.Progress);
            replyTo!.Tell(returnMessage);
            Context.Parent.Tell(returnMessage);
            Become(Idle);
        });
        Receive<ErroredMessage>(message =>
        {
            logger.Info($"{nameof(J1939BusParameterListerActor)} Errored: {message.Exception.CreateReport()}");
            replyTo!.Tell(message);
            Context.Parent.Tell(message);
            // On error the child is stopped and replaced, and the actor returns to Idle.
            j1939Actor.Tell(PoisonPill.Instance);
            j1939Actor = Context.CreateActor<J1939ParameterListerActor>();
            Become(Idle);
        });
    }
}
