/*
 * Drives a vehicle connection as an actor state machine: NotConnected → Connecting → Connected →
 * ListingNodes → IdentifyingProduct → optionally DownloadingMetadata, with Disconnecting reached
 * on errors or cancellation. A connect request fans out a connect message to every adapter actor
 * and, at the same time, starts concept loading on a child worker. Once all adapters report
 * completion, node listing, product identification and metadata download run in sequence on other
 * child workers. Every worker and adapter reports progress into one shared composite keyed by
 * actor reference, and each update is pushed to the caller's observer. The parent and observer are
 * told the connection is complete only when every tracked entry has finished.
 */
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Akka.Actor;
using AutoMapper;
using ElvaRo.Core.ActorModel.Actors.ProdCom.Disconnect;
using ElvaRo.Core.ActorModel.Actors.ProdCom.DownloadMetadata;
using ElvaRo.Core.ActorModel.Actors.ProdCom.IdentifyProduct;
using ElvaRo.Core.ActorModel.Actors.ProdCom.ListNodes;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.Connect;
using ElvaRo.Core.ActorModel.Messages.Adapter.ListNodes;
using ElvaRo.Core.ActorModel.Messages.ProdCom.Connect;
using ElvaRo.Core.ActorModel.Messages.ProdCom.Disconnect;
using ElvaRo.Core.ActorModel.Messages.ProdCom.DownloadMetadata;
using ElvaRo.Core.ActorModel.Messages.ProdCom.IdentifyProduct;
using ElvaRo.Core.ActorModel.Messages.ProdCom.ListNodes;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.AdapterAggregate;
using ElvaRo.Core.ValueObjects.AdapterAggregate.GenericRp1210;
using ElvaRo.Core.ValueObjects.AdapterAggregate.Sovd;
using ElvaRo.Core.ValueObjects.AdapterAggregate.Vocom2;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ActorModel.Actors.ProdCom.LoadConcepts;
using ElvaRo.Core.ActorModel.Messages.ProdCom.LoadConcepts;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Actors.ProdCom.Connect;

