/*
 * Runs a J1587 routine on a node as an actor that switches between an idle behavior, which accepts
 * an execute-routine request, and a busy behavior held until that routine's response stream ends
 * or is cancelled. ExecuteRoutine builds the request through
 * CreateExecuteRoutineRequestObservable, subscribes to the returned observable, and forwards each
 * mapped response as progress to the message's ReplyTo actor. Completion is told to both ReplyTo
 * and the parent, and errors are passed to HandleError. The stream callbacks never switch behavior
 * themselves; they send a private RoutineFinishedMessage to the actor, and Busy returns to Idle
 * only when that message carries its own token source.
 */
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Commands.OnVehicleTest.Tea2;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Domain.ValueRecord;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Node.ExecuteRoutine;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using ElvaRo.Core.ValueObjects.RoutineAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;
using System.Diagnostics.CodeAnalysis;

namespace ElvaRo.Core.ActorModel.Actors.Node.ExecuteRoutine;

internal class J1587NodeRoutineExecutorActor : ProdComActorBase
{
	public J1587NodeRoutineExecutorActor([DisallowNull] IDataSourceFactory dataSourceFactory, [DisallowNull] IApciPlusService apciPlusService, [DisallowNull] IMapperService mapperService, [DisallowNull] ILogService logService)
	{
		ArgumentNullException.ThrowIfNull(dataSourceFactory);
		ArgumentNullException.ThrowIfNull(apciPlusService);
		ArgumentNullException.ThrowIfNull(mapperService);
		ArgumentNullException.ThrowIfNull(logService);

		DataSourceFactory = dataSourceFactory;
		ApciPlusService = apciPlusService;
		MapperService = mapperService;
		LogService = logService;
	}

	/// <summary>
	/// The actor starts in Idle so the first execute request is handled; each Become replaces the
	/// previous handlers, so only one routine is accepted at a time.
	/// </summary>
	protected override void PreStart() => Become(() => Idle());

	protected IDataSourceFactory DataSourceFactory { get; private set; }
	protected IApciPlusService ApciPlusService { get; private set; }
	protected IMapperService MapperService { get; private set; }
	protected ILogService LogService { get; private set; }

	/// <summary>
	/// Idle state
	/// </summary>
	protected virtual void Idle()
	{
		ReceiveAsync<NodeExecuteRoutineMessage<IJ1587Node>>(ExecuteRoutine);
	}

	/// <summary>
	/// Busy State
	/// </summary>
	/// <param name="cancellationTokenSource">The cancellationTokenSource.</param>
	private void Busy(CancellationTokenSource cancellationTokenSource)
	{
		// Cancel acts on the linked source only, so the caller's own token stays untouched while
		// the registered log callback runs and the pending request sees cancellation. The actor
		// returns to Idle at once, without waiting for the stream to end.
		Receive<CancelMessage>(message =>
		{
			cancellationTokenSource?.Cancel();

			Become(() => Idle());
		});

		// The running routine has ended; only the routine that entered this Busy state returns to Idle.
		Receive<RoutineFinishedMessage>(message =>
		{
			// The reference check drops a late finish message from an earlier routine. For
			// example, after a cancel and a new request, the old stream's completion must not end
			// the new routine's Busy state.
			if (message.Source == cancellationTokenSource)
			{
				Become(() => Idle());
			}
		});

		// Any other IMessage, including a second execute request, is answered with
		// InvalidStateMessage. CancelMessage is registered first, so this handler does not catch
		// it.
		Receive<IMessage>(message =>
		{
			Sender.Tell(new InvalidStateMessage(message, nameof(Busy), $"Running routine, no other action can be performed now. {message.GetType().Name}"));
		});
	}

