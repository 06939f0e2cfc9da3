/*
 * Exposes product-communication operations as cold observables: each subscription builds a message
 * carrying the subscriber's observer and tells it to ProdComActor. ProductConnectionServiceActor
 * is passed as the sender of every such message. Each subscription is also tracked in a shared
 * concurrent dictionary under a fresh Guid, and disposing the subscription removes that entry.
 * Disposing the service sends every still-tracked observer a DisconnectionOnGoingException,
 * empties the dictionary and stops both actors with PoisonPill. The disposed check runs when an
 * operation method is called, not when its observable is subscribed.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Actors;
using ElvaRo.Core.ActorModel.Actors.ProdCom;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages.ProdCom.ClearFaults;
using ElvaRo.Core.ActorModel.Messages.ProdCom.Connect;
using ElvaRo.Core.ActorModel.Messages.ProdCom.ControlParameters;
using ElvaRo.Core.ActorModel.Messages.ProdCom.Disconnect;
using ElvaRo.Core.ActorModel.Messages.ProdCom.ExecuteRoutine;
using ElvaRo.Core.ActorModel.Messages.ProdCom.ExecuteSessionPump;
using ElvaRo.Core.ActorModel.Messages.ProdCom.IdentifyProduct;
using ElvaRo.Core.ActorModel.Messages.ProdCom.ListFaults;
using ElvaRo.Core.ActorModel.Messages.ProdCom.ListLamps;
using ElvaRo.Core.ActorModel.Messages.ProdCom.ListNodes;
using ElvaRo.Core.ActorModel.Messages.ProdCom.ListParameters;
using ElvaRo.Core.ActorModel.Messages.ProdCom.MonitorConnection;
using ElvaRo.Core.ActorModel.Messages.ProdCom.MonitorParameters;
using ElvaRo.Core.ActorModel.Messages.ProdCom.ReadProductPowerState;
using ElvaRo.Core.ActorModel.Messages.ProdCom.ResetNode;
using ElvaRo.Core.ActorModel.Messages.ProdCom.SetBroadcast;
using ElvaRo.Core.ActorModel.Messages.ProdCom.SetNodeNormalMode;
using ElvaRo.Core.ActorModel.Messages.ProdCom.SovdCertificateStatus;
using ElvaRo.Core.ActorModel.Messages.ProdCom.SovdForceCsr;
using ElvaRo.Core.ActorModel.Messages.ProdCom.SovdSetTime;
using ElvaRo.Core.ActorModel.Messages.ProdCom.SovdSetWellKnownFactory;
using ElvaRo.Core.ActorModel.Messages.ProdCom.SovdVehicleReport;
using ElvaRo.Core.ActorModel.Messages.ProdCom.SovdVehicleUpdateExecute;
using ElvaRo.Core.ActorModel.Messages.ProdCom.SovdVehicleUpdateList;
using ElvaRo.Core.ActorModel.Messages.ProdCom.SovdVehicleUpdatePushFiles;
using ElvaRo.Core.ActorModel.Messages.ProdCom.TransferFiles;
using ElvaRo.Core.ActorModel.Messages.ProdCom.WriteNode;
using ElvaRo.Core.ActorModel.Messages.ProdCom.WriteParameters;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Commands;
using ElvaRo.Core.Interfaces.Results;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;

namespace ElvaRo.Core.ActorModel.Services;

/// <summary>
/// Service to connect to Product
/// </summary>
internal class ProductConnectionService : IProductConnectionService
{
    /// <summary>
    /// Set once by Dispose(bool) and read at the top of every public operation; it is never reset,
    /// so a disposed instance stays disposed.
    /// </summary>
    private bool isDisposed;
    /// <summary>
    /// Target of every operation message and of one PoisonPill during Dispose(true).
    /// </summary>
    private readonly IActorRef prodComActor;
    /// <summary>
    /// Passed as the sender of every Tell, so a reply the ProdComActor addresses to its Sender goes
    /// to this actor rather than to the caller. It receives its own PoisonPill during
    /// Dispose(true).
    /// </summary>
    private readonly IActorRef productConnectionServiceActor;
    /// <summary>
    /// Keyed by a per-subscription Guid, with each value an ObserverAdapter, so observers of every
    /// result type share one dictionary. It only serves to reach live subscribers with an error on
    /// dispose. Results reach observers through the reference carried in each message, not through
    /// this dictionary.
    /// </summary>
    private readonly ConcurrentDictionary<Guid, IObserver<object>> activeObservers = new();

    /// <summary>
    /// Initializes a new instance of the <see cref="ProductConnectionService"/> class.
    /// </summary>
    /// <param name="actorSystem">Actor system object for core application</param>
    /// <exception cref="ArgumentNullException"><paramref name="actorSystem"/></exception>
    public ProductConnectionService(IActorSystem actorSystem)
    {
        // The null check comes before either actor is created.
        ArgumentNullException.ThrowIfNull(actorSystem);

        // Actors are obtained here and stopped only in Dispose(bool). Nothing is sent to them
        // until a returned observable is subscribed.
        this.prodComActor = actorSystem.CreateActor<ProdComActor>();
        this.productConnectionServiceActor = actorSystem.CreateActor<ProductConnectionServiceActor>();
    }

    /// <inheritdoc/>
    public IObservable<IConnectResult> Connect(IConnectCommand command)
    {
        // These checks run eagerly when the observable is requested. An observable obtained before
        // disposal can still be subscribed afterwards, because the lambda below does not re-check
        // isDisposed.
        ObjectDisposedException.ThrowIf(isDisposed, this);
        ArgumentNullException.ThrowIfNull(command);

        // Observable.Create defers all work to subscription time, and each subscription sends its
        // own message with its own observer. Subscribing twice to the same returned observable
        // therefore issues two Connect requests. The command's properties are read at each
        // subscription, not when Connect is called.
        return Observable.Create<IConnectResult>(observer =>
        {
            // Registration happens before the Tell, so the observer is already tracked for the
            // dispose-time error by the time the actor can act on the message.
            var disposable = RegisterObserver(observer);
            var message = new ConnectMessage(observer, command.Adapters, command.ConnectionInformations, command.ChassisIdentifier, command.InternetConnectivity, command.UserLanguage);
            prodComActor.Tell(message, productConnectionServiceActor);

            // Only the registration is undone on unsubscribe. No message tells the actor to stop,
            // and the actor still holds the observer reference it received in the message.
            return disposable;
        });
    }

    /// <inheritdoc/>
    public IObservable<IMonitorConnectionResult> MonitorConnection(IMonitorConnectionCommand command)
    {
        ObjectDisposedException.ThrowIf(isDisposed, this);
        ArgumentNullException.ThrowIfNull(command);

        return Observable.Create<IMonitorConnectionResult>(observer =>
        {
            var disposable = RegisterObserver(observer);
            // Carries nothing but the observer; GetStatus sends the identical message.
            var message = new MonitorConnectionMessage(observer);
            prodComActor.Tell(message, productConnectionServiceActor);
            return disposable;
        });
    }

    /// <inheritdoc/>
    public IObservable<IDisconnectResult> Disconnect(IDisconnectCommand command)
    {
        ObjectDisposedException.ThrowIf(isDisposed, this);
        ArgumentNullException.ThrowIfNull(command);

        return Observable.Create<IDisconnectResult>(observer =>
        {
            var disposable = RegisterObserver(observer);
            var message = new DisconnectMessage(observer);
            prodComActor.Tell(message, productConnectionServiceActor);
            return disposable;
        });
    }

    /// <inheritdoc/>
    public IObservable<IListNodesResult> ListNodes(IListNodesCommand command)
    {
        ObjectDisposedException.ThrowIf(isDisposed, this);
        ArgumentNullException.ThrowIfNull(command);

        return Observable.Create<IListNodesResult>(observer =>
        {
            var disposable = RegisterObserver(observer);
            // Maps the flag to a read mode: true gives ForcePhysical, false gives Resolve.
            var readMode = command.ForcePhysicalReadout ? ListNodesMode.ForcePhysical : ListNodesMode.Resolve;
            var message = new ListNodesMessage(observer, command.NodeIds, readMode);
            prodComActor.Tell(message, productConnectionServiceActor);
            return disposable;
        });
    }

    /// <inheritdoc/>
    public IObservable<IIdentifyProductResult> IdentifyProduct(IIdentifyProductCommand command)
    {
        ObjectDisposedException.ThrowIf(isDisposed, this);
        ArgumentNullException.ThrowIfNull(command);

        return Observable.Create<IIdentifyProductResult>(observer =>
        {
            var disposable = RegisterObserver(observer);
            var message = new IdentifyProductMessage(observer);
            prodComActor.Tell(message, productConnectionServiceActor);
            return disposable;
        });
    }

    /// <inheritdoc/>
    public IObservable<IFaultResult> ListFaults(IListFaultsCommand command)
    {
        ObjectDisposedException.ThrowIf(isDisposed, this);
        ArgumentNullException.ThrowIfNull(command);

        return Observable.Create<IFaultResult>(observer =>
        {
            var disposable = RegisterObserver(observer);
            // All fault-listing options are forwarded unchanged. Any filtering or defaults happen
            // in the actor.
            var message = new ListFaultsMessage(observer, command.Nodes, command.FaultFilter, command.ShouldReadExtendedData, command.FaultIdentifiers, command.ShouldReadSnapshot);
            prodComActor.Tell(message, productConnectionServiceActor);
            return disposable;
        });
    }

    /// <inheritdoc/>
    public IObservable<IClearFaultResult> ClearFaults(IClearFaultsCommand command)
    {
        ObjectDisposedException.ThrowIf(isDisposed, this);
        ArgumentNullException.ThrowIfNull(command);

        return Observable.Create<IClearFaultResult>(observer =>
        {
            var disposable = RegisterObserver(observer);
            var message = new ClearFaultsMessage(observer, command.FaultIdentifiers, command.Nodes);
            prodComActor.Tell(message, productConnectionServiceActor);
            return disposable;
        });
    }

    /// <inheritdoc/>
    public IObservable<IListParametersResult> ListParameters(IListParametersCommand command)
    {
        ObjectDisposedException.ThrowIf(isDisposed, this);
        ArgumentNullException.ThrowIfNull(command);

        return Observable.Create<IListParametersResult>(observer =>
        {
            var disposable = RegisterObserver(observer);
            // DisableDtcControl travels with the list request; WriteParameters and
            // ControlParameters forward only PartnerId and ParameterInputs.
            var message = new ListParametersMessage(observer, command.PartnerId, command.ParameterInputs, command.DisableDtcControl);
            prodComActor.Tell(message, productConnectionServiceActor);
            return disposable;
        });
    }

    /// <inheritdoc/>
    public IObservable<IWriteParametersResult> WriteParameters(IWriteParametersCommand command)
    {
        ObjectDisposedException.ThrowIf(isDisposed, this);
        ArgumentNullException.ThrowIfNull(command);

        return Observable.Create<IWriteParametersResult>(observer =>
        {
            var disposable = RegisterObserver(observer);
            var message = new WriteParametersMessage(observer, command.PartnerId, command.ParameterInputs);
            prodComActor.Tell(message, productConnectionServiceActor);
            return disposable;
        });
    }

    /// <inheritdoc/>
    public IObservable<IExecuteRoutineResult> ExecuteRoutine(IExecuteRoutineCommand command)
    {
        ObjectDisposedException.ThrowIf(isDisposed, this);
        ArgumentNullException.ThrowIfNull(command);

        return Observable.Create<IExecuteRoutineResult>(observer =>
        {
            var disposable = RegisterObserver(observer);

            // Create a linked cancellation token source that combines external cancellation with internal cleanup
            var linkedCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(command.CancellationToken);

            // The routine is stopped through the linked token, not through any separate stop
            // message.
            var message = new ExecuteRoutineMessage(observer, command.PartnerId, command.RoutineCode, command.Pcmd, command.NodeId, command.Value, command.RequiresManualStop, linkedCancellationTokenSource.Token);
            prodComActor.Tell(message, productConnectionServiceActor);

            // Disposing the subscription does two things, in order: it removes the observer from
            // tracking, then it cancels the routine's token.
            return new CompositeDisposable
            {
                disposable,
                Disposable.Create(() =>
                {
                    // Skips Cancel when the external token has already propagated cancellation
                    // into the linked source.
                    if (!linkedCancellationTokenSource.IsCancellationRequested)
                    {
                        linkedCancellationTokenSource.Cancel();
                    }
                })
            };
        });
    }

    /// <inheritdoc/>
    public IObservable<IExecuteSessionPumpResult> ExecuteSessionPump(IExecuteSessionPumpCommand command)
    {
        ObjectDisposedException.ThrowIf(isDisposed, this);
        ArgumentNullException.ThrowIfNull(command);

        return Observable.Create<IExecuteSessionPumpResult>(observer =>
        {
            var disposable = RegisterObserver(observer);
            // Only the duration is forwarded; the command itself is not kept.
            var message = new ExecuteSessionPumpMessage(observer, command.Duration);
            prodComActor.Tell(message, productConnectionServiceActor);
            return disposable;
        });
    }

    /// <inheritdoc/>
    public IObservable<IWriteNodeResult> WriteNode(IWriteNodeCommand command)
    {
        ObjectDisposedException.ThrowIf(isDisposed, this);
        ArgumentNullException.ThrowIfNull(command);

        return Observable.Create<IWriteNodeResult>(observer =>
        {
            var disposable = RegisterObserver(observer);
            // The message receives the input before the partner id, an argument order that differs
            // from the parameter operations.
            var message = new WriteNodeMessage(observer, command.WriteNodeInput, command.PartnerId);
            prodComActor.Tell(message, productConnectionServiceActor);
            return disposable;
        });
    }

    /// <inheritdoc/>
    public IObservable<IResetNodeResult> ResetNode(IResetNodeCommand command)
    {
        ObjectDisposedException.ThrowIf(isDisposed, this);
        ArgumentNullException.ThrowIfNull(command);

        return Observable.Create<IResetNodeResult>(observer =>
        {
            var disposable = RegisterObserver(observer);
            // ResetType and the target node ids are forwarded as given.
            var message = new ResetNodeMessage(observer, command.ResetType, command.NodeIds);
            prodComActor.Tell(message, productConnectionServiceActor);
            return disposable;
        });
    }

    /// <inheritdoc/>
    public IObservable<ISetBroadcastResult> SetBroadcast(ISetBroadcastCommand command)
    {
        ObjectDisposedException.ThrowIf(isDisposed, this);
        ArgumentNullException.ThrowIfNull(command);

        return Observable.Create<ISetBroadcastResult>(observer =>
        {
            var disposable = RegisterObserver(observer);
            // One flag applies to every listed node.
            var message = new SetBroadcastMessage(observer, command.EnableBroadcast, command.NodeIds);
            prodComActor.Tell(message, productConnectionServiceActor);
            return disposable;
        });
    }

    /// <inheritdoc/>
    public IObservable<IProductPowerStateResult> ReadProductPowerState()
    {
        // There is no command to validate, so only the disposed check applies.
        ObjectDisposedException.ThrowIf(isDisposed, this);

        return Observable.Create<IProductPowerStateResult>(observer =>
        {
            var disposable = RegisterObserver(observer);
            var message = new ReadProductPowerStateMessage(observer);
            prodComActor.Tell(message, productConnectionServiceActor);
            return disposable;
        });
    }

    /// <inheritdoc/>
    public IObservable<IControlParametersResult> ControlParameters(IControlParametersCommand command)
    {
        ObjectDisposedException.ThrowIf(isDisposed, this);
        ArgumentNullException.ThrowIfNull(command);

        return Observable.Create<IControlParametersResult>(observer =>
        {
            var disposable = RegisterObserver(observer);
            var message = new ControlParametersMessage(observer, command.PartnerId, command.ParameterInputs);
            prodComActor.Tell(message, productConnectionServiceActor);
            return disposable;
        });
    }

    /// <inheritdoc/>
    public IObservable<IFileTransferResult> TransferFiles(ITransferFilesCommand command)
    {
        // The command is not null-checked here. Its properties are first read when the observable
        // is subscribed.
        ObjectDisposedException.ThrowIf(isDisposed, this);

        return Observable.Create<IFileTransferResult>(observer =>
        {
            var disposable = RegisterObserver(observer);
            var message = new TransferFilesMessage(observer, command.NodeId, command.Path, command.FileInformationList);
            prodComActor.Tell(message, productConnectionServiceActor);
            return disposable;
        });
    }

    /// <inheritdoc/>
    public IObservable<IMonitorParametersResult> MonitorParameters(IMonitorParametersCommand command)
    {
        ObjectDisposedException.ThrowIf(isDisposed, this);
        ArgumentNullException.ThrowIfNull(command);

        return Observable.Create<IMonitorParametersResult>(observer =>
        {
            var disposable = RegisterObserver(observer);

            // Create a linked cancellation token source that combines external cancellation with internal cleanup
            var linkedCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(command.CancellationToken);

            // Same cancellation pattern as ExecuteRoutine. Monitoring at MonitoringInterval
            // continues until the caller's token is cancelled or the subscription is disposed.
            var message = new MonitorParametersMessage(observer, command.PartnerId, command.ParameterInputs, linkedCancellationTokenSource.Token, command.MonitoringInterval);
            prodComActor.Tell(message, productConnectionServiceActor);

            return new CompositeDisposable
            {
                disposable,
                Disposable.Create(() =>
                {
                    if (!linkedCancellationTokenSource.IsCancellationRequested)
                    {
                        linkedCancellationTokenSource.Cancel();
                    }
                })
            };
        });
    }

    /// <inheritdoc/>
    public IObservable<ISetNodeNormalModeResult> SetNodeNormalMode(ISetNodeNormalModeCommand command)
    {
        // Only NodeId is read from the command, at subscription time.
        ObjectDisposedException.ThrowIf(isDisposed, this);

        return Observable.Create<ISetNodeNormalModeResult>(observer =>
        {
            var disposable = RegisterObserver(observer);
            var message = new SetNodeNormalModeMessage(observer, command.NodeId);
            prodComActor.Tell(message, productConnectionServiceActor);
            return disposable;
        });
    }

    /// <inheritdoc/>
    public IObservable<IListLampsResult> ListLamps()
    {
        // Takes no command; the request carries only the observer.
        ObjectDisposedException.ThrowIf(isDisposed, this);

        return Observable.Create<IListLampsResult>(observer =>
        {
            var disposable = RegisterObserver(observer);
            var message = new ListLampsMessage(observer);
            prodComActor.Tell(message, productConnectionServiceActor);
            return disposable;
        });
    }

    /// <inheritdoc/>
    public IObservable<IVehicleUpdateListResult> SovdVehicleUpdateList(ISovdVehicleUpdateListCommand command)
    {
        // The command is accepted but not read; the message carries only the observer.
        ObjectDisposedException.ThrowIf(isDisposed, this);

        return Observable.Create<IVehicleUpdateListResult>(observer =>
        {
            var disposable = RegisterObserver(observer);
            var message = new SovdVehicleUpdateListMessage(observer);
            prodComActor.Tell(message, productConnectionServiceActor);
            return disposable;
        });
    }

    /// <inheritdoc/>
    public IObservable<IVehicleUpdateExecuteResult> SovdVehicleUpdateExecute(ISovdVehicleUpdateExecuteCommand command)
    {
        ObjectDisposedException.ThrowIf(isDisposed, this);
        // The command is null-checked here, so an explicit null fails before an observable is
        // returned.
        ArgumentNullException.ThrowIfNull(command);

        return Observable.Create<IVehicleUpdateExecuteResult>(observer =>
        {
            var disposable = RegisterObserver(observer);
            // Only the package id is forwarded.
            var message = new SovdVehicleUpdateExecuteMessage(observer, command.UpdatePackageId);
            prodComActor.Tell(message, productConnectionServiceActor);
            return disposable;
        });
    }

    /// <inheritdoc/>
    public IObservable<IFilePushResult> SovdVehicleUpdatePushFiles(ISovdVehicleUpdatePushFilesCommand command)
    {
        ObjectDisposedException.ThrowIf(isDisposed, this);
        ArgumentNullException.ThrowIfNull(command);

        return Observable.Create<IFilePushResult>(observer =>
        {
            var disposable = RegisterObserver(observer);
            // ToArray copies Files at subscription time, so later changes to the caller's
            // collection do not reach the message. Each subscription makes its own copy.
            var message = new SovdVehicleUpdatePushFilesMessage(observer, command.Files.ToArray());
            prodComActor.Tell(message, productConnectionServiceActor);
            return disposable;
        });
    }

    /// <inheritdoc/>
    public IObservable<IVehicleReportResult> SovdVehicleReport(ISovdVehicleReportCommand command)
    {
        // The command is neither null-checked nor read.
        ObjectDisposedException.ThrowIf(isDisposed, this);

        return Observable.Create<IVehicleReportResult>(observer =>
        {
            var disposable = RegisterObserver(observer);
            var message = new SovdVehicleReportMessage(observer);
            prodComActor.Tell(message, productConnectionServiceActor);
            return disposable;
        });
    }

    /// <inheritdoc/>
    public IObservable<ICertificateStatusResult> SovdCertificateStatus(ISovdCertificateStatusCommand command)
    {
        // Same as the vehicle report: the command is ignored and only the observer is sent.
        ObjectDisposedException.ThrowIf(isDisposed, this);

        return Observable.Create<ICertificateStatusResult>(observer =>
        {
            var disposable = RegisterObserver(observer);
            var message = new SovdCertificateStatusMessage(observer);
            prodComActor.Tell(message, productConnectionServiceActor);
            return disposable;
        });
    }

    /// <inheritdoc/>
    public IObservable<IForceCsrResult> SovdForceCsr(ISovdForceCsrCommand command)
    {
        ObjectDisposedException.ThrowIf(isDisposed, this);
        ArgumentNullException.ThrowIfNull(command);

        return Observable.Create<IForceCsrResult>(observer =>
        {
            var disposable = RegisterObserver(observer);
            // Only the Ecus list is forwarded.
            var message = new SovdForceCsrMessage(observer, command.Ecus);
            prodComActor.Tell(message, productConnectionServiceActor);
            return disposable;
        });
    }

    /// <inheritdoc/>
    public IObservable<ISetTimeResult> SovdSetTime(ISovdSetTimeCommand command)
    {
        ObjectDisposedException.ThrowIf(isDisposed, this);
        // The command is null-checked, but the message below reads nothing from it.
        ArgumentNullException.ThrowIfNull(command);

        return Observable.Create<ISetTimeResult>(observer =>
        {
            var disposable = RegisterObserver(observer);
            var message = new SovdSetTimeMessage(observer);
            prodComActor.Tell(message, productConnectionServiceActor);
            return disposable;
        });
    }

    /// <inheritdoc/>
    public IObservable<ISetWellKnownFactoryResult> SovdSetWellKnownFactory(ISovdSetWellKnownFactoryCommand command)
    {
        ObjectDisposedException.ThrowIf(isDisposed, this);
        ArgumentNullException.ThrowIfNull(command);

        return Observable.Create<ISetWellKnownFactoryResult>(observer =>
        {
            var disposable = RegisterObserver(observer);
            // The config URL is forwarded as given, without validation here.
            var message = new SovdSetWellKnownFactoryMessage(observer, command.WellKnownConfigUrl);
            prodComActor.Tell(message, productConnectionServiceActor);
            return disposable;
        });
    }

    /// <summary>
    /// Sends the same MonitorConnectionMessage as MonitorConnection, but without requiring a
    /// command.
    /// </summary>
    public IObservable<IMonitorConnectionResult> GetStatus()
    {
        ObjectDisposedException.ThrowIf(isDisposed, this);

        return Observable.Create<IMonitorConnectionResult>(observer =>
        {
            var disposable = RegisterObserver(observer);
            var message = new MonitorConnectionMessage(observer);
            prodComActor.Tell(message, productConnectionServiceActor);
            return disposable;
        });
    }

    /// <summary>
    /// After the managed cleanup in Dispose(true), SuppressFinalize stops the finalizer from later
    /// running Dispose(false).
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Runs only if Dispose() was never called. Dispose(false) skips observer notification and
    /// actor shutdown, and only sets the flag.
    /// </summary>
    ~ProductConnectionService()
    {
        Dispose(false);
    }

    /// <summary>
    /// Registers an observer and returns a disposable that removes it when disposed.
    /// </summary>
    /// <typeparam name="T">Type of the observer</typeparam>
    /// <param name="observer">The observer to register</param>
    /// <returns>A disposable that unregisters the observer</returns>
    private IDisposable RegisterObserver<T>(IObserver<T> observer)
    {
        // A fresh id per call means the same observer subscribed twice gets two separate entries,
        // each removed independently.
        var observerId = Guid.NewGuid();

        // Wrap the typed observer in an adapter and store it
        var adapter = new ObserverAdapter<T>(observer);
        // Indexer assignment adds the entry. With a new Guid every time, it never replaces an
        // existing one.
        activeObservers[observerId] = adapter;

        // If Dispose has already cleared the dictionary, TryRemove finds nothing and returns
        // false. Unsubscribing after service disposal therefore does nothing further.
        return Disposable.Create(() =>
        {
            activeObservers.TryRemove(observerId, out _);
        });
    }

    /// <summary>
    /// Notifies all currently active observers of an error and clears them.
    /// </summary>
    /// <param name="error">The exception to send to observers</param>
    private void NotifyAllObserversOfError(Exception error)
    {
        // Create a snapshot of current observers
        var observers = activeObservers.Values.ToList();
        // Clear all observers (they will no longer receive messages)
        activeObservers.Clear();

        // Notify each observer of the error
        foreach (var observer in observers)
        {
            // Each OnError is isolated, so an observer that throws does not keep the remaining
            // observers from being notified.
            try
            {
                // Goes through the ObserverAdapter stored at registration to the original typed
                // observer.
                observer.OnError(error);
            }
            catch
            {
                // Ignore exceptions when notifying, as observers might already be disposed
            }
        }
    }

    /// <summary>
    /// Standard dispose pattern. isDisposing is true from Dispose() and false from the finalizer.
    /// </summary>
    private void Dispose(bool isDisposing)
    {
        // Makes repeated calls no-ops: a second Dispose() neither re-notifies observers nor sends
        // another PoisonPill.
        if (isDisposed)
        {
            return;
        }

        // Observer notification and actor shutdown run only on the explicit Dispose() path, never
        // from the finalizer.
        if (isDisposing)
        {
            // Notify all observers of the impending disposal
            NotifyAllObserversOfError(new DisconnectionOnGoingException());

            // PoisonPill is an ordinary mailbox message, so messages already queued ahead of it
            // are processed before the actor stops. The observers those messages carry have
            // already received the error above.
            prodComActor.Tell(PoisonPill.Instance);
            productConnectionServiceActor.Tell(PoisonPill.Instance);
        }

        // Set on both paths, after notification and shutdown on the explicit one. Public
        // operations called afterwards throw ObjectDisposedException.
        isDisposed = true;
    }
}