/// <summary>
/// This actors manage the connection with the vehicle
/// The connection process is divided in steps. The actor will proceed to the next step only when
/// the previous was completed.
///
///
/// STEP 1: Connect to physical device
/// STEP 1.1: list all available nodes
/// STEP 2: Identify product getting the chassis ID of the ECU
/// STEP 3: load all metadata from platom web service
/// 
/// 
///                                  ┌───────────────┐                                                                
///                                  │               │                                                                
///                                  │  STEP 1       │                                                                
///                                  │  Connect      │                                                                
///                                  │               │                                                                
///                                  └───────┬───────┘                                                                
///                                          │                                                                        
///                                          │                                                                        
///                                          │                                                                        
///                                          ▼                                                                        
///                                  ┌───────────────┐                                                                
///                                  │  STEP 1.1     │                                                                
///                                  │  List Nodes   │                                                                
///                                  │               │                                                                
///                                  └───────┬───────┘                                                                
///                                          │                                                                        
///                                          │              ┌─────────────────────┐                                            
///                                          │              │STEP 2               │                                            
///                                          │              │IdentifyProduct      │                                            
///                                          │              │Get chassis ID       │                                            
///                                          ▼              └──────────┬──────────┘                                            
///                                  ┌───────────────┐                 │                                                       
///                                  │               │                 │                                                       
///                                  │  STEP 3       │      ┌──────────┴──────────────────────┐                                
///                                  │  Load concepts│      │                                 │                                
///                                  │               │      │                                 │                                
///                                  └───────┬───────┘      │                                 │                                
///                                          │              │                                 │                                
///                                          │              │                                 │                                
///                                          │              ▼                                 │                                
///                                          │       ┌───────────────┐                        │                                
///      ──────────────────────────          └──────►│               │                        │                                
///      Platom free standing mode                   │ STEP 4.1      │                        │                                
///      ──────────────────────────                  │ List nodes    │                        │                                
///                                                  │ Again after int│                       │                                
///                                                  │  connectivity │                        │                                
///                                                  │               │                        │                                
///                                                  └───────┬───────┘                        │                                
///                                                          │                                │                                
///                                                          │                                │                                
///                                          ┌───────        ▼                     ┌──────────┴──────────────────┐             
///      ──────────────────────────          └──────►│               │            │                             │             
///      Platom connected mode                       │ STEP 4.2      │            │  STEP 5                     │             
///      ──────────────────────────                  │ Download      │            │  Done? return response      │             
///                   (If node ECU                   │ meta data     │            │                             │             
///                   name exist)                    │               │            │                             │             
///                                                  └──────────┬────┘            └─────────────────────────────┘             
///                                                          │                                │                             
///                                                          │                                │                             
///                                                          │                                │                             
///                                                          │                                │                             
///                                                          │                                │                             
///                                                          └─────────────┬──────────────────┘                             
///                                                                        │                                                
///                                                                        │                                                
///                                                                        │                                                
///                                                                        │                                                
///                                                                        │                                                
///                                                                        │                                                
///                                                                        │                                                
///                                                                        ▼                                                
///                                                             ┌──────────────────────┐                                    
///                                                             │                      │                                    
///                                                             │ STEP 5               │                                    
///                                                             │ Done? return response│                                    
///                                                             │                      │                                    
///                                                             └──────────────────────┘                                    
/// 
/// 
/// 
/// <para>Which behavior should be used, based on CurrentTime and chassis information</para>
/// <para>Always:</para>
///
/// *Scenario 4*
/// the adapter is not connected and it will ask to connect immediately
///
/// The end-user is using an external device connected by wireless interface
/// to a laptop without internet connection.
/// The end-user MUST not wait till internet is available.
/// In this scenario the chassis is known and will use a cache copy of it.
/// (MVP scenario where DreamCatcher is not involved)
/// The normal expected behavior will be executed:
/// *Scenario 5* 
/// In this scenario DreamCatcher was involved and the chassis was inject externally.
/// No needs to getting the chassis ID other actions, including check the internet
/// availability, are necessaries.
/// </summary>
internal class ProdComConnectorActor : ProdComActorBase
{
    /// <summary>
    /// Used only in Connect's catch block, to turn any exception into a ProdComException for the
    /// observer.
    /// </summary>
    private readonly IMapperService mapperService;
    /// <summary>
    /// Its UploadFiles is started in the background by Connect, and only when the connect request
    /// says the connection is online.
    /// </summary>
    private readonly ILogStorageService logStorageService;
    private readonly ILogService logService;
    /// <summary>
    /// Holds one progress entry per child worker and one per adapter actor, keyed by actor
    /// reference; handlers update it through Sender, so an update from an actor that was never
    /// added is handled by the composite itself, not here. Its finished status is what
    /// CompleteAction uses to decide completion.
    /// </summary>
    private readonly CompositionProgress compositionProgress = new();
    /// <summary>
    /// Filled in arrival order as adapters report connect completion; this list is then the target
    /// set for node listing, product identification, metadata updates and disconnection.
    /// </summary>
    private readonly List<IActorRef> adapterActors = new();

    /// <summary>
    /// Assigned in Connect before the switch to Connecting, so every later state can push results
    /// to it.
    /// </summary>
    private IObserver<IConnectResult>? observer;

    /// <summary>
    /// The four workers are created once per actor instance. The node lister, concepts loader and
    /// metadata downloader are each stopped with a PoisonPill once they report completion.
    /// </summary>
    private readonly IActorRef nodeListerActor;
    private readonly IActorRef productIdentifierActor;
    private readonly IActorRef conceptsDownloaderActor;
    private readonly IActorRef metadataDownloaderActor;
    /// <summary>
    /// Taken from the connect request and handed to the concepts loader and the product identifier.
    /// </summary>
    private IChassisIdentifier chassisIdentifier;
    /// <summary>
    /// Set when product identification completes and stays null when no product was found;
    /// ShouldDownloadMetadata and the metadata steps read it.
    /// </summary>
    private IProductInformation? productInformation;
    /// <summary>
    /// Taken from the connect request and passed to the concepts loader, each adapter connect
    /// message, node listing and metadata download.
    /// </summary>
    private InternetConnectivityType internetConnectivity;
    private bool cancellationRequested;

