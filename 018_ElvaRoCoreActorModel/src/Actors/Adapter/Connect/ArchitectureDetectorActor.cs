/*
 * Runs an architecture detection on an adapter through the APCI-plus service, sends progress to
 * the requester and finishes with the collected connection informations or an error. The actor
 * starts in Idle, and a DetectArchitectureMessage switches it to Busy, which holds that request's
 * cancellation source. The observable callbacks reply through the captured replyTo and self,
 * because Akka's Self and Sender are only valid inside the actor's own handlers. Each outcome ends
 * by telling the actor a private DetectionEndedMessage, which returns it to Idle. If the collected
 * list meets the IsNullOrEmpty check on completion, a VOCOM2 adapter is probed for SOVD, and any
 * SOVD endpoint found is reported instead.
 */
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Commands.Architecture;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.Connect;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.ValueObjects;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.AdapterAggregate.Vocom2;
using ElvaRo.SharedKernel.Exceptions;
using Sovd.Types.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ElvaRo.Core.Interfaces;
using IAdapter = ElvaRo.Core.ValueObjects.AdapterAggregate.IAdapter;

namespace ElvaRo.Core.ActorModel.Actors.Adapter.Connect;

/// <summary>
/// Handles one detection at a time and rejects other messages until that detection ends.
/// </summary>
internal class ArchitectureDetectorActor : ProdComActorBase
{
    #region Private Fields

    private readonly IApciPlusService apciPlusService;
    private readonly IMapperService mapperService;
    private readonly IConnectorService connectorService;
    private readonly ILogService logService;
    /// <summary>
    /// Used only to probe a VOCOM2 adapter's IP address for SOVD.
    /// </summary>
    private readonly ISovdService sovdService;

    #endregion

    #region public ctors

    public ArchitectureDetectorActor(IApciPlusService apciPlusService, IMapperService mapperService, IConnectorService connectorService, ILogService logService, ISovdService sovdService)
    {
        ArgumentNullException.ThrowIfNull(apciPlusService);
        ArgumentNullException.ThrowIfNull(mapperService);
        ArgumentNullException.ThrowIfNull(connectorService);
        ArgumentNullException.ThrowIfNull(logService);
        ArgumentNullException.ThrowIfNull(sovdService);

        this.apciPlusService = apciPlusService;
        this.mapperService = mapperService;
        this.connectorService = connectorService;
        this.logService = logService;
        this.sovdService = sovdService;

        // Registers the Idle handlers, so the first message the actor accepts is
        // DetectArchitectureMessage.
        Become(Idle);
    }

    #endregion

    #region Methods to handle the 'Behaviors'

