/*
 * Sends a J1587 set-normal-mode command for one node through the APCI+ service as an Akka actor,
 * then streams progress back and reports completion or failure. An Idle behaviour maps the node,
 * awaits the service's observable, switches to Busy and subscribes. Every response updates the
 * shared progress object and is forwarded to the requester. Responses may also carry a
 * login-status-unknown flag. These flags are collected and checked only when the stream completes,
 * and decide whether the outcome is a completion message or a LoginStatusUnknownException sent
 * through HandleError.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Threading;
using Akka.Actor;
using Microsoft.Extensions.DependencyInjection;
using ElvaRo.ApciPlusWrapper.Commands.BroadcastControl;
using ElvaRo.ApciPlusWrapper.Commands.BroadcastControl.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.SetEcuNormalMode.Tea2;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Bus.SetBroadcast;
using ElvaRo.Core.ActorModel.Messages.Bus.SetNodeNormalMode;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;

namespace ElvaRo.Core.ActorModel.Actors.Bus.SetNodeNormalMode
{
    internal class J1587BusSetNodeNormalModeSetterActor : ProdComActorBase
    {
        private readonly IApciPlusService apciPlusService;
        private readonly IMapperService mapperService;
        private readonly ILogService logService;
        /// <summary>
        /// Shared across requests of this actor instance; the callbacks update it and wrap it in
        /// each outgoing message.
        /// </summary>
        private readonly SingleProgress progress = new();

        /// <summary>
        /// Null dependencies are rejected at construction with ArgumentNullException.
        /// </summary>
        public J1587BusSetNodeNormalModeSetterActor([DisallowNull] IApciPlusService apciPlusService,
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
        /// Only Idle accepts J1587BusSetNodeNormalModeMessage, so the actor handles no request
        /// before PreStart.
        /// </summary>
        protected override void PreStart() => Become(Idle);

        private void Idle() => ReceiveAsync<J1587BusSetNodeNormalModeMessage>(async (message)
                                                                               =>
        {
            // The callbacks run outside the actor's message handling, so Self and the parent are
            // copied into locals that the closures capture.
            IActorRef replyTo = message.ReplyTo;
            IActorRef self = Self;
            IActorRef parent = Context.Parent;
            IDisposable? disposable = null;
            try
            {
                // Kept by Busy so a CancelMessage can cancel this one request.
                CancellationTokenSource cancellationToken = new();
                Tea2SetEcuNormalModeRequest request = new()
                {
                    Connection = message.Connection,
                    Node = mapperService.Map<ITea2Node>(message.Node)
                };

                IObservable<ITea2SetEcuNormalModeResponse> iobservable = await apciPlusService.HandleAsync(request, cancellationToken.Token);

                // Set after the await, so a failing HandleAsync leaves the actor in Idle for the
                // next request.
                Become(() => Busy(cancellationToken));

                // Collects only the flags that responses actually report; responses with no value
                // add nothing, so the list may stay empty.
                List<bool> isLoginStatusUnknown = [];

                disposable = iobservable.Subscribe(onNext: (onNext) =>
                                                   {
                                                       // An exception while handling one response becomes a
                                                       // progress message with the mapped exception; the
                                                       // subscription keeps running.
                                                       try
                                                       {
                                                           // Example: responses reporting true, nothing and
                                                           // false leave the list as [true, false].
                                                           if (onNext.LoginStatusUnknown.HasValue)
                                                           {
                                                               isLoginStatusUnknown.Add(onNext.LoginStatusUnknown.Value);
                                                           }
                                                           logService.Info($"Progress {onNext.Progress}");
                                                           progress.UpdateProgress(onNext.Progress);
                                                           replyTo.Tell(new BusSetNodeNormalModeProgressMessage(progress), self);
                                                       }
                                                       catch (Exception ex)
                                                       {
                                                           logService.Warn("Error " + ex.Message);
                                                           ProdComException prodComException = mapperService.Map<ProdComException>(ex);
                                                           replyTo.Tell(new BusSetNodeNormalModeProgressMessage(progress, prodComException), self);
                                                       }
                                                   }, onError: (onError)
                                                                        =>
                                 {
                                     // Stream errors are logged with the exception report and
                                     // passed to HandleError with both the requester and the
                                     // parent.
                                     logService.Error("Errored: " + onError.CreateReport());
                                     HandleError(onError, mapperService, replyTo, self, parent);
                                     disposable?.Dispose();
                                 }, onCompleted: ()
                                                                           =>
                                 {
                                     // With the list [true, false] this branch is taken and no
                                     // completion message is sent. An empty list or an all-false
                                     // list completes normally.
                                     if (isLoginStatusUnknown.Exists(x => x == true))
                                     {
                                         // The exception carries message.NodeId, read from the
                                         // original request held by the closure.
                                         LoginStatusUnknownException ex = new(message.NodeId);
                                         logService.Error("Errored: " + ex.CreateReport());
                                         HandleError(ex, mapperService, replyTo, self, parent);
                                     }
                                     else
                                     {
                                         logService.Info("Completed.");
                                         progress.MarkAsCompleted();
                                         BusSetNodeNormalModeCompletedMessage response = new(progress);
                                         replyTo.Tell(response, self);
                                         parent.Tell(response, self);
                                     }

                                     // Runs on both branches. It is skipped if completion arrives
                                     // synchronously during Subscribe, while disposable is still
                                     // null.
                                     disposable?.Dispose();
                                 });
            }
            catch (Exception ex)
            {
                // Covers failures before the subscription exists: mapping, request building or
                // HandleAsync.
                logService.Error("Errored: " + ex.CreateReport());
                HandleError(ex, mapperService, replyTo, self, parent);
                disposable?.Dispose();
            }
        });

        /// <summary>
        /// This code has no Become back to Idle, so Busy stays active after completion or error.
        /// </summary>
        private void Busy(CancellationTokenSource cancellationTokenSource)
        {
            Receive<CancelMessage>((message)
                                      =>
            {
                cancellationTokenSource.Cancel();
            });
            // Every other IMessage gets an InvalidStateMessage sent to its Sender, naming the
            // rejected message type.
            Receive<IMessage>(message => Sender.Tell(new InvalidStateMessage(message, nameof(Busy), $"Busy, no other action can be performed now. {message.GetType().Name}")));
        }
    }
}
