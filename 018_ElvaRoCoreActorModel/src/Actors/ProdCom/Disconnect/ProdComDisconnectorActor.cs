/*
 * Coordinates disconnecting a set of adapter actors and reports their combined progress to an
 * optional observer. The actor starts Connected. A ProdComDisconnectMessage sends every adapter an
 * AdapterDisconnectMessage and moves the actor to Disconnecting, whose handlers share the observer
 * and one CompositionProgress. Each adapter reply updates that progress under its Sender. When the
 * composition finishes, the actor moves to Disconnected and tells its parent. When the composition
 * reports Errored, the actor returns to Connected so a new disconnect can be accepted. With no
 * adapters it completes at once.
 */
using Akka.Actor;
using System;
using System.Linq;
using System.Reactive;
using ElvaRo.Core.ActorModel.Actors.Adapter.Disconnect;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.Disconnect;
using ElvaRo.Core.ActorModel.Messages.ProdCom.Disconnect;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces.Results;

namespace ElvaRo.Core.ActorModel.Actors.ProdCom.Disconnect
{
    /// <summary>
    /// ProdComDisconnectorActor.
    /// </summary>
    /// <seealso cref="ProdComActorBase" />
    internal class ProdComDisconnectorActor : ProdComActorBase
    {
            /// <summary>
            /// Initializes a new instance of the <see cref="ProdComDisconnectorActor"/> class.
            /// </summary>
            public ProdComDisconnectorActor()
            {
                // The initial state is set in the constructor, so the first
                // ProdComDisconnectMessage is handled by Connected.
                Become(Connected);
            }

            #region States

            private void Connected()
            {
                Receive<ProdComDisconnectMessage>(HandleDisconnect);
            }

            private void Disconnecting(IObserver<IDisconnectResult> observer,
                CompositionProgress compositionProgress)
            {
                Receive<CancelMessage>(message =>
                    {
                        // Cancel is forwarded to the child actors that the CompositionProgress
                        // reports, not to the request's adapter list, which this state does not
                        // hold.
                        foreach (var actor in compositionProgress.GetChildrenActors())
                        {
                            actor.Tell(message);
                        }
                    }
                );
                Receive<AdapterDisconnectProgressMessage>(message =>
                    {
                        // Sender selects which adapter's share of the composite progress is
                        // updated. The observer, which may be null, gets the combined value.
                        compositionProgress.UpdateProgress(Sender, message.Progress);
                        var result = new DisconnectResult
                        {
                            Progress = compositionProgress.Value
                        };
                        observer?.OnNext(result);
                    }
                );
                Receive<AdapterDisconnectCompletedMessage>(message =>
                    {
                        // Completion also goes through UpdateProgress, so an adapter finishing
                        // only yields an intermediate result until the composition reports
                        // finished.
                        compositionProgress.UpdateProgress(Sender, message.Progress);
                        if (compositionProgress.Status.IsFinished())
                        {
                            // Switches state before telling the parent, so later messages are no
                            // longer handled by Disconnecting. The observer is completed before the
                            // parent hears of it: the parent's completion reaches the facade's status
                            // watch, which disposes the service and fails every observer still open.
                            Become(Disconnected);
                            if (observer != null)
                            {
                                var result = new DisconnectResult
                                {
                                    Progress = compositionProgress.Value
                                };
                                observer.OnNext(result);
                                observer.OnCompleted();
                            }
                            Context.Parent.Tell(new ProdComDisconnectCompletedMessage(compositionProgress));
                        }
                        else
                        {
                            var result = new DisconnectResult
                                                    {
                                                        Progress = compositionProgress.Value
                                                    };
                            observer?.OnNext(result);
                        }
                    }
                );
                Receive<ErroredMessage>(message =>
                {
                    // An adapter error is recorded against its Sender. Only once the composition
                    // reports Errored does the actor go back to Connected, tell the parent with
                    // the composite progress, and fail the observer.
                    compositionProgress.UpdateProgress(Sender, message.Progress);
                    if (compositionProgress.Status == ProgressStatus.Errored)
                    {
                        Become(Connected);
                        Context.Parent.Tell(new ErroredMessage(message.Exception, compositionProgress));
                        observer?.OnError(message.Exception);
                    }
                });
                Receive<InvalidStateMessage>(message =>
                    {
                        // Reports a request that arrived during Disconnecting as an error on the
                        // observer. The actor stays in Disconnecting.
                        observer?.OnError(new ProdComException($"State:'{message.State}'. Message: '{message.Message}'."));
                    }
                );
                // This catch-all for any other IMessage must stay registered last. Handlers are
                // tried in order, so the more specific types above would otherwise be caught here
                // if they implement IMessage.
                Receive<IMessage>(message =>
                    {
                        // The rejection is sent to Self, so the observer is failed by the
                        // InvalidStateMessage handler on a later message rather than here.
                        Self.Tell(new InvalidStateMessage(message, "Disconnecting",
                                                          $"ProdCom is disconnecting. no other action can be performed now. '{message.GetType().Name}'"));
                    }
                );
            }

            /// <summary>
            /// No handlers are registered, so every message after a finished disconnect is
            /// unhandled by this actor.
            /// </summary>
            private void Disconnected()
            {
            }

            #endregion

            /// <summary>
            /// Handles the disconnect message.
            /// </summary>
            /// <param name="message">The message.</param>
            private void HandleDisconnect(ProdComDisconnectMessage message)
            {
                var compositionProgress = new CompositionProgress(message.AdapterActors.Count);
                // With no adapters nothing would ever reply, so the actor finishes at once: the
                // observer is completed and the parent told, without entering Disconnecting.
                if (message.AdapterActors.Count == 0)
                {
                    Become(Disconnected);
                    message.Observer?.OnCompleted();
                    Context.Parent.Tell(new ProdComDisconnectCompletedMessage(compositionProgress));
                    return;
                }

                // Builds one AdapterDisconnectMessage per adapter, each naming Self as reply
                // target. ToList fixes the pairs before the state switch and the sends.
                var actorAndMessage = message.AdapterActors.Select(adapterActor =>
                                                                       new
                                                                       {
                                                                           adapterActor,
                                                                           adapterConnectMessage = new AdapterDisconnectMessage(Self)
                                                                       }).Select(
                    a => new { ActorRef = a.adapterActor, Message = a.adapterConnectMessage }).ToList();

                // update states.
                Become(() => Disconnecting(message.Observer, compositionProgress));

                // Lastly send all messages.
                foreach (var actorMessage in actorAndMessage)
                {
                    actorMessage.ActorRef.Tell(actorMessage.Message);
                }
            }
        
    }
}
