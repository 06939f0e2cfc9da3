/*
 * Checks certificate status over SOVD by forwarding a request to the first SOVD bus actor and
 * relaying its progress, completion or error back to the requester. The final outcome is also told
 * to the parent. The actor becomes Idle in PreStart and takes one request. It then switches to
 * Busy, bound to that request's ReplyTo, and tracks a single SingleProgress.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.SovdCertificateStatus;
using ElvaRo.Core.ActorModel.Messages.Bus.SovdCertificateStatus;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;

namespace ElvaRo.Core.ActorModel.Actors.Adapter.SovdCertificateStatus;

internal class AdapterSovdCertificateStatusActor : ProdComActorBase
{
	private readonly ILogService logService;
	private SingleProgress compositionProgress = null!; // Assigned when AdapterSovdCertificateStatusMessage is received.

	public AdapterSovdCertificateStatusActor(ILogService logService)
	{
		this.logService = logService;
	}

	protected override void PreStart() => Become(Idle);

	private void Idle()
	{
		Receive<AdapterSovdCertificateStatusMessage>(StartCheck);
	}

	private void Busy(IActorRef replyTo)
	{
		Receive<SovdBusCertificateStatusProgressMessage>(message =>
		{
			// Progress is taken from the bus message, and its payload Value is forwarded alongside
			// the updated progress.
			compositionProgress.UpdateProgress(message.Progress.Value);
			replyTo.Tell(new AdapterSovdCertificateStatusProgressMessage(compositionProgress, message.Value));
		});

		Receive<SovdBusCertificateStatusCompletedMessage>(message =>
		{
			compositionProgress.MarkAsCompleted();

			var completed = new AdapterSovdCertificateStatusCompletedMessage(compositionProgress);
			replyTo.Tell(completed);
			Context.Parent.Tell(completed);
		});

		Receive<ErroredMessage>(message =>
		{
			// The bus's ErroredMessage is forwarded unchanged, not rewrapped with this actor's
			// progress.
			compositionProgress.MarkAsErrored();
			replyTo.Tell(message);
			Context.Parent.Tell(message);
		});
	}

	private void StartCheck(AdapterSovdCertificateStatusMessage message)
	{
		try
		{
			// Yields null when BusActors is null, and a default pair with a null Value when no
			// SOVD key exists; the check below catches both.
			var busKv = message.BusActors?.FirstOrDefault(kv => kv.Key.ProtocolType == ProtocolType.Sovd);
			if (busKv == null || busKv.Value.Value == null)
			{
				// The error reply carries its own progress already marked errored, since
				// compositionProgress is not set yet.
				var errProg = new SingleProgress(); errProg.MarkAsErrored();
				var err = new ErroredMessage(new Core.Exceptions.AdapterNotSupportedException("SOVD bus not found."), errProg);
				message.ReplyTo.Tell(err);
				Context.Parent.Tell(err);
				return;
			}

			compositionProgress = new SingleProgress();

			Become(() => Busy(message.ReplyTo));

			busKv.Value.Value.Tell(new SovdBusCertificateStatusMessage(Self, message.ProductInformation));
		}
		catch (Exception ex)
		{
			// Failures while starting the check go to the base HandleError, together with the
			// requester, this actor and the parent.
			HandleError(ex, null, message.ReplyTo, Self, Context.Parent);
		}
	}
}
