/*
 * Answers a certificate-status request on a SOVD connection. It sends an initial progress to the
 * requester, awaits the status from the SOVD service, then sends a 100 percent progress carrying
 * the result, followed by a completed message to the requester and to the parent. Any exception
 * goes to HandleError with the mapper service.
 */
using System;
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages.Bus.SovdCertificateStatus;
using ElvaRo.Core.Interfaces.Results;
using Sovd.Types.Interfaces;

namespace ElvaRo.Core.ActorModel.Actors.Bus.SovdCertificateStatus;

internal class SovdBusCertificateStatusActor : ProdComActorBase
{
    private readonly ISovdService sovdService;
    private readonly IMapperService mapperService;

    public SovdBusCertificateStatusActor(
            ISovdService sovdService,
            IMapperService mapperService)
        : base()
    {
        this.sovdService = sovdService;
        this.mapperService = mapperService;
    }

    protected override void PreStart()
    {
        // Idle is installed as the behavior when the actor starts and is not replaced here, so
        // every request is handled the same way.
        Become(Idle);
    }

    private void Idle() =>
        ReceiveAsync<SovdBusCertificateStatusMessage>(async message =>
        {
            var progress = new SingleProgress();
            var receiver = message.ReplyTo;
            // Parent and Self are read before the await because the continuation runs with
            // ConfigureAwait(false) and may be outside the actor's context, where Context cannot
            // be used.
            var parent = Context.Parent;
            var self = Context.Self;

            try
            {
                receiver.Tell(new SovdBusCertificateStatusProgressMessage(progress));

                var certificateStatus = await sovdService
                    .GetCertificateStatusAsync(message.Connection)
                    .ConfigureAwait(false);

                progress.UpdateProgress(100U);

                var result = new CertificateStatusResult
                {
                    CertStatusInfo = certificateStatus,
                };

                receiver.Tell(new SovdBusCertificateStatusProgressMessage(progress, result));

                progress.MarkAsCompleted();
                var completedMessage = new SovdBusCertificateStatusCompletedMessage(progress);
                receiver.Tell(completedMessage);
                // When the requester is the parent itself, it receives the completed message only
                // once.
                if (receiver != parent)
                {
                    parent.Tell(completedMessage);
                }
            }
            catch (Exception ex)
            {
                HandleError(ex, mapperService, receiver, self, parent);
            }
        });
}