    /// <inheritdoc cref="ProdComActorBase" />
    public ProdComConnectorActor(
        [DisallowNull] IMapperService mapperService,
        [DisallowNull] ILogStorageService logStorageService,
        [DisallowNull] ILogService logService)
    {
        ArgumentNullException.ThrowIfNull(mapperService);
        ArgumentNullException.ThrowIfNull(logStorageService);
        ArgumentNullException.ThrowIfNull(logService);
        // The children are created in the constructor, so they already exist under this actor's
        // context before the first connect request arrives.
        this.nodeListerActor = Context.CreateActor<ProdComNodeListerActor>();
        this.productIdentifierActor = Context.CreateActor<ProdComProductIdentifierActor>();
        this.conceptsDownloaderActor = Context.CreateActor<ProdComLoadConceptsActor>();
        this.metadataDownloaderActor = Context.CreateActor<ProdComMetadataDownloaderActor>();
        this.mapperService = mapperService;
        this.logStorageService = logStorageService;
        this.logService = logService;
    }

    /// <inheritdoc />
    protected override void PreStart() => Become(() => this.NotConnected());

    /// <summary>
    /// Initial and resting state: it accepts only a connect request, and every other IMessage is
    /// bounced to the parent as an InvalidStateMessage.
    /// </summary>
    private void NotConnected()
    {
        Receive<ProdComConnectMessage>(this.Connect);
        // Registered after the connect handler because Akka tries handlers in registration order;
        // a connect request therefore never reaches this catch-all.
        Receive<IMessage>(message => Context.Parent.Tell(new InvalidStateMessage(message, nameof(this.NotConnected), $"ProdCom is NOT connected. {message.GetType().Name}")));
    }

    /// <summary>
    /// adapterCount is the number of adapters that were sent a connect message; the state waits
    /// until that many completions arrive.
    /// </summary>
    private void Connecting(int adapterCount)
    {
        // Cancelling while adapters connect goes through HandleError, so the adapters that already
        // completed are disconnected before anyone is notified.
        Receive<CancelMessage>(_ => this.HandleError(new ErroredMessage(new DisconnectionOnGoingException(), this.compositionProgress)));
        Receive<AdapterConnectProgressMessage>(message =>
        {
            // Keyed by Sender, which is the adapter actor that Connect registered in the composite
            // before telling it to connect.
            this.compositionProgress.UpdateProgress(Sender, message.Progress);
            var result = new ConnectResult
            {
                Progress = this.compositionProgress.Value
            };
            this.observer.OnNext(result);
        });
        Receive<AdapterConnectCompletedMessage>(message =>
        {
            // TP_IGNORE "Here none of the adapters are complete with connecting and no availability. Consequently, no action is needed here."
            if (this.cancellationRequested)
            {
                this.HandleError(new ErroredMessage(new DisconnectionOnGoingException(), this.compositionProgress));
                return;
            }

            // Progress is recorded before the completion count is checked, so the observer sees
            // every adapter's final progress even while others are still connecting.
            this.compositionProgress.UpdateProgress(Sender, message.Progress);
            // The adapter actor is taken from the message rather than from Sender.
            this.adapterActors.Add(message.AdapterActor);
            var result = new ConnectResult
            {
                Progress = this.compositionProgress.Value
            };
            this.observer.OnNext(result);
            // For example, with adapterCount 3 the first two completions only push progress; the
            // third one moves the actor on to node listing.
            if (this.adapterActors.Count < adapterCount)
            {
                return;
            }

            // The state switches once every adapter has reported completion. The list-nodes
            // request sent to Self just below is then handled by Connected, not by the catch-all
            // in Connecting.
            Become(() => this.Connected());
            Self.Tell(new ProdComListNodesMessage(this.adapterActors, Context.Self, this.internetConnectivity));
        });
        // Concept loading starts in Connect alongside the adapter connects, so its progress and
        // completion can arrive in this state and must be handled here.
        this.RegisterLoadConceptsHandlers();
        // Unlike HandleError, this path starts no disconnector: it marks the composite errored,
        // returns to NotConnected and informs both the parent and the observer directly.
        Receive<ErroredMessage>(message =>
        {
            this.compositionProgress.MarkAsErrored();
            Become(() => this.NotConnected());
            Context.Parent.Tell(new ErroredMessage(message.Exception, this.compositionProgress));
            this.observer.OnError(message.Exception);
        });
        // Must be registered before the IMessage catch-all below, because that catch-all sends an
        // InvalidStateMessage to Self; this handler then turns it into an observer error.
        Receive<InvalidStateMessage>(_ => this.observer.OnError(new ProdComException($"State:'{_.State}'. Message: '{_.Message}'.")));
        // TP_IGNORE "When connecting we can NOT do anything"
        Receive<IMessage>(_ => Self.Tell(new InvalidStateMessage(_, nameof(this.Connecting), $"ProdCom is connecting. no other action can be performed now. '{_.GetType().Name}'")));
    }

