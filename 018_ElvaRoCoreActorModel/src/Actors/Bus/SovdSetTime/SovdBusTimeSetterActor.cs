using Akka.Actor;
using System;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages.Bus.SovdSetTime;
using ElvaRo.Core.Interfaces.Results;
using Sovd.Types.Interfaces;

namespace ElvaRo.Core.ActorModel.Actors.Bus.SovdSetTime;

/// <summary>
/// Sets the vehicle's clock over the given connection. The call takes no time value, only the
/// connection.
/// </summary>
internal class SovdBusTimeSetterActor : ProdComActorBase
{
    private readonly ISovdService sovdService;
    private readonly IMapperService mapperService;

    public SovdBusTimeSetterActor(ISovdService sovdService, IMapperService mapperService)
    {
        this.sovdService = sovdService;
        this.mapperService = mapperService;
    }

    protected override void PreStart()
    {
        Become(() => Idle());
    }

    private void Idle()
    {
        ReceiveAsync<SovdBusSetTimeMessage>(async message =>
        {
            // Create a progress object
            SingleProgress progress = new SingleProgress();

            // Store message info locally because it may be null at the exception
            var replyTo = message.ReplyTo;
            // Captured before the await, because Context is only valid inside the actor's own
            // processing.
            var parent = Context.Parent;
            var self = Self;

            try
            {
                // Send the initial progress
                replyTo.Tell(new SovdBusSetTimeProgressMessage(progress));

                // Do something
                await this.sovdService.SetTimeAsync(message.Connection)
                                      .ConfigureAwait(false);

                // 100% progress
                progress.UpdateProgress(100);

                // Send the final progress
                ISetTimeResult setTimeResult = new SetTimeResult
                {
                };
                // 100% progress with an empty result is sent before the completed message, which
                // keeps the same order as the other bus actors.
                replyTo.Tell(new SovdBusSetTimeProgressMessage(progress, setTimeResult));

                // Mark the final progress as completed
                progress.MarkAsCompleted();

                // Tell the sender the actor is done
                var completedMessage = new SovdBusSetTimeCompletedMessage(progress);
                replyTo.Tell(completedMessage);

                // Tell the parent
                if (replyTo != parent)
                {
                    // This avoids a duplicate completed message when the parent itself sent the
                    // request.
                    parent.Tell(completedMessage);
                }
            }
            catch (Exception ex)
            {
                // A failed set-time call skips all later progress and completion messages and goes
                // to the shared error handling.
                HandleError(ex, mapperService, replyTo, self, parent);
            }
        });
    }
}