    private void Idle()
    {
        ReceiveAsync<DetectArchitectureMessage>(async message =>
        {
            // A new source is created for each request and passed to Busy, so a CancelMessage can
            // cancel the token given to HandleAsync.
            var architectureRequestCts = new CancellationTokenSource();
            // The behavior switches before the first await, so messages that arrive while the
            // request runs reach the Busy handlers.
            Become(() => Busy(architectureRequestCts));

            var replyTo = message.ReplyTo;
            var self = Self;

            // One progress object is shared by all three callbacks and by the catch block, so
            // every reply carries the same state.
            var singleProgress = new SingleProgress();
            try
            {
                // Tester addresses are reset before each detection starts.
                this.connectorService.ResetTesterAddresses();
                var architectureRequest = CreateArchitectureRequest(message.Adapter);

                // Collects entries from every progress notification, because results arrive spread
                // across several onNext calls.
                var connectionInformations = new List<IConnectionInformation>();

                var architectureRequestObservable = await this.apciPlusService.HandleAsync<IArchitectureResponse>(architectureRequest, architectureRequestCts.Token);
                // Declared before Subscribe so the callbacks can dispose of it. It is still null
                // if a callback runs during Subscribe itself, hence the null-conditional calls.
                IDisposable? architectureRequestDisposable = null;
                
                architectureRequestDisposable = architectureRequestObservable.Subscribe(
                    onNext: onNext => {
                        try
                        {
                            // A notification that fails to map or report is logged as a warning
                            // and skipped, and the subscription keeps running.
                            var result = this.mapperService.Map<Core.Interfaces.Results.IConnectResult>(onNext);

                            this.logService.Info($"ArchitectureRequest Progress: {result.Progress}");

                            singleProgress.UpdateProgress(result.Progress);

                            if(result.AllConnectionInformations.Any())
                                connectionInformations.AddRange(result.AllConnectionInformations);

                            replyTo.Tell(new DetectArchitectureProgressMessage(singleProgress), self);
                        }
                        catch(Exception exception)
                        {
                            this.logService.Warn("Error when receiving ArchitectureRequest Progress: " + Environment.NewLine + exception.CreateReport());
                        }
                    },
                    onError: onError =>
                    {
                        this.logService.Info("ArchitectureRequest Errored.");

                        singleProgress.MarkAsErrored();
                        var mappedException = this.mapperService.Map<ExceptionBase>(onError);

                        this.logService.Error(onError.CreateReport());
                        var message = new ErroredMessage(mappedException, singleProgress);
                        replyTo.Tell(message, self);

                        // The ended message is sent after the error reply, so the actor returns to
                        // Idle only once the requester has been told.
                        architectureRequestDisposable?.Dispose();
                        self.Tell(DetectionEndedMessage.Instance, self);
                    },
                    onCompleted: async () =>
                    {
                        this.logService.Info("ArchitectureRequest Completed.");

                        // Drops duplicates that several notifications reported, using the equality
                        // defined by IConnectionInformation.
                        connectionInformations = connectionInformations.Distinct().ToList();
                        
                        if (connectionInformations.IsNullOrEmpty(CheckForValidConnectionInformationOnly()))
                        {
                            var wasSovdDetectedOnVocom = await WasSovdDetectedOnVocom(message.Adapter);
                            if (wasSovdDetectedOnVocom)
                            {
                                // The cast holds because WasSovdDetectedOnVocom returns true only
                                // for an IVocom2Adapter.
                                var vocom2Adapter = (IVocom2Adapter)message.Adapter;
                                this.logService.Info("SOVD detected on VOCOM2 adapter, cancelling architecture detection.");
                                singleProgress.MarkAsCompleted();
                                message.ReplyTo.Tell(new DetectArchitectureCompletedMessage(singleProgress, [new SovdConnectionInformation(null, vocom2Adapter.IpAddress, $"http://{vocom2Adapter.IpAddress}:7690/v1")]));
                                self.Tell(DetectionEndedMessage.Instance, self);
                                // Returning here skips the normal completion reply, so the
                                // requester receives only the SOVD result.
                                return;
                            }
                        }

                        singleProgress.MarkAsCompleted();
                        replyTo.Tell(new DetectArchitectureCompletedMessage(singleProgress, connectionInformations), self);

                        architectureRequestDisposable?.Dispose();
                        self.Tell(DetectionEndedMessage.Instance, self);
                    });
            }
            catch(Exception exception)
            {
                // Catches failures raised before or while subscribing, such as in the reset, the
                // request mapping or HandleAsync. It still sends the ended message so the actor
                // leaves Busy.
                var mappedException = this.mapperService.Map<ProdComException>(exception);
                replyTo.Tell(new ErroredMessage(mappedException, singleProgress), self);
                self.Tell(DetectionEndedMessage.Instance, self);
            }
        });
    }

    private void Busy(CancellationTokenSource architectureRequestCts)
    {
        Receive<CancelMessage>(message =>
        {
            // Cancels the token of the running request. The actor stays Busy until a callback
            // sends DetectionEndedMessage.
            architectureRequestCts?.Cancel();
        });

        Receive<DetectionEndedMessage>(message =>
        {
            Become(Idle);
        });

        Receive<IMessage>(message =>
        {
            // Any other IMessage, including a second DetectArchitectureMessage, is answered with
            // an InvalidStateMessage to its sender.
            Sender.Tell(new InvalidStateMessage(message, "Busy", $"DetectingArchitecture, no other action can be performed now. " + message.GetType().Name));
        });
    }

    private ArchitectureRequest CreateArchitectureRequest(IAdapter adapter)
    {
        // Requests auto baud-rate detection and parallel execution on both the external and
        // internal bus CAN IDs.
        return new ArchitectureRequest()
        {
            Adapter = this.mapperService.Map<ElvaRo.ApciPlusWrapper.Domain.IAdapter>(adapter),
            AutoBaude = true,             
            ParallelExecution = true,            
            CanIds = new List<uint>() { TorronixCanIds.ExternalBus, TorronixCanIds.InternalBus },
            Properties = ArchitectureRequestProperties.DoNothing
        };
    }

    #endregion

    private async Task<bool> WasSovdDetectedOnVocom(IAdapter adapter)
    {
        try
        {
            // SOVD is probed only on VOCOM2 adapters. Any other adapter counts as not detected.
            if (adapter is not IVocom2Adapter vocom2Adapter)
            {
                this.logService.Warn("SOVD detection skipped, adapter is not VOCOM2.");
                return false;
            }

            return await this.sovdService.DetectSovd(vocom2Adapter.IpAddress);
        }
        catch (Exception e)
        {
            this.logService.Warn("SOVD detection failed, continuing with architecture detection: " + e.CreateReport());
            return false;
        }
    }

    private static Predicate<IConnectionInformation> CheckForValidConnectionInformationOnly()
    {
        // Matches null entries and ISO 13400 connection informations. IsNullOrEmpty applies it to
        // the completed list.
        return connectionInformation => connectionInformation == null ||
        connectionInformation is IIso13400ConnectionInformation;
    }

    /// <summary>
    /// Private, so only this actor's own callbacks and catch block can end a detection. A single
    /// shared instance is enough because it carries no data.
    /// </summary>
    private sealed class DetectionEndedMessage
    {
        public static readonly DetectionEndedMessage Instance = new();
    }
}