    /// <summary>
    /// Short-lived state between the last adapter completion and node listing. Only the self-sent
    /// list-nodes request and concept messages are handled here, and anything else goes unhandled.
    /// </summary>
    private void Connected()
    {
        Receive<ProdComListNodesMessage>(message =>
        {
            // The request passes the completed adapter actors and this actor as the reply target,
            // so the node lister's progress and completion messages come back here.
            this.nodeListerActor.Tell(message);
            Become(() => this.ListingNodes());
        });
        this.RegisterLoadConceptsHandlers();
    }

    /// <summary>
    /// Retrieve nodes available in all adapters
    /// </summary>
    private void ListingNodes()
    {
        // Created afresh each time the state is entered and captured by the handlers below, so
        // nodes from an earlier run are never carried over.
        var cachedNodes = new List<INode>();
        Receive<CancelMessage>(message => this.HandleError(new ErroredMessage(new DisconnectionOnGoingException(), this.compositionProgress)));
        Receive<ProdComListNodesProgressMessage>(message =>
        {
            // Progress messages without a node are only counted as progress. A node that is
            // already in the list by Contains equality is added once, so repeated reports for the
            // same node don't create duplicates.
            if (message.Value?.Node is not null && !cachedNodes.Contains(message.Value.Node))
            {
                cachedNodes.Add(message.Value.Node);
            }

            this.compositionProgress.UpdateProgress(this.Sender, message.Progress);
            this.observer.OnNext(new ConnectResult
            {
                Progress = this.compositionProgress.Value
            });
        });
        Receive<ProdComListNodesCompletedMessage>(message =>
        {
            // The collected nodes go into the next state's closure; they are the node list used
            // later for the metadata download.
            Become(() => this.IdentifyingProduct(cachedNodes));
            this.compositionProgress.UpdateProgress(this.Sender, message.Progress);
            this.observer.OnNext(new ConnectResult
            {
                Progress = this.compositionProgress.Value
            });
            // The node lister is stopped once its work is done, and its progress entry keeps the
            // last reported value.
            this.nodeListerActor.Tell(PoisonPill.Instance);
            // Product identification queries the connected adapters and uses the chassis
            // identifier from the connect request.
            this.productIdentifierActor.Tell(new ProdComIdentifyProductMessage(this.adapterActors, this.chassisIdentifier));
        });
        // Worker errors during listing go through HandleError and therefore trigger a disconnect
        // of the connected adapters.
        Receive<ErroredMessage>(this.HandleError);
        this.RegisterLoadConceptsHandlers();
    }

    /// <summary>
    /// Disconnecting state
    /// </summary>
    /// <param name="exception">error captured</param>
    /// <param name="disconnectorActor">Actor that is performing the disconnecting</param>
    private void Disconnecting(IActorRef disconnectorActor, ExceptionBase exception)
    {
        // Only the disconnector's completion is handled; the parent and observer learn about the
        // original error only after the disconnect has finished.
        Receive<ProdComDisconnectCompletedMessage>(message =>
        {
            Context.Parent.Tell(new ErroredMessage(exception, this.compositionProgress));
            Become(() => this.NotConnected());
            disconnectorActor.Tell(PoisonPill.Instance);
            this.observer.OnError(exception);
        });
    }

