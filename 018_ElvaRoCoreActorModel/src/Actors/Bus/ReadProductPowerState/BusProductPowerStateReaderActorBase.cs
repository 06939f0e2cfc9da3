/*
 * Runs one bus power-state read per actor. In Idle it accepts a BusReadProductPowerStateMessage
 * and asks the subclass for an observable of responses. It then switches to Busy and streams each
 * response to the requester as progress. On completion it marks the shared progress done and
 * notifies the requester and the parent. Errors go through HandleError unless the read was
 * cancelled. While Busy, a CancelMessage cancels the token given to the subclass and reports
 * completion to the parent, and any other IMessage is answered with an InvalidStateMessage.
 */
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Commands.VehiclePowerState;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages.Bus.ReadProductPowerState;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Results;

namespace ElvaRo.Core.ActorModel.Actors.Bus.ReadProductPowerState
{
	internal abstract partial class BusProductPowerStateReaderActorBase<TResponse> : ProdComActorBase
		where TResponse :  IVehiclePowerStateResponse

	{
		/// <summary>
		/// One progress instance for the actor's lifetime; every progress, completion and error
		/// message of a read carries it.
		/// </summary>
		private readonly SingleProgress progress = new();

		protected BusProductPowerStateReaderActorBase(
			[System.Diagnostics.CodeAnalysis.DisallowNull] IApciPlusService apciPlusService,
			[System.Diagnostics.CodeAnalysis.DisallowNull] IMapperService mapperService,
			[System.Diagnostics.CodeAnalysis.DisallowNull] ILogService logService
		)
		{
			ArgumentNullException.ThrowIfNull(apciPlusService);
			ArgumentNullException.ThrowIfNull(mapperService);
			ArgumentNullException.ThrowIfNull(logService);
			ApciPlusService = apciPlusService;
			MapperService = mapperService;
			LogService = logService;
		}

		protected override void PreStart() => Become(Idle);

		protected IApciPlusService ApciPlusService { get; private set; }
		protected IMapperService MapperService { get; private set; }
		protected ILogService LogService { get; private set; }

		private void Idle() => ReceiveAsync<BusReadProductPowerStateMessage>(RequestPowerState);

		private void Busy(CancellationTokenSource? cancellationTokenSource)
		{
			// Handlers are tried in registration order, so CancelMessage is matched before the
			// catch-all IMessage handler below.
			Receive<CancelMessage>(
				message =>
				{
					cancellationTokenSource?.Cancel();
					Context.Parent.Tell(new CompletedMessage(CompletedProgress.Instance));
				}
			);
			Receive<IMessage>(
				message =>
				{
					Context.Sender.Tell(
						new InvalidStateMessage(message, nameof(Busy), $"Reading Power State, no other action can be performed now. {message.GetType().Name}")
					);
				}
			);

		}

		private async Task RequestPowerState(BusReadProductPowerStateMessage message)
		{
			// Parent, ReplyTo and Self are captured here because the Rx callbacks run outside the
			// actor's message handling, where Context cannot be used.
			var parent = Context.Parent;
			var replyTo = message.ReplyTo;
			var self = Context.Self;
			IDisposable? nodeRequestDisposable = null;

			// Each power state the bus reports goes to the requester as progress with its result.
			void OnNodeReceived(TResponse response) =>
				replyTo.Tell(new BusReadProductPowerStateProgressMessage(progress, MapperService.Map<IProductPowerStateResult>(response)), self);

			try
			{
				replyTo.Tell(new BusReadProductPowerStateProgressMessage(EmptyProgress.Instance), self);

				var cancellationTokenSource = new CancellationTokenSource();
#pragma warning disable CA1725
				var nodeObservable = await CreateVehiclePowerStateRequestObservable(message.Connection, cancellationTokenSource);
#pragma warning restore CA1725

				// Busy is entered only after the observable exists, so a CancelMessage always
				// finds the token source this request uses.
				Become(() => Busy(cancellationTokenSource));
				replyTo.Tell(new BusReadProductPowerStateProgressMessage(progress), self);

				nodeRequestDisposable = nodeObservable.Subscribe(
					onNext: OnNodeReceived,
					onError: onError =>
					{
						LogService.Error($"Errored: {onError.CreateReport()}");

						// A cancelled read is finished by the CancelMessage handler, so its error
						// is logged but not reported again.
						if (!cancellationTokenSource.IsCancellationRequested)
						{
							HandleError(progress, onError, MapperService, replyTo, self, parent);
						}

						nodeRequestDisposable?.Dispose();
					},
					onCompleted: () =>
					{
						LogService.Info($"Completed.");

						if (cancellationTokenSource.IsCancellationRequested)
						{
							return;
						}

						progress.MarkAsCompleted();
						var completed = new BusReadProductPowerStateCompletedMessage(progress);
						replyTo.Tell(completed, self);
						// When the requester is the parent, one message is enough; otherwise both
						// receive it.
						if (!replyTo.Equals(parent))
						{
							parent.Tell(completed, self);
						}

						nodeRequestDisposable?.Dispose();
					}
				);
			}
			catch (Exception ex)
			{
				LogService.Error($"Errored: {ex.CreateReport()}");
				// Covers failures before subscription, such as the subclass throwing while it
				// builds the observable.
				HandleError(progress, ex, MapperService, replyTo, self, parent);
				nodeRequestDisposable?.Dispose();
			}
		}

		protected abstract Task<IObservable<TResponse>> CreateVehiclePowerStateRequestObservable(
			IConnection connection,
			CancellationTokenSource cancellationTokenSource);
	}
}
