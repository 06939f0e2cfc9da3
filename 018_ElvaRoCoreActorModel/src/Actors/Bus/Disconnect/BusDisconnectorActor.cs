using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Bus.Disconnect;

namespace ElvaRo.Core.ActorModel.Actors.Bus.Disconnect
{
    /// <summary>
    /// Generic actor responsible for disconnecting a bus connection for a specific adapter type.
    /// This actor is adapter-agnostic and works with any connection type implementing IDisposable.
    /// </summary>
    /// <typeparam name="TConnection">The type of connection managed by this actor (must implement IDisposable)</typeparam>
    internal class BusDisconnectorActor<TConnection> : ProdComActorBase where TConnection : IDisposable
    {
        private readonly IMapperService mapperService;

        /// <summary>
        /// Initializes a new instance of the BusDisconnectorActor class.
        /// </summary>
        /// <param name="mapperService">The mapper service for error handling</param>
        public BusDisconnectorActor(IMapperService mapperService)
        {
            ArgumentNullException.ThrowIfNull(mapperService);

            this.mapperService = mapperService;

            // The actor starts in Connected, the only state that handles a disconnect message.
            Become(() => Connected());
        }

        private void Connected()
        {
            Receive<BusDisconnectMessage<TConnection>>(message =>
            {
                // The state switches before Dispose, so a second disconnect message arriving
                // during release is not handled.
                Become(() => Disconnecting());

                var singleProgress = new SingleProgress();
                // The initial progress is sent before Dispose, so the requester sees the
                // disconnect start even if it fails.
                message.ReplyTo.Tell(new BusDisconnectProgressMessage(singleProgress));

                try
                {
                    message.Connection.Dispose();
                    Complete(message, singleProgress);
                }
                catch (Exception) when (IsAdapterUnreachable(message.Connection))
                {
                    // The adapter may have been physically removed (unplugged/power off),
                    // so releasing the connection fails. Treat this as an idempotent
                    // successful disconnect since the resource is already unreachable.
                    Complete(message, singleProgress);
                }
                catch (Exception ex)
                {
                    // On a real failure the actor goes back to Connected, so the disconnect can be
                    // retried with a new message.
                    Become(() => Connected());

                    // Update progress with error
                    singleProgress.MarkAsErrored();
                    var errorMessage = new ErroredMessage(mapperService.Map<Core.Exceptions.ProdComException>(ex), singleProgress);

                    // Send error message
                    message.ReplyTo.Tell(errorMessage);
                    Context.Parent.Tell(errorMessage);
                }
            });
        }

        private void Complete(BusDisconnectMessage<TConnection> message, SingleProgress singleProgress)
        {
            singleProgress.MarkAsCompleted();
            var completedMessage = new BusDisconnectCompletedMessage(singleProgress);
            // Disconnected handles no messages, so any disconnect request after success goes
            // unhandled.
            Become(() => Disconnected());

            message.ReplyTo.Tell(completedMessage);

            // The parent is notified separately only when it is not the requester, which avoids a
            // duplicate completion message.
            if (!message.ReplyTo.Equals(Context.Parent))
            {
                Context.Parent.Tell(completedMessage);
            }
        }

        /// <summary>
        /// Determines whether the given connection refers to an adapter that is no longer
        /// reachable, meaning the device has been removed. In this scenario the low-level
        /// release of the connection may fail, but the high-level intent (not being
        /// connected) is already satisfied.
        /// </summary>
        /// <param name="connection">The connection to check.</param>
        /// <returns>True if the adapter is unreachable; false otherwise.</returns>
        private static bool IsAdapterUnreachable(TConnection connection)
        {
            // Only IConnection instances on an RP1210 adapter can be judged unplugged; every other
            // connection returns false and keeps its error.
            if (connection is not IConnection prodComConnection)
            {
                return false;
            }

            if (prodComConnection.Adapter is not IRp1210Adapter rp1210Adapter)
            {
                return false;
            }

            try
            {
                // An adapter that reports not connected is taken as removed, so the Dispose
                // failure is ignored.
                return !rp1210Adapter.IsConnected(prodComConnection);
            }
            catch (Exception)
            {
                // If we cannot even query connectivity, assume the adapter is gone.
                return true;
            }
        }

        private void Disconnecting()
        {
            // Transition state: actor is disconnecting, waiting for completion
        }

        private void Disconnected()
        {
            // Terminal state: actor has completed disconnection and is ready to stop
        }
    }
}