    /// <summary>
    /// cachedNodes is the de-duplicated node list from ListingNodes; it is used only when metadata
    /// is downloaded.
    /// </summary>
    private void IdentifyingProduct(IReadOnlyList<INode> cachedNodes)
    {
        // Local to this state entry and filled from progress messages; the completion message
        // itself carries no product.
        IIdentifyProductResult? productResult = null;
        Receive<CancelMessage>(_ => this.HandleError(new ErroredMessage(new DisconnectionOnGoingException(), this.compositionProgress)));
        Receive<ProdComIdentifyProductProgressMessage>(message =>
        {
            this.compositionProgress.UpdateProgress(this.Sender, message.Progress);
            // Only the first non-null result is kept, so later progress values can't overwrite an
            // identified product.
            if (message.Value is not null && productResult is null)
            {
                productResult = message.Value;
            }

            this.observer.OnNext(new ConnectResult
            {
                Progress = this.compositionProgress.Value
            });
        });
        Receive<ProdComIdentifyProductCompletedMessage>(_ =>
        {
            this.observer.OnNext(new ConnectResult
            {
                Progress = this.compositionProgress.Value
            });

            // update product information to internal variable
            // to further metadata download if it's necessary
            this.productInformation = productResult?.ProductInformation;
            // Always reported as 100 percent, even when no product was identified and
            // ProductInformation is null.
            var productIdentified = new IdentifyProductResult
            {
                ProductInformation = productResult?.ProductInformation,
                Progress = 100
            };

            // The parent gets the identification result whether or not metadata is downloaded
            // afterwards.
            Context.Parent.Tell(new ProdComCacheIdentifyProductResultMessage(productIdentified));
            // The branch depends only on a chassis ID in the identified product information, not
            // on internet connectivity; connectivity is passed on to the downloader, which handles
            // offline use itself.
            if (this.ShouldDownloadMetadata())
            {
                Become(() => this.DownloadingMetadata());
                this.logService.Debug("Cached nodes: " + string.Join(", ", cachedNodes.Select(n => n.Id)));
                this.metadataDownloaderActor.Tell(new ProdComDownloadMetadataMessage(
                    this.productInformation,
                    cachedNodes,
                    this.internetConnectivity));
            }
            else
            {
                // nothing else should be downloaded. We are done here
                this.compositionProgress.UpdateProgress(this.metadataDownloaderActor, CompletedProgress.Instance);
                // Together with the line above, this marks both the skipped metadata step and the
                // identifier as done, so CompleteAction can finish when concept loading has also
                // ended.
                this.compositionProgress.UpdateProgress(this.Sender, _.Progress);
                this.logService.Warn("NO chassis identified. NO metadata will be downloaded");
                // If concept loading is still running, this only pushes progress; the concepts
                // completion handler later triggers completion.
                this.CompleteAction();
            }
        });
        // The catch-all below answers the Sender directly with an InvalidStateMessage instead of
        // routing it through Self as Connecting does.
        Receive<ErroredMessage>(this.HandleError);
        this.RegisterLoadConceptsHandlers();
        // TP_IGNORE "When identifying product we can NOT do anything"
        Receive<IMessage>(message => Sender.Tell(new InvalidStateMessage(message, nameof(this.IdentifyingProduct), $"No other action is allowed. '{message.GetType().Name}'")));
    }

    /// <summary>
    /// Entered only when a chassis ID was identified; it waits for the metadata downloader to
    /// finish before completion can be reported.
    /// </summary>
    private void DownloadingMetadata()
    {
        Receive<CancelMessage>(message => this.HandleError(new ErroredMessage(new DisconnectionOnGoingException(), this.compositionProgress)));
        Receive<ProdComDownloadMetadataProgressMessage>(message =>
        {
            this.compositionProgress.UpdateProgress(this.Sender, message.Progress);

            // observer information for higher layer
            ConnectResult result = new()
            {
                Progress = this.compositionProgress.Value
            };

            this.observer.OnNext(result);
        });
        Receive<ProdComDownloadMetadataCompletedMessage>(message =>
        {
            // send to adapters to update node information with metadata information
            // TP "this information can be loaded by platom directly but cache can be involving here"
            foreach (var adapterActor in this.adapterActors)
            {
                // Each adapter actor is sent a message that carries productInformation, so it can
                // update its own nodes.
                var tellMessage = new AdapterUpdateNodesWithMetadataInformationMessage(this.productInformation);
                adapterActor.Tell(tellMessage);
            }

            // stop worker actor
            this.metadataDownloaderActor.Tell(PoisonPill.Instance);

            // update progress
            this.compositionProgress.UpdateProgress(this.Sender, message.Progress);

            // eventually we don't need the producinfo as the nodes are already updated in the adapter actors
            // so we just notify connection completion
            this.CompleteAction();
        });
        // A download error disconnects the adapters through HandleError; concept messages stay
        // accepted because that loading may still be running.
        Receive<ErroredMessage>(this.HandleError);
        this.RegisterLoadConceptsHandlers();
    }

