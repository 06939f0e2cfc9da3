/*
 * Serves J1939 parameter-list requests by relaying each one to a single child lister actor and
 * passing its replies back. An Idle request records the requester, forwards the inputs with this
 * actor as reply target, and switches to Busy. While Busy, progress goes to the requester.
 * Completion or error goes to both requester and parent and returns the actor to Idle, and an
 * error also replaces the child.
 */
using System;

using Akka.Actor;

using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ActorModel.Actors.Bus.J1939;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Bus.ControlParameters;
using ElvaRo.Core.ActorModel.Messages.Bus.J1939.ListParameters;
using ElvaRo.Core.ActorModel.Messages.Bus.ListParameters;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;

namespace ElvaRo.Core.ActorModel.Actors.Bus.ControlParameters;

internal class J1939BusParameterControllerActor : ProdComActorBase
{
    /// <summary>
    /// Set from each request and read by every Busy handler.
    /// </summary>
    private IActorRef? replyTo;
    private IActorRef j1939Actor;
    private readonly ILogService logger;

    public J1939BusParameterControllerActor(ILogService logger)
    {
        ArgumentNullException.ThrowIfNull(logger, nameof(logger));

        this.logger = logger;
        // A single child is created with this actor and kept for every request until one errors.
        this.j1939Actor = Context.CreateActor<J1939ParameterListerActor>();

        this.Become(() => this.Idle());
    }

    private void Idle()
    {
        this.Receive<BusJ1939ListParametersMessage>(this.BusListParameterMessageReceived);
    }

    private void Busy()
    {
        // Runs as soon as Become registers this behavior, so the requester gets an initial
        // single-step progress right after the request is forwarded.
        this.replyTo.Tell(new BusListParametersProgressMessage(new SingleProgress()));

        this.Receive<J1939ListParametersProgressMessage>(message =>
        {
            this.logger.Info($"{nameof(J1939BusParameterControllerActor)} Progress: {message.Progress}");
            this.replyTo.Tell(new BusListParametersProgressMessage(message.Progress, message.Result));
        });

        this.Receive<J1939ListParametersCompletedMessage>(message =>
        {
            this.logger.Info("J1939BusParameterControllerActor Completed.");
            var busCompletedMessage = new BusListParametersCompletedMessage(message.Progress);
            this.replyTo.Tell(busCompletedMessage);
            // The parent gets the completion even when it is also the requester.
            Context.Parent.Tell(busCompletedMessage);
            this.Become(() => this.Idle());
        });

        this.Receive<ErroredMessage>(message =>
        {
            this.logger.Info("J1939BusParameterControllerActor Errored: " + message.Exception.CreateReport());
            this.replyTo.Tell(message);
            Context.Parent.Tell(message);
            // The lister, still busy with the failed run, is stopped and replaced for later
            // requests, and this actor returns to Idle.
            this.j1939Actor.Tell(PoisonPill.Instance);
            this.j1939Actor = Context.CreateActor<J1939ParameterListerActor>();
            this.Become(() => this.Idle());
        });
    }

    private void BusListParameterMessageReceived(BusJ1939ListParametersMessage message)
    {
        // Must be set before Become, because entering Busy immediately sends progress to replyTo.
        this.replyTo = message.ReplyTo;

        // Self is passed as reply target so the lister's progress, completion and error messages
        // come back here.
        var j1939Message = new J1939ListParametersMessage(
            message.Connection, 
            Self,
            message.MessengerCoordinatorActor,
            message.ListParameterInputs
            );

        this.j1939Actor.Tell(j1939Message);
        this.Become(() => this.Busy());
    }
}
