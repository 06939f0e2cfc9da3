/*
 * Handles each SovdBusSetWellKnownFactoryMessage as one request. It first sends an initial
 * progress message to the message's ReplyTo, then awaits the service call with the message's
 * connection and config URL. After that it sends a 100% progress message with an empty result, and
 * finally a completed message. The parent also gets the completed message unless it is the
 * requester itself. An exception from any of these steps goes to the base class's HandleError,
 * together with the captured reply target, self and parent.
 */
using Akka.Actor;
using System;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages.Bus.SovdSetWellKnownFactory;
using ElvaRo.Core.Interfaces.Results;
using Sovd.Types.Interfaces;

namespace ElvaRo.Core.ActorModel.Actors.Bus.SovdSetWellKnownFactory;

internal class SovdBusWellKnownFactorySetterActor : ProdComActorBase
{
    private readonly ISovdService sovdService;
    private readonly IMapperService mapperService;

    public SovdBusWellKnownFactorySetterActor(ISovdService sovdService, IMapperService mapperService)
    {
        this.sovdService = sovdService;
        this.mapperService = mapperService;
    }

    protected override void PreStart()
    {
        // Idle is the only behavior this class installs, so every request is handled by its
        // handler.
        Become(() => Idle());
    }

    private void Idle()
    {
        ReceiveAsync<SovdBusSetWellKnownFactoryMessage>(async message =>
        {
            // Create a progress object
            SingleProgress progress = new SingleProgress();

            // Store message info locally because it may be null at the exception
            var replyTo = message.ReplyTo;
            // Context.Parent and Self are read before the await so the catch block can still use
            // them after the asynchronous call.
            var parent = Context.Parent;
            var self = Self;

            try
            {
                // Send the initial progress
                replyTo.Tell(new SovdBusSetWellKnownFactoryProgressMessage(progress));

                // Do something
                await this.sovdService.SetWellKnownFactoryAsync(message.Connection, message.WellKnownConfigUrl)
                                      .ConfigureAwait(false);

                // 100% progress
                progress.UpdateProgress(100);

                // Send the final progress
                ISetWellKnownFactoryResult setWellKnownFactoryResult = new SetWellKnownFactoryResult
                {
                };
                // Only this final progress message carries a result object; the completed message
                // that follows carries just the progress.
                replyTo.Tell(new SovdBusSetWellKnownFactoryProgressMessage(progress, setWellKnownFactoryResult));

                // Mark the final progress as completed
                progress.MarkAsCompleted();

                // Tell the sender the actor is done
                var completedMessage = new SovdBusSetWellKnownFactoryCompletedMessage(progress);
                replyTo.Tell(completedMessage);

                // Tell the parent
                if (replyTo != parent)
                {
                    // When replyTo is the parent, it has already received the completed message
                    // above, so this check stops a duplicate.
                    parent.Tell(completedMessage);
                }
            }
            catch (Exception ex)
            {
                HandleError(ex, mapperService, replyTo, self, parent);
            }
        });
    }
}