    /// <summary>
    /// Used from Connecting (cancellation only), ListingNodes, IdentifyingProduct and
    /// DownloadingMetadata. It disconnects only the adapters already in adapterActors, because
    /// adapters that never completed connecting were never added.
    /// </summary>
    private void HandleError(ErroredMessage message)
    {
        // we are going to order to disconnect all adapters
        // then disconnecting state is done we are going going to
        // notify to upper layer and move to NotConnected state
        var prodComDisconnectMessage = new ProdComDisconnectMessage(this.adapterActors);
        // A new disconnector child is created for each error; Disconnecting stops it with a
        // PoisonPill once it reports completion.
        var prodComConnectorActor = Context.CreateActor<ProdComDisconnectorActor>();

        // The state is switched before the disconnect request is sent, so the disconnector's
        // completion reply is handled by Disconnecting.
        Become(() => this.Disconnecting(prodComConnectorActor, message.Exception));
        prodComConnectorActor.Tell(prodComDisconnectMessage);
        // Marking the composite errored lets the parent's ErroredMessage carry a progress that
        // shows the failure.
        this.compositionProgress.MarkAsErrored();
    }

    /// <summary>
    /// In <see cref="IdentifyingProduct"/> the information about product is defined.
    /// Therefore we should check if metadata should be download in case of chassis identifier is present.
    /// </summary>
    private bool ShouldDownloadMetadata() => !ChassisIdentifier.IsNullOrEmpty(this.productInformation?.ChassisId);

    /// <summary>
    /// Shared by every state from Connecting to DownloadingMetadata, because concept loading runs
    /// alongside the rest of the pipeline and can finish at any of those points.
    /// </summary>
    private void RegisterLoadConceptsHandlers()
    {
        Receive<ProdComLoadConceptsProgressMessage>(message =>
        {
            this.compositionProgress.UpdateProgress(Sender, message.Progress);
            this.observer.OnNext(new ConnectResult
            {
                Progress = this.compositionProgress.Value
            });
        });
        Receive<ProdComLoadConceptsCompletedMessage>(message =>
        {
            // The concepts loader is stopped after its single run, and its progress is then
            // recorded from the completion message.
            this.conceptsDownloaderActor.Tell(PoisonPill.Instance);
            this.compositionProgress.UpdateProgress(Sender, message.Progress);
            this.CompleteAction();
        });
    }

    /// <summary>
    /// Called by each branch that ends a piece of work: concept completion, metadata completion,
    /// and identification without a chassis ID. Whichever of these runs last finds every entry
    /// finished and completes the connection.
    /// </summary>
    private void CompleteAction()
    {
        // check if all process are finished, otherwise, just notify progress to upper layers
        if (this.compositionProgress.Status.IsFinished())
        {
            this.compositionProgress.MarkAsCompleted();
            // observer information for higher layer
            this.observer.OnNext(new ConnectResult
            {
                Progress = this.compositionProgress.Value
            });

            // The parent receives the composite progress and the connected adapter actors, which
            // it can then use.
            Context.Parent.Tell(new ProdComConnectCompletedMessage(this.compositionProgress, this.adapterActors));
            // The observer is completed only inside this branch, after the final progress push and
            // the parent notification.
            this.observer.OnCompleted();
        }

        ConnectResult result = new()
        {
            Progress = this.compositionProgress.Value
        };

        // The current progress is pushed on every call, including calls where the finished branch
        // above has run.
        this.observer.OnNext(result);
    }

