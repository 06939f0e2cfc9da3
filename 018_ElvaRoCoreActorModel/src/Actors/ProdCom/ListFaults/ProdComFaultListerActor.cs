/*
 * Fans one list-faults request out to several adapter actors and merges their replies into one
 * result stream for the caller's observer. The actor starts Idle and accepts only the request.
 * OnListFaults switches it to Busy, whose handlers share one CompositionProgress that combines the
 * adapters' progress. Each adapter progress reply becomes one OnNext. A finished or errored
 * combined status closes the observer and notifies the parent.
 */
using Akka.Actor;
using System.Diagnostics.CodeAnalysis;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.ListFaults;
using ElvaRo.Core.ActorModel.Messages.ProdCom.ListFaults;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.FaultAggregate.J1939;

namespace ElvaRo.Core.ActorModel.Actors.ProdCom.ListFaults;

[SuppressMessage("ReSharper", "InconsistentNaming")]
internal class ProdComFaultListerActor : ProdComExecutorActorBase<IFaultResult>
{
	private readonly ILogService logService;

	public ProdComFaultListerActor(ILogService logService)
	{
		this.logService = logService;
		// Idle is installed through Become, so before a request arrives the request handler is the
		// only behavior.
		Become(() => Idle());
	}

	private void Idle()
	{
		Receive<ProdComListFaultsMessage>(OnListFaults);
	}

	private void Busy(IObserver<IFaultResult> observer)
	{
		// Created anew each time Busy is installed, so progress from an earlier request is not
		// carried into this one.
		var compositionProgress = new CompositionProgress();

		Receive<ErroredMessage>(message =>
		{
			compositionProgress.MarkAsErrored();

			// Marking an error only closes the observer when the combined status turns Errored;
			// otherwise the error is recorded and nothing is sent.
			if (compositionProgress.Status == ProgressStatus.Errored)
			{
				observer.OnError(message.Exception);
				Context.Parent.Tell(message);
			}
		});

		Receive<AdapterListFaultsProgressMessage>(message =>
		{
			compositionProgress.UpdateProgress(Context.Sender, message.Progress);
			IFaultResult result = null;
			logService.Info($"received fault progress: has fault? {message.Value != null}, id:{message.Value?.Fault?.Identifier}");

			// J1939 results are rebuilt with the combined progress and keep their lamps. Any other
			// value, null included, becomes a plain FaultResult whose Fault may be null, and lamps
			// are not carried.
			if (message.Value is J1939FaultResult faultResult)
			{
				result = new J1939FaultResult
				{
					Progress = compositionProgress.Value,
					Fault = faultResult?.Fault,
					Lamps = faultResult?.Lamps
				};
			}
			else
			{
				result = new FaultResult
				{
					Progress = compositionProgress.Value,
					Fault = message.Value?.Fault
				};
				logService.Info($"result:{result.Fault?.Identifier}");
			}

			observer.OnNext(result);
		});

		Receive<AdapterListFaultsCompletedMessage>(message =>
		{
			compositionProgress.UpdateProgress(Sender, message.Progress);

			// Closing order is a final progress-only result, then OnCompleted, then the parent is
			// told with the last adapter's own progress rather than the combined value.
			if (compositionProgress.Status.IsFinished())
			{
				var result = new FaultResult
				{
					Progress = compositionProgress.Value
				};
				observer.OnNext(result);

				var listFaultsCompletedMessage = new ProdComListFaultsCompletedMessage(message.Progress);

				observer.OnCompleted();
				Context.Parent.Tell(listFaultsCompletedMessage);
			}
		});
	}

	private void OnListFaults(ProdComListFaultsMessage message)
	{
		Become(() => Busy(message.Observer));

		foreach (var faultActor in message.AdapterActors)
		{
			// Self is passed as the reply address so that adapter progress, completion and error
			// messages come back to this actor's Busy handlers.
			var msg = new AdapterListFaultsMessage(Self, message.ProductInformation, message.NodeIds, message.FaultsFilter, message.ShouldReadExtendedData, message.FaultIdentifiers, message.ShouldReadSnapshot);
			faultActor.Tell(msg);
		}
	}
}
