/*
 * Drives one J1587 broadcast enable/disable request through the APCI+ service as an Akka actor and
 * turns the resulting response stream into progress, completion or error messages. The actor
 * starts in Idle, where a BusSetBroadcastMessage is mapped to a Tea2BroadcastControlRequest and
 * handed to the service. Once the service returns its observable, the actor switches to Busy and
 * subscribes. Each response updates the shared progress object and is reported to the requester.
 * Completion goes to both the requester and the parent actor; errors go through HandleError.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Threading;
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Commands.BroadcastControl;
using ElvaRo.ApciPlusWrapper.Commands.BroadcastControl.Tea2;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Bus.SetBroadcast;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;

namespace ElvaRo.Core.ActorModel.Actors.Bus.SetBroadcast
{
    internal class J1587BusBroadcastSetterActor : ProdComActorBase
    {
        private readonly IApciPlusService apciPlusService;
        private readonly IMapperService mapperService;
        private readonly ILogService logService;
        /// <summary>
        /// One progress instance per actor, not per request, updated from the subscription
        /// callbacks and passed inside every progress and completion message.
        /// </summary>
        private readonly SingleProgress progress = new();

        /// <summary>
        /// Each dependency is checked at construction, so a null service fails with
        /// ArgumentNullException before the actor receives any message.
        /// </summary>
        public J1587BusBroadcastSetterActor([DisallowNull] IApciPlusService apciPlusService,
                                       [DisallowNull] IMapperService mapperService,
                                       [DisallowNull] ILogService logService)
        {
            ArgumentNullException.ThrowIfNull(apciPlusService);
            ArgumentNullException.ThrowIfNull(mapperService);
            ArgumentNullException.ThrowIfNull(logService);

            this.apciPlusService = apciPlusService;
            this.mapperService = mapperService;
            this.logService = logService;
        }

        /// <summary>
        /// Idle is the starting behaviour, so the first request is accepted only after PreStart has
        /// run.
        /// </summary>
        protected override void PreStart() => Become(Idle);

        private void Idle() => ReceiveAsync<BusSetBroadcastMessage>(async (message)
                                                                        =>
        {
            // Self and Context.Parent are read into locals here because the subscription callbacks
            // run outside the actor's message handling, where the actor context cannot be used.
            IActorRef replyTo = message.ReplyTo;
            IActorRef self = Self;
            IActorRef parent = Context.Parent;
            // Declared before the try so the callbacks and the catch block can dispose it; it
            // stays null until Subscribe returns.
            IDisposable? disposable = null;
            try
            {
                // A fresh source per request; Busy keeps it so that a CancelMessage can cancel the
                // running operation.
                CancellationTokenSource cancellationToken = new();
                Tea2BroadcastControlRequest request = new()
                {
                    Connection = message.Connection,
                    Nodes = mapperService.Map<List<ITea2Node>>(message.Nodes),
                    EnableBroadcast = message.EnableBroadcast
                };
                IObservable<ITea2BroadcastControlResponse> iobservable = await apciPlusService.HandleAsync(request, cancellationToken.Token);

                // The switch happens after the await, so a failure from HandleAsync leaves the
                // actor in Idle.
                Become(() => Busy(cancellationToken));

                // If onError or onCompleted runs synchronously inside Subscribe, disposable is
                // still null and the ?. calls skip disposal.
                disposable = iobservable.Subscribe(onNext: (onNext) =>
                                                   {
                                                       // A failure while handling one response is reported
                                                       // as a progress message carrying the mapped
                                                       // exception, and later responses from the stream are
                                                       // still processed.
                                                       try
                                                       {
                                                           logService.Info($"Progress {onNext.Progress}");
                                                           progress.UpdateProgress(onNext.Progress);
                                                           replyTo.Tell(new BusSetBroadcastProgressMessage(progress), self);
                                                       }
                                                       catch (Exception ex)
                                                       {
                                                           logService.Error("Error " + ex.Message);
                                                           ProdComException prodComException = mapperService.Map<ProdComException>(ex);
                                                           replyTo.Tell(new BusSetBroadcastProgressMessage(progress, prodComException), self);
                                                       }
                                                   }, onError: (onError)
                                                                        =>
                                 {
                                     logService.Info("Errored: " + onError.CreateReport());
                                     HandleError(onError, mapperService, replyTo, self, parent);
                                     disposable?.Dispose();
                                 }, onCompleted: ()
                                                                           =>
                                 {
                                     logService.Info("Completed.");
                                     // The shared progress is marked complete before the
                                     // completion message is built around it, so both the
                                     // requester and the parent receive the finished state.
                                     progress.MarkAsCompleted();
                                     BusSetBroadcastCompletedMessage response = new(progress);
                                     replyTo.Tell(response, self);
                                     parent.Tell(response, self);
                                     disposable?.Dispose();
                                 });
            }
            catch (Exception ex)
            {
                // Covers failures from request building, mapping or HandleAsync, all before any
                // subscription exists.
                HandleError(ex, mapperService, replyTo, self, parent);
                disposable?.Dispose();
            }
        });

        /// <summary>
        /// Busy only handles cancellation; it has no path back to Idle in this code.
        /// </summary>
        private void Busy(CancellationTokenSource cancellationTokenSource)
        {
            Receive<CancelMessage>((message)
                                      =>
            {
                cancellationTokenSource.Cancel();
            });
            // Any other IMessage, including a second request, is answered to its own Sender with
            // an InvalidStateMessage that names the message type.
            Receive<IMessage>(message => Sender.Tell(new InvalidStateMessage(message, nameof(Busy), $"Busy, no other action can be performed now. {message.GetType().Name}")));
        }
    }
}