    /// <summary>
    /// Picks the adapter-specific connect message by the adapter's runtime type. replyTo is where
    /// the adapter sends its progress and completion, and only the SOVD message also carries the
    /// chassis identifier.
    /// </summary>
    private AdapterConnectMessageBase CreateAdapterConnectMessage(
        ProdComConnectMessage message,
        IAdapter adapter,
        IReadOnlyList<IConnectionInformation> connectionInformations,
        IActorRef replyTo,
        InternetConnectivityType internetConnectivity)
    {
        // Cases are tried in order, so an adapter that implements more than one of these
        // interfaces gets the first matching message. Any other adapter type throws
        // AdapterNotSupportedException, which Connect's catch block reports to the observer.
        AdapterConnectMessageBase adapterConnectMessage = adapter switch
        {
            IVocom2Adapter vocomAdapter => new Vocom2AdapterConnectMessage(vocomAdapter, connectionInformations, replyTo, internetConnectivity),
            IGenericRp1210Adapter genericRp1210Adapter => new GenericRp1210AdapterConnectMessage(genericRp1210Adapter, connectionInformations, replyTo, internetConnectivity),
            ISovdAdapter sovdAdapter => new SovdAdapterConnectMessage(sovdAdapter, connectionInformations, replyTo, internetConnectivity, message.ChassisIdentifier),
            _ => throw new AdapterNotSupportedException(adapter.GetType().FullName + " is NOT supported"),
        };
        return adapterConnectMessage;
    }

    /// <summary>
    /// All adapter connect messages are built by ToList before the state changes or any message is
    /// sent. An unsupported adapter or any other exception therefore leaves the actor in
    /// NotConnected with nothing started, and the error is reported to the observer.
    /// </summary>
    private void Connect(ProdComConnectMessage message)
    {
        try
        {
            var cultureName = message.UserLanguage;
            this.chassisIdentifier = message.ChassisIdentifier;
            // A missing connectivity value becomes the enum's default value.
            this.internetConnectivity = message.InternetConnectivity.GetValueOrDefault();

            // here all logs created up to this point needs to be uploaded
            // to Blob storage
            if (this.internetConnectivity == InternetConnectivityType.Online)
            {
                // Runs in the background: the actor doesn't wait for the upload, and its outcome
                // isn't observed here.
                _ = Task.Run(() => this.logStorageService.UploadFiles());
            }

            // Progress collector matrix
            this.compositionProgress.AddProgress(this.productIdentifierActor, EmptyProgress.Instance);
            // All four workers are registered before any work starts, so the composite can't count
            // as finished until each of them has reported completion or been marked complete.
            this.compositionProgress.AddProgress(this.nodeListerActor, EmptyProgress.Instance);
            this.compositionProgress.AddProgress(this.conceptsDownloaderActor, EmptyProgress.Instance);
            this.compositionProgress.AddProgress(this.metadataDownloaderActor, EmptyProgress.Instance);

            // Stored before the adapter messages are built; the catch block still reads the
            // observer from the message.
            this.observer = message.Observer;

            // Creating all encapsulated connecting messages
            // these cached connecting messages are going to allow us
            // to inform sovd adapater actor per node
            var adapterMessagesPerActor = message.Adapters
                .Select(keyPair => new { keyPair, actorRef = keyPair.Key })
                .Select(bulk => new { bulk.keyPair, bulk.keyPair.Value, bulk.actorRef })
                .Select(bulk => new
                {
                    bulk.actorRef,
                    bulk.Value,
                    adapterConnectMessage = this.CreateAdapterConnectMessage(
                        message,
                        bulk.keyPair.Value,
                        message.ConnectionInformations,
                        Context.Self,
                        this.internetConnectivity)
                })
                .Select(n => new
                {
                    actor = n.actorRef,
                    // here we initiate connecting and we parse it to
                    // the proper adapter actor specific message.
                    n.adapterConnectMessage
                })
                .ToList();

            // PIPELINE EXECUTION CHANGE STATE
            Become(() => this.Connecting(adapterMessagesPerActor.Count));
            // Concept loading starts here, in parallel with the adapter connects, and its
            // completion is handled by RegisterLoadConceptsHandlers in whichever state is active
            // by then.
            this.conceptsDownloaderActor.Tell(new ProdComLoadConceptsMessage(cultureName, this.internetConnectivity, this.chassisIdentifier));
            foreach (var bulk in adapterMessagesPerActor)
            {
                // Each adapter is added to the composite just before it is told to connect, so the
                // progress it reports through Sender already has an entry.
                this.compositionProgress.AddProgress(bulk.actor, EmptyProgress.Instance);
                bulk.actor.Tell(bulk.adapterConnectMessage);
            }
        }
        catch (Exception exception)
        {
            // The observer receives a ProdComException mapped from the original exception, so
            // callers see one exception type for connect failures.
            var exceptionDto = this.mapperService.Map<ProdComException>(exception);
            message.Observer.OnError(exceptionDto);
        }
    }
}