	/// <summary>
	/// Executes the routine.
	/// </summary>
	/// <param name="message">The message.</param>
	/// <returns></returns>
	private async Task ExecuteRoutine(NodeExecuteRoutineMessage<IJ1587Node> message)
	{
		SingleProgress progress = new();

		// Context and Sender are only valid while the actor handles a message, and the Rx
		// callbacks run later, so the needed references are captured into locals here.
		IActorRef replyTo = message.ReplyTo;
		IActorRef parent = Context.Parent;
		IActorRef self = Context.Self;

		IDisposable? disposableRequest = null;

		try
		{
			// Create a linked token source
			CancellationTokenSource linkedSource = CancellationTokenSource.CreateLinkedTokenSource(message.CancellationToken);

			// Register a callback for the linked token source
			CancellationToken linkedToken = linkedSource.Token;
			linkedToken.Register(() =>
			{
				LogService.Info($"ExecuteRoutine cancellation requested. RoutineIdentifier: '{message.Pcmd}', Node: '{message.Node?.Id}'");
			});

			IObservable<ITea2OnVehicleTestResponse> request = await CreateExecuteRoutineRequestObservable(message.Node, message.Connection, message.ConnectionInformation, message.ProductInformation, message.PartnerId, message.Value, message.RoutineCode, message.Pcmd, message.RequiresManualStop, linkedSource.Token);

			// Busy is entered only after the observable exists. It receives the same linked source
			// that the finish messages carry, so the reference check in Busy can match them.
			Become(() => Busy(linkedSource));

			// A first progress message with fresh progress is sent before any response arrives.
			replyTo.Tell(new NodeExecuteRoutineProgressMessage(progress), self);

			// Set by the first terminal callback, so only one of error or completion is reported
			// and any later onNext calls are ignored.
			bool isFinished = false;
			
			disposableRequest = request.Subscribe(
				onNext: response =>
				{
					if (isFinished)
					{
						return;
					}

					LogService.Info($"{response.Progress}");

					progress.UpdateProgress(response.Progress);

					ExecuteRoutineResult result = MapperService.Map<ExecuteRoutineResult>(response);
					NodeExecuteRoutineProgressMessage progressMessage = new((IProgress)progress, (IExecuteRoutineResult)result);

					replyTo.Tell(progressMessage, self);
				},
				onError: onError =>
				{
					if (isFinished)
					{
						return;
					}
					isFinished = true;

					LogService.Error("Errored: " + onError.CreateReport());

					HandleError(progress, onError, MapperService, replyTo, self, parent);

					// disposableRequest is still null if the stream errors during Subscribe
					// itself, before the assignment, so the null-conditional call skips disposal
					// in that case.
					disposableRequest?.Dispose();

					self.Tell(new RoutineFinishedMessage(linkedSource), self);
				},
				onCompleted: () =>
				{
					if (isFinished)
					{
						return;
					}
					isFinished = true;

					LogService.Info("Completed.");

					progress.MarkAsCompleted();

					NodeExecuteRoutineCompletedMessage completedMessage = new(progress);

					replyTo.Tell(completedMessage, self);
					// Completion is also reported to the parent; on the error path the parent is
					// handed to HandleError instead.
					parent.Tell(completedMessage, self);

					disposableRequest?.Dispose();

					// The switch back to Idle is done by the actor itself when it handles this message.
					self.Tell(new RoutineFinishedMessage(linkedSource), self);
				});
		}
		catch (Exception exception)
		{
			LogService.Error(exception.CreateReport() ?? "");

			HandleError(progress, exception, MapperService, replyTo, self, parent);

			// This covers failures both before and after Busy was entered, so the actor is set
			// back to Idle here directly.
			Become(() => Idle());
		}
	}

	/// <summary>
	/// Creates the execute routine request observable.
	/// </summary>
	/// <param name="node">The node.</param>
	/// <param name="connection">The connection.</param>
	/// <param name="connectionInformation">The connection information.</param>
	/// <param name="productInformation">The product information.</param>
	/// <param name="partnerId">The partner identifier.</param>
	/// <param name="value">The value.</param>
	/// <param name="routineCode">Routine code.</param>
	/// <param name="pcmd">The Routine identifier.</param>
	/// <param name="requiresManualStop">Whether or not the executed routine requires to be stopped manually.</param>
	/// <param name="cancellationToken">The cancellation token.</param>
	/// <returns></returns>
	protected async Task<IObservable<ITea2OnVehicleTestResponse>> CreateExecuteRoutineRequestObservable(IJ1587Node node, IConnection connection, IConnectionInformation connectionInformation, IProductInformation productInformation, string partnerId, IValue value, string routineCode, ElvaRo.Core.ValueObjects.RoutineAggregate.PcmdType pcmd, bool requiresManualStop, CancellationToken cancellationToken)
	{
		// A new data source is created for each request from the connection and product
		// information; the node, partner id, value and pcmd are mapped to the wrapper's types.
		Tea2OnVehicleTestRequest request = new()
		{
			Tea2Node = MapperService.Map<ITea2Node>(node),
			Connection = connection,
			DataSource = DataSourceFactory.CreateDataSource(connectionInformation, productInformation),
			Fingerprint = MapperService.Map<ITea2Fingerprint>(partnerId),
			Value = MapperService.Map<IValueRecord>(value),
			Pcmd = MapperService.Map<ElvaRo.ApciPlusWrapper.Domain.PcmdType>(pcmd),
			RequiresManualStop = requiresManualStop
		};

		// Awaiting only yields the response stream; the responses themselves arrive later through
		// the subscription in ExecuteRoutine.
		return await ApciPlusService.HandleAsync<ITea2OnVehicleTestResponse>(request, cancellationToken);
	}

	/// <summary>
	/// Sent to self when a routine stream has errored or completed.
	/// </summary>
	private sealed record RoutineFinishedMessage(CancellationTokenSource Source);
}
