/*
 * Opens a SOVD connection for a bus connect request by fetching an access token, optionally tied
 * to a vehicle's chassis series and number, and reports the outcome. The Idle handler calls
 * Connect, which builds the query, gets the token from the SOVD service and rejects empty tokens,
 * then wraps the result in a completed message. Both the requester and the parent receive either
 * the completed message or an errored message carrying the mapped exception.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Akka.Actor;
using Akka.Event;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Bus.Connect;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.SovdAggregate;
using ElvaRo.SharedKernel.Exceptions;
using Sovd.Types.Interfaces;

namespace ElvaRo.Core.ActorModel.Actors.Bus.Connect;

internal class SovdBusConnectorActor : ProdComActorBase
{
    private readonly ISovdService sovdService;
    private readonly IMapperService mapperService;
    private readonly ILogService logService;

    public SovdBusConnectorActor(
        [DisallowNull] ISovdService sovdService,
        [DisallowNull] IMapperService mapperService,
        [DisallowNull] ILogService logService)
    {
        // All three services are required; a null one fails construction with
        // ArgumentNullException.
        ArgumentNullException.ThrowIfNull(sovdService, nameof(sovdService));
        ArgumentNullException.ThrowIfNull(mapperService, nameof(mapperService));
        ArgumentNullException.ThrowIfNull(logService, nameof(logService));
        this.sovdService = sovdService;
        this.mapperService = mapperService;
        this.logService = logService;
    }

    protected override void PreStart()
    {
        Become(Idle);
    }

    private void Idle()
    {
        ReceiveAsync<BusConnectMessageBase<ISovdConnectionInformation>>(async message =>
        {
            // A new progress object is made for each message, so each connect attempt reports its
            // own state from the start.
            var progress = new SingleProgress();

            try
            {
                logService.Info(
                    $"Received {nameof(BusConnectMessageBase<ISovdConnectionInformation>)}: " +
                    $"{nameof(message.ConnectionInformation)}.{nameof(message.ConnectionInformation.AccessUrl)}=" +
                    $"{message.ConnectionInformation.AccessUrl}");

                var sovdConnection = await Connect(message.ConnectionInformation);

                logService.Info($"SOVD token acquired for {message.ConnectionInformation.AccessUrl}");

                progress.MarkAsCompleted();
                var completedMessage = new SovdBusConnectCompletedMessage(
                    message.ConnectionInformation, progress, Context.Parent, sovdConnection);
                // The completed message, which also names the parent, goes to both the requester
                // and the parent.
                message.ReplyTo.Tell(completedMessage, Self);
                Context.Parent.Tell(completedMessage, Self);
            }
            catch (Exception ex)
            {
                // Any failure lands here, including an empty token rejected by ValidateSovdToken,
                // and is mapped to an ExceptionBase for the errored message.
                progress.MarkAsErrored();

                logService.Warn(
                    $"SOVD connection failed for {message.ConnectionInformation.AccessUrl}: {ex.Message}");

                var erroredMessage = new ErroredMessage(mapperService.Map<ExceptionBase>(ex), progress);
                message.ReplyTo.Tell(erroredMessage, Self);
                Context.Parent.Tell(erroredMessage, Self);
            }
        });
    }

    private void Busy()
    {
    }

    private void Completed()
    {
    }

    private async Task<SovdConnection> Connect(ISovdConnectionInformation sovdConnectionInformation)
    {
        // With a chassis identifier the query is series=<Series>&number=<Number>; without one the
        // token is requested with an empty query.
        var query = sovdConnectionInformation.ChassisIdentifier is not null
            ? $"series={sovdConnectionInformation.ChassisIdentifier.Series}&number={sovdConnectionInformation.ChassisIdentifier.Number}"
            : string.Empty;

        ISovdToken sovdToken = await sovdService.GetTokenAsync(query);

        ValidateSovdToken(sovdToken);

        return new SovdConnection
        {
            ChassisIdentifier = sovdConnectionInformation.ChassisIdentifier,
            SovdToken = sovdToken,
            AccessUrl = sovdConnectionInformation.AccessUrl
        };
    }

    private static void ValidateSovdToken(ISovdToken? sovdToken)
    {
        // A null token, or one whose AccessToken is empty or whitespace, is treated as
        // unauthorized.
        if (sovdToken is null || string.IsNullOrWhiteSpace(sovdToken.AccessToken))
        {
            throw new SovdUnauthorizedException();
        }
    }
}
