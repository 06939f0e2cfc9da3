/*
 * Fans one list-lamps request out to several adapter actors and merges their replies for the
 * caller's observer. The actor starts Idle. The request switches it to Busy, where one
 * CompositionProgress combines each adapter's progress. Every progress reply is forwarded, and a
 * finished or errored combined status ends the observer and notifies the parent.
 */
using Akka.Actor;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.ListLamps;
using ElvaRo.Core.ActorModel.Messages.ProdCom.ListLamps;
using ElvaRo.Core.Interfaces.Results;

namespace ElvaRo.Core.ActorModel.Actors.ProdCom.ListLamps;

[SuppressMessage("ReSharper", "InconsistentNaming")]
internal class ProdComLampsListerActor : ProdComExecutorActorBase<IListLampsResult>
{
	public ProdComLampsListerActor()
	{
		Become(() => Idle());
	}

	private void Idle()
	{
		Receive<ProdComListLampsMessage>(OnListLamps);
	}

	private void Busy(IObserver<IListLampsResult> observer)
	{
		// Created fresh per request, so combined progress starts over each time Busy is installed.
		var compositionProgress = new CompositionProgress();

		Receive<ErroredMessage>(message =>
		{
			compositionProgress.MarkAsErrored();

			if (compositionProgress.Status == ProgressStatus.Errored)
			{
				observer.OnError(message.Exception);
				Context.Parent.Tell(message);
			}
		});

		Receive<AdapterListLampsProgressMessage>(message =>
		{
			compositionProgress.UpdateProgress(Context.Sender, message.Progress);

			// Each reply produces one result carrying the combined progress, not the adapter's
			// own. A null Value still yields a result, with null Lamps.
			var result = new ListLampsResult
			{
				Progress = compositionProgress.Value,
				Lamps = message.Value?.Lamps
			};

			observer.OnNext(result);
		});

		Receive<AdapterListLampsCompletedMessage>(message =>
		{
			compositionProgress.UpdateProgress(Sender, message.Progress);

			// Only a finished combined status completes the observer. Unlike progress replies, no
			// final result is pushed before OnCompleted.
			if (compositionProgress.Status.IsFinished())
			{
				// The parent receives the whole combined progress object rather than the last
				// adapter's progress.
				var completedMessage = new ProdComListLampsCompletedMessage(compositionProgress);

				observer.OnCompleted();
				Context.Parent.Tell(completedMessage);
			}
		});
	}

	private void OnListLamps(ProdComListLampsMessage message)
	{
		Become(() => Busy(message.Observer));

		foreach (var adapterActor in message.AdapterActors)
		{
			// Self is the reply address, so each adapter's replies reach this actor's Busy
			// handlers.
			var msg = new AdapterListLampsMessage(Self, message.ProductInformation);
			adapterActor.Tell(msg);
		}
	}
}
