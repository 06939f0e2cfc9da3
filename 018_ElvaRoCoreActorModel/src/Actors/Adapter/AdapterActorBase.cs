/*
 * Runs one diagnostic adapter as an Akka actor whose behaviour is switched with Become between
 * connection states: NotConnected (defined by subclasses), Connecting, Connected, Idle, Busy,
 * Disconnecting and Disconnected. While connecting, it creates one child bus actor per connection
 * description and keeps them in BusConnectionCache, which later requests receive as an immutable
 * snapshot. In Idle each request starts a short-lived worker child. Some workers hold the actor in
 * Busy until they answer, others run side by side and are tracked in workingActors, and a few are
 * started without tracking. Messages that arrive in Connected or Busy are stashed and replayed
 * when Idle is entered, and a disconnect stops the tracked workers and, on success, the bus
 * actors.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Akka.Actor;
using ElvaRo.Core.ActorModel.Actors.Adapter.ClearFaults;
using ElvaRo.Core.ActorModel.Actors.Adapter.Disconnect;
using ElvaRo.Core.ActorModel.Actors.Adapter.ExecuteRoutine;
using ElvaRo.Core.ActorModel.Actors.Adapter.IdentifyProduct;
using ElvaRo.Core.ActorModel.Actors.Adapter.ListFaults;
using ElvaRo.Core.ActorModel.Actors.Adapter.ListLamps;
using ElvaRo.Core.ActorModel.Actors.Adapter.ListNodes;
using ElvaRo.Core.ActorModel.Actors.Adapter.ListParameters;
using ElvaRo.Core.ActorModel.Actors.Adapter.ControlParameters;
using ElvaRo.Core.ActorModel.Actors.Adapter.MonitorParameters;
using ElvaRo.Core.ActorModel.Actors.Adapter.ReadProductPowerState;
using ElvaRo.Core.ActorModel.Actors.Adapter.ResetNode;
using ElvaRo.Core.ActorModel.Actors.Adapter.SessionPump;
using ElvaRo.Core.ActorModel.Actors.Adapter.SetBroadcast;
using ElvaRo.Core.ActorModel.Actors.Adapter.SetNodeNormalMode;
using ElvaRo.Core.ActorModel.Actors.Adapter.SovdVehicleReport;
using ElvaRo.Core.ActorModel.Actors.Adapter.SovdVehicleUpdateExecute;
using ElvaRo.Core.ActorModel.Actors.Adapter.SovdVehicleUpdateList;
using ElvaRo.Core.ActorModel.Actors.Adapter.SovdCertificateStatus;
using ElvaRo.Core.ActorModel.Actors.Adapter.SovdForceCsr;
using ElvaRo.Core.ActorModel.Actors.Adapter.SovdSetTime;
using ElvaRo.Core.ActorModel.Actors.Adapter.SovdSetWellKnownFactory;
using ElvaRo.Core.ActorModel.Actors.Adapter.TransferFiles;
using ElvaRo.Core.ActorModel.Actors.Adapter.WriteNode;
using ElvaRo.Core.ActorModel.Actors.Adapter.SovdVehicleUpdatePushFiles;
using ElvaRo.Core.ActorModel.Actors.Adapter.WriteParameters;
using ElvaRo.Core.ActorModel.Actors.Bus;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.ClearFaults;
using ElvaRo.Core.ActorModel.Messages.Adapter.Connect;
using ElvaRo.Core.ActorModel.Messages.Adapter.ControlParameters;
using ElvaRo.Core.ActorModel.Messages.Adapter.Disconnect;
using ElvaRo.Core.ActorModel.Messages.Adapter.ExecuteRoutine;
using ElvaRo.Core.ActorModel.Messages.Adapter.IdentifyProduct;
using ElvaRo.Core.ActorModel.Messages.Adapter.ListFaults;
using ElvaRo.Core.ActorModel.Messages.Adapter.ListLamps;
using ElvaRo.Core.ActorModel.Messages.Adapter.ListNodes;
using ElvaRo.Core.ActorModel.Messages.Adapter.ListParameters;
using ElvaRo.Core.ActorModel.Messages.Adapter.MonitorParameters;
using ElvaRo.Core.ActorModel.Messages.Adapter.ReadProductPowerState;
using ElvaRo.Core.ActorModel.Messages.Adapter.ResetNode;
using ElvaRo.Core.ActorModel.Messages.Adapter.SessionPump;
using ElvaRo.Core.ActorModel.Messages.Adapter.SetBroadcast;
using ElvaRo.Core.ActorModel.Messages.Adapter.SetNodeNormalMode;
using ElvaRo.Core.ActorModel.Messages.Adapter.SovdVehicleReport;
using ElvaRo.Core.ActorModel.Messages.Adapter.SovdVehicleUpdateExecute;
using ElvaRo.Core.ActorModel.Messages.Adapter.SovdVehicleUpdateList;
using ElvaRo.Core.ActorModel.Messages.Adapter.SovdCertificateStatus;
using ElvaRo.Core.ActorModel.Messages.Adapter.SovdForceCsr;
using ElvaRo.Core.ActorModel.Messages.Adapter.SovdSetTime;
using ElvaRo.Core.ActorModel.Messages.Adapter.SovdSetWellKnownFactory;
using ElvaRo.Core.ActorModel.Messages.Adapter.TransferFiles;
using ElvaRo.Core.ActorModel.Messages.Adapter.WriteNode;
using ElvaRo.Core.ActorModel.Messages.Adapter.SovdVehicleUpdatePushFiles;
using ElvaRo.Core.ActorModel.Messages.Adapter.WriteParameters;
using ElvaRo.Core.ActorModel.Messages.Bus.ListNodes;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.AdapterAggregate;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using System.Collections.Concurrent;
using System.Collections.Immutable;
using ElvaRo.Core.Exceptions;

// ReSharper disable PossiblyUnassignedProperty

namespace ElvaRo.Core.ActorModel.Actors.Adapter;

internal abstract partial class AdapterActorBase<TAdapter> : ProdComActorBase where TAdapter : IAdapter
{
	/// <summary>
	/// Used only for debug output about stashing and unstashing.
	/// </summary>
	private readonly ILogService logService;
	/// <summary>
	/// Maps each connection description to its bus actor. It is filled when connecting completes,
	/// handed to workers mostly as an immutable snapshot, and emptied after a successful
	/// disconnect. Calling IDictionary.Add on the concurrent dictionary throws when the key is
	/// already present.
	/// </summary>
	protected IDictionary<IConnectionInformation, IActorRef> BusConnectionCache { get; } = new ConcurrentDictionary<IConnectionInformation, IActorRef>();
	/// <summary>
	/// Computed once in the constructor through the virtual HasAdapterDoipCapability, so an
	/// override runs before the derived constructor body and can only rely on state that exists by
	/// then. The value is reported with the created bus actors.
	/// </summary>
	private bool hasDoipCapability { get; }

	/// <summary>
	/// Workers that run in parallel with other requests. An entry is removed when it reports
	/// Completed or Errored in Idle, and all remaining entries are stopped when a disconnect
	/// starts. Busy workers and the fault lister and clearer are never added here.
	/// </summary>
	private readonly List<IActorRef> workingActors = new();

	protected AdapterActorBase([DisallowNull] IMapperService mapperService, [DisallowNull] ILogService logService)
	{
		ArgumentNullException.ThrowIfNull(mapperService);
		ArgumentNullException.ThrowIfNull(logService);

		MapperService = mapperService;
		this.logService = logService;
		this.hasDoipCapability = HasAdapterDoipCapability();
	}

	/// <summary>
	/// Turns caught exceptions into ProdComException before they are sent back as errors.
	/// </summary>
	protected IMapperService MapperService { get; private set; }

	/// <summary>
	/// This class only resets it to default after a disconnect; it is passed to the node lister and
	/// to the disconnector.
	/// </summary>
	protected TAdapter Adapter { get; set; }

	protected override void PreStart()
	{
		// Every instance starts in NotConnected, whose handlers each subclass defines.
		Become(() => NotConnected());
	}

	protected abstract void NotConnected();

	/// <summary>
	/// Behaviour during connection setup; replyTo is the caller that receives progress, the
	/// completed message or the error.
	/// </summary>
	protected virtual void Connecting(IActorRef connectorActor, IActorRef replyTo)
	{
		Receive<CreateBusConnectionActorsMessage>(message =>
		{
			// One progress object carries the outcome: marked completed on success, errored on
			// failure.
			var singleProgress = new SingleProgress();
			try
			{
				// Creates one bus actor per connection description. ToDictionary throws on two
				// equal descriptions and CreateBusConnectionActor throws on an unsupported one;
				// either case ends in the ErroredMessage below, and no completed reply with a
				// partial map is sent.
				var busActors = message.ConnectionInformations.Select(ci => new {ci, actorRef = CreateBusConnectionActor(ci)})
					.ToDictionary(item => item.ci, item => item.actorRef);

				singleProgress.MarkAsCompleted();
				message.ReplyTo.Tell(new CreateBusConnectionActorsCompletedMessage(singleProgress, busActors, this.hasDoipCapability));
			}
			catch (Exception e)
			{
				singleProgress.MarkAsErrored();
				// The caller always gets a ProdComException, whatever type was actually thrown.
				ProdComException prodComException = this.MapperService.Map<ProdComException>(e);
				message.ReplyTo.Tell(new ErroredMessage(prodComException, singleProgress));
			}
		});

		Receive<AdapterConnectProgressMessage>(message =>
		{
			// Progress is rewrapped and passed on to the original caller.
			replyTo.Tell(new AdapterConnectProgressMessage(message.Progress));
		});

		Receive<AdapterConnectCompletedMessage>(message =>
		{
			// Switching to Connected and sending the message to Self lets the Connected behaviour
			// process it. Requests already queued ahead of it are stashed there and replayed when
			// Idle is entered.
			Become(() => Connected());
			Self.Tell(message);

			// A description that is already cached makes Add throw before the reply below is sent.
			foreach (var busActor in message.BusActors)
			{
				BusConnectionCache.Add(busActor.Key, busActor.Value);
			}

			replyTo.Tell(message);

			// The sender of the completed message is stopped once its result has been taken over.
			Sender.Tell(PoisonPill.Instance);
		});

		Receive<ErroredMessage>(message =>
		{
			// A failure returns to NotConnected; the error goes on to the caller with Self as
			// sender, and the failing sender is stopped.
			Become(() => NotConnected());
			ErroredMessage erroredMessage = new(message.Exception, message.Progress);
			replyTo.Tell(erroredMessage, Self);
			Sender.Tell(PoisonPill.Instance);
		});
	}

	/// <summary>
	/// Transitional behaviour: it waits for the completion message that Connecting re-sent to Self
	/// and stashes every other IMessage until then. The specific handler is registered first so it
	/// is matched before the catch-all.
	/// </summary>
	protected virtual void Connected()
	{
		Receive<AdapterConnectCompletedMessage>(Connected);
		Receive<IMessage>(StashMessage);
	}

	/// <summary>
	/// Main behaviour after connecting. Blocking requests switch to Busy; the others start a worker
	/// and the actor stays here.
	/// </summary>
	protected virtual void Idle()
	{
		RegisterDisconnectMessage();
		Receive<AdapterListNodesMessage>(ListNodes);
		Receive<AdapterIdentifyProductMessage>(IdentifyProducts);
		Receive<AdapterListFaultsMessage>(ListFaults);
		Receive<AdapterClearFaultsMessage>(ClearFaults);
		Receive<AdapterListParametersMessage>(ListParameters);
		Receive<AdapterExecuteRoutineMessage>(ExecuteRoutine);
		Receive<AdapterExecuteSessionPumpMessage>(ExecuteSessionPump);
		Receive<AdapterResetNodeMessage>(ResetNode);
		Receive<AdapterReadProductPowerStateMessage>(ReadProductPowerState);
		Receive<AdapterSetBroadcastMessage>(SetBroadcast);
		Receive<AdapterWriteParametersMessage>(WriteParameters);
		Receive<AdapterWriteNodeMessage>(WriteNodes);
		Receive<AdapterControlParametersMessage>(ControlParameters);
		Receive<AdapterMonitorParametersMessage>(MonitorParameters);
		Receive<AdapterSetNodeNormalModeMessage>(SetNodeNormalMode);
		Receive<AdapterListLampsMessage>(ListLamps);
		Receive<AdapterSovdVehicleUpdateListMessage>(SovdVehicleUpdateList);
		Receive<AdapterSovdVehicleUpdateExecuteMessage>(SovdVehicleUpdateExecute);
		Receive<AdapterSovdVehicleUpdatePushFilesMessage>(SovdVehicleUpdatePushFiles);
		Receive<AdapterSovdVehicleReportMessage>(SovdVehicleReport);
		Receive<AdapterSovdCertificateStatusMessage>(SovdCertificateStatus);
		Receive<AdapterSovdForceCsrMessage>(SovdForceCsr);
		Receive<AdapterSovdSetTimeMessage>(SovdSetTime);
		Receive<AdapterSovdSetWellKnownFactoryMessage>(SovdSetWellKnownFactory);
		Receive<AdapterTransferFilesMessage>(TransferFiles);
		
		Receive<AdapterUpdateNodesWithMetadataInformationMessage>(UpdateNodesWithMetadataInformationMessage);

		// Worker replies arrive here. The sender is dropped from workingActors if it is tracked
		// and is stopped in any case, so an untracked worker that reports back here is stopped
		// too.
		Receive<ErroredMessage>(erroredMessage =>
		{
			if (this.workingActors.Contains(this.Sender))
			{
				this.workingActors.Remove(this.Sender);
			}

			this.Sender.Tell(PoisonPill.Instance);
		});

		Receive<CompletedMessage>(completedMessage =>
		{
			if (this.workingActors.Contains(this.Sender))
			{
				this.workingActors.Remove(this.Sender);
			}

			this.Sender.Tell(PoisonPill.Instance);
		});

		// Entering Idle replays everything stashed in Connected or Busy. Akka puts unstashed
		// messages ahead of newer mailbox contents, so stashed requests keep their order.
		if (this.Stash.NonEmpty)
		{
			this.logService.Debug("Unstashing messages");
		}

		this.Stash.UnstashAll();
	}

	/// <summary>
	/// While a blocking worker runs, other requests are stashed (Idle replays them) and a
	/// disconnect also stops the worker. The worker's first Completed or Errored reply stops it and
	/// returns to Idle.
	/// </summary>
	private void Busy(IActorRef busyWorkingActor)
	{
		RegisterDisconnectMessage(busyWorkingActor);

		// Both handlers filter by sender, so Completed or Errored from a parallel worker does not
		// end Busy. Such a reply falls to the catch-all below if it is an IMessage and is handled
		// after Idle is re-entered.
		Receive<CompletedMessage>(_ => BusyWorkerFinished(busyWorkingActor), _ => Sender.Equals(busyWorkingActor));
		Receive<ErroredMessage>(_ => BusyWorkerFinished(busyWorkingActor), _ => Sender.Equals(busyWorkingActor));
		Receive<IMessage>(StashMessage);
	}

	private void BusyWorkerFinished(IActorRef busyWorkingActor)
	{
		// Idle is entered first, which also unstashes; then the finished worker is stopped.
		Become(() => Idle());
		busyWorkingActor.Tell(PoisonPill.Instance);
	}

	/// <summary>
	/// Waits for the disconnector's result. Other messages have no handler here and are not
	/// stashed.
	/// </summary>
	protected void Disconnecting(IActorRef adapterDisconnectorActor)
	{
		Receive<AdapterDisconnectCompletedMessage>(message =>
		{
			// Disconnected switches on to NotConnected at once, so it registers no handlers of its
			// own.
			Become(() => Disconnected());
			Adapter = default;
			// The bus actors are stopped by iterating over a copy of the values, and only then is
			// the cache cleared.
			foreach (var actorRef in this.BusConnectionCache.Values.ToList())
			{
				actorRef.Tell(PoisonPill.Instance);
			}

			this.BusConnectionCache.Clear();
			adapterDisconnectorActor.Tell(PoisonPill.Instance);
		});

		Receive<ErroredMessage>(message =>
		{
			// Only an error from the disconnector counts. On it the actor returns to Idle with
			// Adapter and cache unchanged, so it stays usable as connected. An Errored from any
			// other sender is consumed with no effect.
			if (Context.Sender == adapterDisconnectorActor)
			{
				Become(() => Idle());
				adapterDisconnectorActor.Tell(PoisonPill.Instance);
			}
		});
	}

	protected void Disconnected()
	{
		Become(() => NotConnected());
	}

	/// <summary>
	/// Registered in both Idle and Busy; busyWorkingActor is passed only from Busy.
	/// </summary>
	private void RegisterDisconnectMessage(IActorRef? busyWorkingActor = null)
	{
		Receive<AdapterDisconnectMessage>(message =>
		{
			var adapterDisconnectorActor = Context.CreateActor<AdapterDisconnectorActor>();

			Become(() => Disconnecting(adapterDisconnectorActor));
			// The disconnector receives the current Adapter and a snapshot of the cache. After
			// that, the busy worker and every tracked worker are stopped and the list is emptied.
			// Fault lister and clearer workers are not tracked and keep running.
			adapterDisconnectorActor.Tell(new AdapterDisconnectMessage(message.ReplyTo, Adapter, BusConnectionCache.ToImmutableDictionary()));
			busyWorkingActor?.Tell(PoisonPill.Instance);
			this.workingActors.ForEach(actor => actor.Tell(PoisonPill.Instance));
			this.workingActors.Clear();
		});
	}

	/// <summary>
	/// Default for adapters without the capability. An override decides the stored flag and runs
	/// during construction.
	/// </summary>
	protected virtual bool HasAdapterDoipCapability()
	{
		return false;
	}

	/// <summary>
	/// Sends the product information to every cached bus actor, each with its own message object.
	/// The flag is true only when this instance is a Vocom2AdapterActor or a type derived from it.
	/// </summary>
	protected virtual void UpdateNodesWithMetadataInformationMessage(AdapterUpdateNodesWithMetadataInformationMessage message)
	{
		foreach (var actor in this.BusConnectionCache.Values)
		{
			var updateNodesMessage = new BusUpdateNodesWithMetadataInformationMessage(message.ProductInformation, this is Vocom2AdapterActor);
			actor.Tell(updateNodesMessage);
		}
	}

	/// <summary>
	/// Chooses the bus actor type from the runtime interface of the description. CAN and J1939
	/// actors are named after their channel; for example, a CAN channel of 2 gives "Iso15765Bus_2".
	/// SOVD actors are named after the cleaned-up IP address, and J1587 gets no explicit name. Any
	/// other description throws ArgumentOutOfRangeException. The method uses the static Akka
	/// Context, so it must run while this actor is processing a message.
	/// </summary>
	private static IActorRef CreateBusConnectionActor(IConnectionInformation connectionInformation)
	{
		ArgumentNullException.ThrowIfNull(connectionInformation);

		return connectionInformation switch
		{
			IIso15765CanConnectionInformation can => Context.CreateActor<Iso15765BusActor>($"Iso15765Bus_{can.Channel}"),
			IJ1587ConnectionInformation => Context.CreateActor<J1587BusActor>(),
			IJ1939ConnectionInformation j1939 => Context.CreateActor<J1939BusActor>($"J1939Bus_{j1939.Channel}"),
			ISovdConnectionInformation sovd => Context.CreateActor<SovdBusActor>("Sovd_" + sovd.IpAddress.CleanUpAsActorName()),
			_ => throw new ArgumentOutOfRangeException(nameof(connectionInformation))
		};
	}

	/// <summary>
	/// Handles the self-sent completion in Connected and moves on to Idle, which replays the stash.
	/// </summary>
	private void Connected(AdapterConnectCompletedMessage message)
	{
		Become(() => Idle());
	}

	/// <summary>
	/// Stores the current message in the stash until Idle is entered again.
	/// </summary>
	private void StashMessage(IMessage message)
	{
		this.logService.Debug("Stashing message: " + message.GetType().Name);
		Stash.Stash();
	}

	/// <summary>
	/// Blocking request. The node lister receives the Adapter as well as the cache snapshot, and
	/// the actor stays in Busy until the lister answers.
	/// </summary>
	private void ListNodes(AdapterListNodesMessage message)
	{
		try
		{
			var adapterNodeListerActor = Context.CreateActor<AdapterNodeListerActor>();
			// The new behaviour applies only from the next message on, so whether Become comes
			// before or after Tell makes no difference here.
			Become(() => Busy(adapterNodeListerActor));
			adapterNodeListerActor.Tell(new AdapterListNodesMessage(message.ReplyTo, message.NodeIds, message.Mode, Adapter, this.BusConnectionCache.ToImmutableDictionary()));
		}
		catch (Exception e)
		{
			// Re-entering Idle undoes a Busy switch that may already have happened, and
			// HandleError reports the failure to the caller.
			Become(() => Idle());
			HandleError(e, MapperService, message.ReplyTo, Self);
		}
	}

	private void IdentifyProducts(AdapterIdentifyProductMessage message)
	{
		try
		{
			var identifyProductActor = Context.CreateActor<AdapterProductIdentifierActor>();
			// Only the cache snapshot is sent; this worker does not get the Adapter.
			identifyProductActor.Tell(new AdapterIdentifyProductMessage(message.ReplyTo, this.BusConnectionCache.ToImmutableDictionary()));
			Become(() => Busy(identifyProductActor));
		}
		catch (Exception e)
		{
			Become(() => Idle());
			HandleError(e, MapperService, message.ReplyTo, Self);
		}
	}

	private void ListFaults(AdapterListFaultsMessage message)
	{
		// Neither blocking nor tracked: the fault lister runs alongside other requests and is not
		// stopped by a disconnect.
		Context.CreateActor<AdapterFaultListerActor>().Tell(new AdapterListFaultsMessage(message.ReplyTo, message.ProductInformation, message.NodeIds, message.FaultsFilter, message.ShouldReadExtendedData, message.FaultIdentifiers, message.ShouldReadSnapshot, this.BusConnectionCache.ToImmutableDictionary()));
	}

	private void ClearFaults(AdapterClearFaultsMessage message)
	{
		// Also untracked. Unlike the other handlers, it passes BusConnectionCache without calling
		// ToImmutableDictionary.
		Context.CreateActor<AdapterFaultClearerActor>().Tell(new AdapterClearFaultsMessage(message.ReplyTo,
			message.FaultIdentifiers, message.Nodes, message.ProductInformation, BusConnectionCache));
	}

	private void ListParameters(AdapterListParametersMessage message)
	{
		// Parallel request: tracking lets Idle drop the worker when it reports, and lets a
		// disconnect stop it while it is still running.
		var actor = Context.CreateActor<AdapterParameterListerActor>();
		this.workingActors.Add(actor);
		actor.Tell(new AdapterListParametersMessage(message.ReplyTo, message.PartnerId, message.ProductInformation, message.ListParameterInputs, this.BusConnectionCache.ToImmutableDictionary(), message.DisableDtcControl));
	}


	private void ExecuteRoutine(AdapterExecuteRoutineMessage message)
	{
		var actor = Context.CreateActor<AdapterRoutineExecutorActor>();
		this.workingActors.Add(actor);
		// The caller's cancellation token is forwarded along with the routine data.
		actor.Tell(new AdapterExecuteRoutineMessage(message.ReplyTo,
			message.ProductInformation, 
			message.PartnerId,
			message.RoutineCode,
			message.Pcmd,
			message.NodeId,
			message.Value,
			message.RequiresManualStop,
			message.CancellationToken,
			this.BusConnectionCache.ToImmutableDictionary()));
	}

	private void ExecuteSessionPump(AdapterExecuteSessionPumpMessage message)
	{
		try
		{
			var adapterSessionPumpExecutorActor = Context.CreateActor<AdapterSessionPumpExecutorActor>();
			// The actor stays in Busy for as long as the session pump worker runs, with the
			// requested duration passed through.
			adapterSessionPumpExecutorActor.Tell(new AdapterExecuteSessionPumpMessage(message.ReplyTo, message.Duration, this.BusConnectionCache.ToImmutableDictionary()));
			Become(() => Busy(adapterSessionPumpExecutorActor));
		}
		catch (Exception e)
		{
			Become(() => Idle());
			HandleError(e, MapperService, message.ReplyTo, Self);
		}
	}
	

	private void ResetNode(AdapterResetNodeMessage message)
	{
		try
		{
			var adapterNodeResetterActor = Context.CreateActor<AdapterNodeResetterActor>();
			// Same blocking pattern as ListNodes, except that Tell comes before Become.
			adapterNodeResetterActor.Tell(new AdapterResetNodeMessage(message.ReplyTo, message.ResetType, message.NodeIds, this.BusConnectionCache.ToImmutableDictionary()));
			Become(() => Busy(adapterNodeResetterActor));
		}
		catch (Exception e)
		{
			Become(() => Idle());
			HandleError(e, MapperService, message.ReplyTo, Self);
		}
	}

	private void ReadProductPowerState(AdapterReadProductPowerStateMessage message)
	{
		try
		{
			var adapterPowerStateReaderActor = Context.CreateActor<AdapterProductPowerStateReaderActor>();
			// Reading the power state blocks other requests until the reader answers.
			adapterPowerStateReaderActor.Tell(new AdapterReadProductPowerStateMessage(message.ReplyTo, this.BusConnectionCache.ToImmutableDictionary()));
			Become(() => Busy(adapterPowerStateReaderActor));
		}
		catch (Exception e)
		{
			Become(() => Idle());
			HandleError(e, MapperService, message.ReplyTo, Self);
		}
	}

	private void SetBroadcast(AdapterSetBroadcastMessage message)
	{
		try
		{
			var adapterSetBroadcastActor = Context.CreateActor<AdapterBroadcastSetterActor>();
			// The broadcast setting and node ids are passed on unchanged, and the actor waits in
			// Busy.
			adapterSetBroadcastActor.Tell(new AdapterSetBroadcastMessage(message.ReplyTo, message.EnableBroadcast, message.NodeIds, this.BusConnectionCache.ToImmutableDictionary()));
			Become(() => Busy(adapterSetBroadcastActor));
		}
		catch (Exception e)
		{
			Become(() => Idle());
			HandleError(e, MapperService, message.ReplyTo, Self);
		}
	}

	private void WriteParameters(AdapterWriteParametersMessage message)
	{
		try
		{
			var adapterParameterWriterActor = Context.CreateActor<AdapterParameterWriterActor>();
			// Parameter writes block: later requests are stashed until the writer replies.
			adapterParameterWriterActor.Tell(new AdapterWriteParametersMessage(message.ReplyTo, message.PartnerId, message.ProductInformation, message.WriteParameterInputs, this.BusConnectionCache.ToImmutableDictionary()));
			Become(() => Busy(adapterParameterWriterActor));
		}
		catch (Exception e)
		{
			Become(() => Idle());
			HandleError(e, MapperService, message.ReplyTo, Self);
		}
	}

	private void WriteNodes(AdapterWriteNodeMessage message)
	{
		try
		{
			// Node writes also block other requests until the writer answers.
			var nodeWriterActor = Context.CreateActor<AdapterNodeWriterActor>();
			Become(() => Busy(nodeWriterActor));
			nodeWriterActor.Tell(new AdapterWriteNodeMessage(message.ReplyTo, message.PartnerId, message.WriteNodeInput, message.ProductInformation, this.BusConnectionCache.ToImmutableDictionary()));
		}
		catch (Exception e)
		{
			Become(() => Idle());
			HandleError(e, MapperService, message.ReplyTo, Self);
		}
	}

	private void ControlParameters(AdapterControlParametersMessage message)
	{
		try
		{
			var adapterParameterControllerActor = Context.CreateActor<AdapterParameterControllerActor>();
			// Parameter control follows the same blocking pattern as the writes above.
			adapterParameterControllerActor.Tell(new AdapterControlParametersMessage(message.ReplyTo, message.PartnerId, message.ProductInformation, message.ControlParameterInputs, this.BusConnectionCache.ToImmutableDictionary()));
			Become(() => Busy(adapterParameterControllerActor));
		}
		catch (Exception e)
		{
			Become(() => Idle());
			HandleError(e, MapperService, message.ReplyTo, Self);
		}
	}

	private void MonitorParameters(AdapterMonitorParametersMessage message)
	{
		var actor = Context.CreateActor<AdapterParameterMonitorActor>();
		this.workingActors.Add(actor);
		// The monitor remains tracked until it reports back, so a disconnect stops it if it is
		// still running.
		actor.Tell(new AdapterMonitorParametersMessage(message.ReplyTo, message.PartnerId, message.ProductInformation, message.MonitorParameterInputs, message.CancellationToken, message.MonitoringInterval, this.BusConnectionCache.ToImmutableDictionary()));
	}

	private void SetNodeNormalMode(AdapterSetNodeNormalModeMessage message)
	{
		var actor = Context.CreateActor<AdapterNodeNormalModeSetterActor>();
		this.workingActors.Add(actor);
		// Tracked parallel worker for a single node id.
		actor.Tell(new AdapterSetNodeNormalModeMessage(message.ReplyTo, message.NodeId, this.BusConnectionCache.ToImmutableDictionary()));
	}

	private void ListLamps(AdapterListLampsMessage message)
	{
		var actor = Context.CreateActor<AdapterLampsListerActor>();
		this.workingActors.Add(actor);
		// Lamp listing runs in parallel and is tracked like the other non-blocking workers.
		actor.Tell(new AdapterListLampsMessage(message.ReplyTo, message.ProductInformation, this.BusConnectionCache.ToImmutableDictionary()));
	}

	private void SovdVehicleUpdateList(AdapterSovdVehicleUpdateListMessage message)
	{
		var actor = Context.CreateActor<AdapterSovdVehicleUpdateListerActor>();
		this.workingActors.Add(actor);
		// The SOVD requests below all follow the parallel pattern, each with its own worker and a
		// cache snapshot.
		actor.Tell(new AdapterSovdVehicleUpdateListMessage(message.ReplyTo, this.BusConnectionCache.ToImmutableDictionary(), message.ProductInformation));
	}

	private void SovdVehicleUpdateExecute(AdapterSovdVehicleUpdateExecuteMessage message)
	{
		var actor = Context.CreateActor<AdapterSovdVehicleUpdateExecutorActor>();
		this.workingActors.Add(actor);
		// The update package id and product information are passed through to the executor.
		actor.Tell(new AdapterSovdVehicleUpdateExecuteMessage(message.ReplyTo, this.BusConnectionCache.ToImmutableDictionary(), message.UpdatePackageId, message.ProductInformation));
	}
	private void SovdVehicleUpdatePushFiles(AdapterSovdVehicleUpdatePushFilesMessage message)
	{
		var actor = Context.CreateActor<AdapterSovdVehicleUpdatePushFilesExecutorActor>();
		this.workingActors.Add(actor);
		// The files to push are passed on as received, together with the product information.
		actor.Tell(new AdapterSovdVehicleUpdatePushFilesMessage(message.ReplyTo, this.BusConnectionCache.ToImmutableDictionary(), message.Files, message.ProductInformation));
	}

	private void SovdVehicleReport(AdapterSovdVehicleReportMessage message)
	{
		var actor = Context.CreateActor<AdapterSovdVehicleReportActor>();
		this.workingActors.Add(actor);
		// The report worker is tracked so that a disconnect can stop it.
		actor.Tell(new AdapterSovdVehicleReportMessage(message.ReplyTo, this.BusConnectionCache.ToImmutableDictionary(), message.ProductInformation));
	}

	// Forwards SOVD certificate status request
	private void SovdCertificateStatus(AdapterSovdCertificateStatusMessage message)
	{
		var actor = Context.CreateActor<AdapterSovdCertificateStatusActor>();
		this.workingActors.Add(actor);
		// Tracked like the other SOVD workers; the actor stays in Idle.
		actor.Tell(new AdapterSovdCertificateStatusMessage(message.ReplyTo, this.BusConnectionCache.ToImmutableDictionary(), message.ProductInformation));
	}

	// Forwards SOVD force CSR request
	private void SovdForceCsr(AdapterSovdForceCsrMessage message)
	{
		var actor = Context.CreateActor<AdapterSovdForceCsrActor>();
		this.workingActors.Add(actor);
		// The ECU selection from the request is passed on along with the cache snapshot.
		actor.Tell(new AdapterSovdForceCsrMessage(message.ReplyTo, this.BusConnectionCache.ToImmutableDictionary(), message.Ecus, message.ProductInformation));
	}

	// Forwards SOVD set time request
	private void SovdSetTime(AdapterSovdSetTimeMessage message)
	{
		var actor = Context.CreateActor<AdapterSovdTimeSetterActor>();
		this.workingActors.Add(actor);
		// Only the cache snapshot and product information are sent; the request carries no time
		// value here.
		actor.Tell(new AdapterSovdSetTimeMessage(message.ReplyTo, this.BusConnectionCache.ToImmutableDictionary(), message.ProductInformation));
	}

	// Forwards SOVD set well-known factory bundle request
	private void SovdSetWellKnownFactory(AdapterSovdSetWellKnownFactoryMessage message)
	{
		var actor = Context.CreateActor<AdapterSovdWellKnownFactorySetterActor>();
		this.workingActors.Add(actor);
		// The configuration URL is passed through unchanged.
		actor.Tell(new AdapterSovdSetWellKnownFactoryMessage(message.ReplyTo, this.BusConnectionCache.ToImmutableDictionary(), message.WellKnownConfigUrl, message.ProductInformation));
	}

	private void TransferFiles(AdapterTransferFilesMessage message)
	{
		var actor = Context.CreateActor<AdapterFileTransfererActor>();
		this.workingActors.Add(actor);
		// File transfers also run in parallel and are tracked, so a disconnect stops them.
		actor.Tell(new AdapterTransferFilesMessage(message.ReplyTo, message.NodeId, message.Path, message.FileInformationList, this.BusConnectionCache.ToImmutableDictionary()));
	}
}
