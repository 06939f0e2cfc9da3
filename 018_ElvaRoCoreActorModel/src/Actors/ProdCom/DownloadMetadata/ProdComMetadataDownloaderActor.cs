/*
 * Runs one metadata download per request and reports its progress to the requester. In Idle, a
 * download message switches the actor to Busy and sends an initial progress message. It then
 * builds a metadata service for the requested connectivity and awaits the download. When the
 * download finishes, a completion message goes back and the actor returns to Idle. While Busy,
 * every IMessage is rejected, and failures are logged and passed to HandleError with the captured
 * sender and self.
 */
using System;
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.ProdCom.DownloadMetadata;
using ElvaRo.Core.Interfaces;
using ProdComOnline.Types;

namespace ElvaRo.Core.ActorModel.Actors.ProdCom.DownloadMetadata;

/// <summary>
/// Actor responsible for downloading metadata from the backend
/// </summary>
internal class ProdComMetadataDownloaderActor : ProdComActorBase
{
    private readonly IMetadataServiceFactory metadataServiceFactory;
    private readonly IMapperService mapperService;
    private readonly ILogService logger;

    public ProdComMetadataDownloaderActor(
        IMetadataServiceFactory metadataServiceFactory,
        IMapperService mapperService,
        ILogService logger)
    {
        ArgumentNullException.ThrowIfNull(metadataServiceFactory);
        ArgumentNullException.ThrowIfNull(mapperService);
        ArgumentNullException.ThrowIfNull(logger);

        this.metadataServiceFactory = metadataServiceFactory;
        this.mapperService = mapperService;
        this.logger = logger;
    }

    protected override void PreStart()
    {
        Become(Idle);
    }

    private void Idle()
    {
        ReceiveAsync<ProdComDownloadMetadataMessage>(async message =>
        {
            // The sender is kept in a local so the same reply target is used after the await and
            // inside the catch block.
            var parentActor = Sender;
            // One progress object covers the whole request: it is sent unfinished first, then
            // marked completed, or handed to HandleError on failure.
            var progress = new SingleProgress();
            try
            {
                // Switching before the first reply means any further IMessage is answered with an
                // InvalidStateMessage instead of starting a second download.
                Become(Busy);
                parentActor.Tell(new ProdComDownloadMetadataProgressMessage(progress));

                var metadataService =
                    metadataServiceFactory
                        .CreateMetadataService(message.InternetConnectivity);

                await metadataService.DownloadMetadata(message.ProductInformation, message.Nodes);

                progress.MarkAsCompleted();
                parentActor.Tell(new ProdComDownloadMetadataCompletedMessage(progress));
                Become(Idle);
            }
            catch (Exception e)
            {
                logger.Error(e.CreateReport());
                var thisReference = Self;
                HandleError(progress, e, mapperService, parentActor, thisReference);
            }
        });

        // This is registered after the ReceiveAsync handler, so a download message matches that
        // handler first and any other IMessage is rejected.
        Receive<IMessage>(Unhandled);
    }

    private void Busy()
    {
        // While Busy, each IMessage gets a reply to its own sender naming the message type.
        Receive<IMessage>(message =>
        {
            Sender.Tell(new InvalidStateMessage(message,
                nameof(Busy),
                $"Downloading Metadata, no other action can be performed now. {message.GetType().Name}"));
        });
    }

    private void Unhandled(IMessage message)
    {
        Sender.Tell(new InvalidStateMessage(message,
            nameof(Busy),
            $"Ready to Download Metadata, no other action can be performed now. {message.GetType().Name}"));
    }
}
