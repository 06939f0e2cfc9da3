/*
 * Downloads concepts once, on request. In Idle, a ProdComLoadConceptsMessage creates a concept
 * service for the message's connectivity. Unless concepts are already downloaded, the actor
 * switches to Busy, sends a progress message and awaits the download. Busy answers any other
 * IMessage with an InvalidStateMessage. Whatever the outcome, the requester gets a completion
 * message carrying the same progress object.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.ProdCom.DownloadMetadata;
using ElvaRo.Core.ActorModel.Messages.ProdCom.LoadConcepts;
using ElvaRo.Core.Interfaces;
using Stopwatch = System.Diagnostics.Stopwatch;

namespace ElvaRo.Core.ActorModel.Actors.ProdCom.LoadConcepts;

internal class ProdComLoadConceptsActor : ProdComActorBase
{
    private readonly IConceptServiceFactory conceptServiceFactory;
    private readonly ILogService logService;

    public ProdComLoadConceptsActor(
        [DisallowNull]IConceptServiceFactory conceptServiceFactory,
        [DisallowNull]ILogService logService)
    {
        ArgumentNullException.ThrowIfNull(conceptServiceFactory);
        ArgumentNullException.ThrowIfNull(logService);
        
        this.conceptServiceFactory = conceptServiceFactory;
        this.logService = logService;
    }

    protected override void PreStart()
    {
        Become(Idle);
    }

    private void Idle()
    {
        ReceiveAsync<ProdComLoadConceptsMessage>(LoadConceptsAsync);
    }

    private void Busy()
    {
        Receive<IMessage>(message =>
        {
            Sender.Tell(new InvalidStateMessage(message, "Busy", $"LoadingConcepts, no other action can be performed now. {message.GetType().Name}"));
        });
    }

    private async Task LoadConceptsAsync(ProdComLoadConceptsMessage message)
    {
        logService.Info("Started.");
        var stopwatch = Stopwatch.StartNew();

        var progress = new SingleProgress();
        // Sender is read once here, so the progress reply and the completion reply in the finally
        // block go to the same requester.
        var requestor = Sender;

        try
        {
            var conceptService = conceptServiceFactory.CreateConceptService(message.InternetConnectivity);

            logService.Debug($"ConceptsDownloadState.HasConceptsDownloaded status is: {conceptService.AreConceptsDownloaded}");
            if (conceptService.AreConceptsDownloaded)
            {
                logService.Info("ConceptsDownloadState.HasConceptsDownloaded status is true. Download will not happen.");
                // The return still runs the finally block, so the requester gets a completion
                // message even though no download took place and the actor is stopping.
                Self.Tell(PoisonPill.Instance);
                return;
            }

            logService.Info("ConceptsDownloadState.HasConceptsDownloaded status is false. Continue with the download..");

            Become(Busy);
            requestor.Tell(new ProdComLoadConceptsProgressMessage(progress));
            await conceptService.DownloadConcepts(message.UserLanguage, message.ChassisIdentifier);

            Become(Idle);
        }
        catch (Exception exception)
        {
            // A failed download is only logged. The actor goes back to Idle and can take another
            // load request.
            logService.Warn($"Error while downloading concepts: {exception.CreateReport()}");
            Become(Idle);
        }
        finally
        {
            // This runs on success, failure and the early return alike, so each handled request
            // ends with the progress marked complete and a completion reply.
            progress.MarkAsCompleted();
            requestor.Tell(new ProdComLoadConceptsCompletedMessage(progress));

            logService.Info($"Finished. Total time taken: {stopwatch.Elapsed}");
        }
    }
}
