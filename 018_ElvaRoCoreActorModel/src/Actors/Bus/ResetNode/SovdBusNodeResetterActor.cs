/*
 * Resets every cached node over a SOVD connection on request, in parallel. Idle handles a
 * SovdBusResetNodeMessage and first reports that the reset has started. It fails with
 * NoNodesWereFoundException when the message holds no node actors, and warns about requested ids
 * absent from the cache. It then resets each node and advances a shared progress as each one
 * finishes. Completion goes to the requester and, if different, to the parent; any exception goes
 * through HandleError.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Bus.ResetNode;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;

namespace ElvaRo.Core.ActorModel.Actors.Bus.ResetNode;

internal class SovdBusNodeResetterActor : ProdComActorBase
{
	private readonly Sovd.Types.Interfaces.ISovdService sovdService;
	private readonly ILogService logService;
	private readonly IMapperService mapperService;

	const int TotalProgress = 100;
	/// <summary>
	/// Guards currentProgress, which the parallel reset continuations update from thread-pool
	/// threads.
	/// </summary>
	private readonly System.Threading.Lock lockObject;

	public SovdBusNodeResetterActor(
		Sovd.Types.Interfaces.ISovdService sovdService,
		ILogService logService,
		IMapperService mapperService)
	{
		this.sovdService = sovdService;
		this.logService = logService;
		this.mapperService = mapperService;
		lockObject = new System.Threading.Lock();
	}

	protected override void PreStart()
	{
		Become(Idle);
	}

	private void Idle()
	{
		ReceiveAsync<SovdBusResetNodeMessage>(
		async message =>
		{
		// declared outside try so the catch block can produce a properly-progressed
		// ErroredMessage even when a node reset task throws
		var progress = new SingleProgress();

		try
		{
			message.ReplyTo.Tell(new BusResetNodeProgressMessage(progress));

			// A null NodeActors map counts as empty and ends in the no-nodes error.
			var nodes = message.NodeActors?.Keys.ToList() ?? [];

			if (nodes.Count == 0)
			{
				logService.Warn("SovdBusNodeResetterActor: no nodes to reset.");
				var noNodesMsg = new ErroredMessage(
					new NoNodesWereFoundException(),
					progress
				);
				message.ReplyTo.Tell(noNodesMsg);
				Context.Parent.Tell(noNodesMsg);
				return;
			}

			// Missing ids are only reported; the reset still runs for the cached nodes.
			ReportMissingNodes(message, progress);

			// Integer share of 100: with 3 nodes each adds 33, reaching 99 before MarkAsCompleted.
			uint progressPerNode = (uint)(TotalProgress / nodes.Count);
			uint currentProgress = 0;

			// reset nodes in parallel and update progress as each one completes
			await Task.WhenAll(nodes.Select(async node =>
			{
				logService.Info($"SovdBusNodeResetterActor: resetting node '{node.NodeName}'.");
				// After ConfigureAwait(false) the rest of this lambda may run off the actor's
				// context, so it uses message.ReplyTo rather than Context.
				await sovdService
					.ResetNode(message.SovdConnection, node.NodeName, message.ResetType)
					.ConfigureAwait(false);

				lock (lockObject)
				{
					currentProgress += progressPerNode;
				}

				progress.UpdateProgress(currentProgress);
				message.ReplyTo.Tell(new BusResetNodeProgressMessage(progress));
			}));

			progress.MarkAsCompleted();
			var completed = new BusResetNodeCompletedMessage(progress);
			message.ReplyTo.Tell(completed);
			if (!message.ReplyTo.Equals(Context.Parent))
			{
				Context.Parent.Tell(completed);
			}
		}
		catch (Exception ex)
		{
			logService.Error("SovdBusNodeResetterActor error: " + ex.Message);
			HandleError(progress, ex, mapperService, message.ReplyTo, Self, Context.Parent);
		}
		}
		);
	}

	private void ReportMissingNodes(SovdBusResetNodeMessage message, SingleProgress progress)
	{
		if (message.RequestedNodeIds.IsNullOrEmpty()) return;
		// Only node names that are IIso15765NodeId take part in the comparison.
		var cachedIds =
			(message.NodeActors?.Keys.Select(n => n.NodeName).OfType<Core.ValueObjects.NodeAggregate.IIso15765NodeId>()
			 ?? Enumerable.Empty<Core.ValueObjects.NodeAggregate.IIso15765NodeId>())
			.ToHashSet();

		// Each requested id not among the cached node names sends its own progress message
		// carrying the mapped NodeNotFoundInCacheException.
		foreach (var id in message.RequestedNodeIds)
		{
			if (!cachedIds.Contains(id))
			{
				logService.Warn($"SovdBusNodeResetterActor: node '{id}' not found in cache.");
				var ex = new NodeNotFoundInCacheException(id);
				message.ReplyTo.Tell(new BusResetNodeProgressMessage(
					progress,
					mapperService.Map<SharedKernel.Exceptions.ExceptionBase>(ex)
				));
			}
		}
	}
}
