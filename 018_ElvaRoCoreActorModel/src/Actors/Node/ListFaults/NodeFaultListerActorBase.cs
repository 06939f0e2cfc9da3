/*
 * Lists the faults of one node as an actor state machine. Idle accepts a NodeListFaultsMessage,
 * and RequestFaults subscribes to an observable that the subclass builds. Each response is mapped,
 * filtered and stamped with the node id, then checked against the faults already collected, and
 * the new ones are reported to ReplyTo as progress. On completion the observer posts
 * FaultProcessingCompleted to Self, so Busy handles the result as an ordinary message. If freeze
 * frames were requested and J1587 faults were found, a child reader actor takes over and the actor
 * stays in ReadingFreezeFrames until that child completes or errors.
 */
using System.Diagnostics.CodeAnalysis;
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Commands.Fault;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Node.ListFaults;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate.J1587;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Actors.Node.ListFaults;

internal abstract class NodeFaultListerActorBase<TNode, TNodeId, TResponse>
	: ProdComActorBase
	where TNode : INode
	where TNodeId : INodeId
	where TResponse : IFaultResponse
{
	/// <summary>
	/// Starts with one entry, for this actor alone; RequestFaults replaces it with a two-entry
	/// progress when freeze frames are to be read.
	/// </summary>
	private CompositionProgress compositionProgress = new(numberOfChildActors: 1);
	/// <summary>
	/// Assigned only when the request asks for freeze frames, which is the only case in which Busy
	/// dereferences it with the null-forgiving operator.
	/// </summary>
	private IActorRef? freezeFrameReaderActor;

	protected NodeFaultListerActorBase(
		[DisallowNull] IApciPlusService apciPlusService,
		[DisallowNull] IMapperService mapperService,
		[DisallowNull] ILogService logService)
	{
		// The DisallowNull attributes only guide the compiler, so nulls are still rejected at
		// runtime here.
		ArgumentNullException.ThrowIfNull(apciPlusService);
		ArgumentNullException.ThrowIfNull(mapperService);
		ArgumentNullException.ThrowIfNull(logService);
		ApciPlusService = apciPlusService;
		MapperService = mapperService;
		LogService = logService;
	}

	protected IApciPlusService ApciPlusService { get; private set; }
	protected IMapperService MapperService { get; private set; }
	protected ILogService LogService { get; private set; }

	protected override void PreStart()
	{
		// The actor starts in Idle, so a fault-list request must be the first message it handles.
		Become(Idle);
	}

	/// <summary>
	/// Fixes the node identifier in the faults. This may be necessary because
	/// the node identifier may not be set in the faults returned by the fault request
	/// It would require too much effort to make the fault request return the node
	/// identifier in all cases via The ApciPlusWrapper.
	/// </summary>
	/// <param name="faults">The faults returned by the fault request.</param>
	/// <param name="nodes">The nodes requested by the fault request.</param>
	protected abstract void FixNodeIdInFaults(IReadOnlyList<IFault> faults, IReadOnlyList<TNode> nodes);

	/// <summary>
	/// Called on each batch of mapped faults before node ids are fixed and before the batch is
	/// checked against faults already collected, so filtered-out faults are never reported.
	/// </summary>
	protected abstract void ApplyFiltersToResult<TMessage>(TMessage message, List<IFault> results)
		where TMessage : NodeListFaultsMessage<TNode>;

	/// <summary>
	/// The subclass receives the token source that a CancelMessage cancels while the actor is Busy;
	/// a null observable means nothing is subscribed.
	/// </summary>
	protected abstract Task<IObservable<TResponse>?> CreateFaultRequestObservable<TMessage>(TMessage message,
		CancellationTokenSource cancellationTokenSource)
		where TMessage : NodeListFaultsMessage<TNode>;

	private void Idle()
	{
		// ReceiveAsync suspends the mailbox until RequestFaults' task finishes, so no other
		// message is handled between the await and the switch to Busy.
		ReceiveAsync<NodeListFaultsMessage<TNode>>(RequestFaults);
	}

	private void Busy(CancellationTokenSource cancellationTokenSource)
	{
		Receive<CancelMessage>(_ => cancellationTokenSource?.Cancel());
		Receive<FaultProcessingCompleted>(completed =>
		{
			// Only J1587 faults are handed to the freeze frame reader; other fault types do not
			// trigger it.
			var resultFaultList = completed.ResultFaults.OfType<IJ1587Fault>().ToList();
			// If either condition fails, completion is reported straight away from this handler.
			if (completed.Message.ShouldReadFreezeFrames && !resultFaultList.IsNullOrEmpty())
			{
				freezeFrameReaderActor!.Tell(new J1587NodeReadFreezeFrameMessage<TNode>(Self, completed.Message.Node,
					completed.Message.Connection, completed.Message.ConnectionInformation,
					completed.Message.ProductInformation, resultFaultList));
				// The cancel and completion handlers of Busy are replaced; the J1587 faults stay
				// held here until the reader replies.
				Become(() => ReadingFreezeFrames(completed.Message, completed.CancellationTokenSource, resultFaultList));
				return;
			}

			// Mark progress as completed
			compositionProgress.MarkAsCompleted();

			// Send a complete message
			var nodeListFaultsCompletedMessage = new NodeListFaultsCompletedMessage(compositionProgress);
			completed.Message.ReplyTo.Tell(nodeListFaultsCompletedMessage, Self);
			// This avoids sending the completion twice when the parent is itself the requester.
			if (!Context.Parent.Equals(completed.Message.ReplyTo))
			{
				Context.Parent.Tell(nodeListFaultsCompletedMessage, Self);
			}
		});
	}

	/// <summary>
	/// Carries the request, the collected faults and the token source from the observer callback
	/// into the actor's message loop.
	/// </summary>
	public record FaultProcessingCompleted(
		NodeListFaultsMessage<TNode> Message,
		List<IFault> ResultFaults,
		CancellationTokenSource CancellationTokenSource);

	private async Task RequestFaults(NodeListFaultsMessage<TNode> nodeListFaultsMessage)
	{
		// Get the parent and sender actor reference
		var parent = Context.Parent;
		// Parent, ReplyTo and Self are copied to locals because the observer callbacks run outside
		// the actor's message handling, where Context must not be used.
		var replyTo = nodeListFaultsMessage.ReplyTo;
		var self = Context.Self;

		// Declared outside the try block so the callbacks and the catch block can dispose the
		// subscription.
		IDisposable? faultRequestDisposable = null;
		try
		{
			var cancellationTokenSource = new CancellationTokenSource();
			var observable = await CreateFaultRequestObservable(nodeListFaultsMessage, cancellationTokenSource);

			// Busy has no handler for a further NodeListFaultsMessage, so a second request does
			// not start another subscription.
			Become(() => Busy(cancellationTokenSource));

			if (nodeListFaultsMessage.ShouldReadFreezeFrames)
			{
				// One entry is for the reader child and one for this actor; each starts with
				// EmptyProgress until it reports.
				compositionProgress = new CompositionProgress(numberOfChildActors: 2);
				freezeFrameReaderActor = Context.CreateActor<J1587NodeFreezeFrameReaderActor>();
				compositionProgress.AddProgress(freezeFrameReaderActor, EmptyProgress.Instance);
			}

			compositionProgress.AddProgress(Self, EmptyProgress.Instance);
			var resultFaults = new List<IFault>();
			// Sent before any response arrives, so the caller sees the participants at zero
			// progress.
			replyTo.Tell(new NodeListFaultsProgressMessage(compositionProgress), self);
			// Holds this actor's own share of the work; each response copies it into its entry in
			// compositionProgress.
			var singleProgress = new SingleProgress();
			faultRequestDisposable = observable?.Subscribe(
				onNext: faultServiceResponse =>
				{
					try
					{
						// Update progress
						LogService.Info($"Progress: {faultServiceResponse.Progress}");
						singleProgress.UpdateProgress(faultServiceResponse.Progress);
						compositionProgress.UpdateProgress(self, singleProgress);

						// Notify the caller about what has been done.
						var results = MapperService.Map<IReadOnlyList<IFaultResult>>(faultServiceResponse);
						var faultResults = results
							.Where(r => r.Fault != null)
							.Select(r => r.Fault)
							.ToList();

						ApplyFiltersToResult(nodeListFaultsMessage, faultResults);
						FixNodeIdInFaults(faultResults, new[] { nodeListFaultsMessage.Node });
						// If earlier batches gave faults A and B and this one gives B and C, only
						// C comes back as new and is added to resultFaults.
						var newFaults = GetNewFaults(resultFaults, faultResults);
						resultFaults.AddRange(newFaults);
						var error = results.FirstOrDefault()?.Error;
						// When freeze frames will be read, the faults are not sent individually
						// here; ReadingFreezeFrames reports them later. Otherwise this branch
						// sends a progress update without a fault.
						if (newFaults.Any() && !nodeListFaultsMessage.ShouldReadFreezeFrames)
						{
							foreach (var fault in newFaults)
							{
								var faultResult = new FaultResult
								{
									Fault = fault,
									Progress = compositionProgress.Value,
									Error = error
								};
								replyTo.Tell(new NodeListFaultsProgressMessage(compositionProgress, faultResult), self);
							}
						}
						else
						{
							var faultResult = new FaultResult
							{
								Progress = compositionProgress.Value,
								Error = error
							};
							replyTo.Tell(new NodeListFaultsProgressMessage(compositionProgress, faultResult), self);
						}
					}
					catch (Exception exception)
					{
						// A failure while handling one response is reported as a mapped
						// FaultResult, and the subscription carries on.
						var faultResult = MapperService.Map<FaultResult>(exception);
						replyTo.Tell(new NodeListFaultsProgressMessage(compositionProgress, faultResult), self);
					}
				},
				onError: exception =>
				{
					LogService.Info($"Errored: {exception.CreateReport()}");
					HandleError(exception, MapperService, replyTo, self, parent);
					// The subscription is disposed after the error has been reported.
					faultRequestDisposable?.Dispose();
				},
				onCompleted: () =>
				{
					LogService.Info("Completed.");
					// Update progress
					singleProgress.MarkAsCompleted();
					compositionProgress.UpdateProgress(self, singleProgress);
					self.Tell(new FaultProcessingCompleted(nodeListFaultsMessage, resultFaults, cancellationTokenSource));
					faultRequestDisposable?.Dispose();
				});
		}
		catch (Exception exception)
		{
			// Catches failures in CreateFaultRequestObservable or in Subscribe, before any
			// callback has run.
			LogService.Info($"Errored: {exception.CreateReport()}");
			HandleError(exception, MapperService, replyTo, self, parent);
			faultRequestDisposable?.Dispose();
		}
	}

	private void ReadingFreezeFrames(NodeListFaultsMessage<TNode> nodeListFaultsMessage,
		CancellationTokenSource cancellationTokenSource, IReadOnlyList<IJ1587Fault> faultList)
	{
		Receive<J1587NodeReadFreezeFrameProgressMessage>(message =>
		{
			// Sender is the reader child, so this updates its entry in compositionProgress.
			compositionProgress.UpdateProgress(Sender, message.Progress);
			if (message.Value != null)
			{
				foreach (var fault in message.Value)
				{
					var faultResult = new FaultResult
					{
						Fault = fault,
						Progress = compositionProgress.Value
					};
					nodeListFaultsMessage.ReplyTo.Tell(new NodeListFaultsProgressMessage(compositionProgress, faultResult), Self);
				}
			}
			else
			{
				// A progress message without faults is still forwarded, so the caller sees
				// progress advance.
				var faultResult = new FaultResult
				{
					Progress = compositionProgress.Value
				};
				nodeListFaultsMessage.ReplyTo.Tell(new NodeListFaultsProgressMessage(compositionProgress, faultResult), Self);
			}
		});
		Receive<J1587NodeReadFreezeFrameCompletedMessage>(message =>
		{
			// First update the progress in the composition progress, for the data store writer for example.
			compositionProgress.UpdateProgress(Sender, message.Progress);

			// Completion is sent only once every entry is finished; this actor's own entry was
			// already finished in onCompleted.
			if (compositionProgress.Status.IsFinished())
			{
				LogService.Info("Completed.");
				var nodeListFaultsCompletedMessage = new NodeListFaultsCompletedMessage(compositionProgress);
				nodeListFaultsMessage.ReplyTo.Tell(nodeListFaultsCompletedMessage, Self);
				if (!Context.Parent.Equals(nodeListFaultsMessage.ReplyTo))
				{
					Context.Parent.Tell(nodeListFaultsCompletedMessage, Self);
				}
			}
		});
		Receive<ErroredMessage>(message =>
		{
			// If the reader fails, the J1587 faults found earlier are still sent without freeze
			// frame data before completion is forced.
			if (faultList.Any())
			{
				foreach (var fault in faultList)
				{
					var faultResult = new FaultResult
					{
						Fault = fault,
						Progress = compositionProgress.Value
					};
					nodeListFaultsMessage.ReplyTo.Tell(new NodeListFaultsProgressMessage(compositionProgress, faultResult), Self);
				}
			}

			compositionProgress.MarkAsCompleted();
			LogService.Error("Errored.");
			var nodeListFaultsCompletedMessage = new NodeListFaultsCompletedMessage(compositionProgress);
			nodeListFaultsMessage.ReplyTo.Tell(nodeListFaultsCompletedMessage, Self);
			if (!Context.Parent.Equals(nodeListFaultsMessage.ReplyTo))
			{
				Context.Parent.Tell(nodeListFaultsCompletedMessage, Self);
			}
		});
		// Registered last, so it only answers messages that none of the handlers above matched.
		Receive<IMessage>(message =>
			Sender.Tell(new InvalidStateMessage(message, @"ReadingFreezeFrames", @"Busy, no other action can be performed now. " + message.GetType().Name)));
	}

	/// <summary>
	/// Returns the faults of currentFaults that are not yet in allFaults, matching on NodeId and
	/// the string form of Identifier.
	/// </summary>
	private static IReadOnlyList<IFault> GetNewFaults(IReadOnlyList<IFault> allFaults,
		IReadOnlyList<IFault> currentFaults)
	{
		// With nothing collected yet the batch is returned unchanged, so repeated identifiers
		// within it are not collapsed on this path.
		if (allFaults.IsNullOrEmpty())
		{
			return currentFaults ?? Array.Empty<IFault>();
		}

		if (currentFaults.IsNullOrEmpty())
		{
			return Array.Empty<IFault>();
		}

		// This dictionary is built from the incoming batch; within each node, faults with the same
		// identifier string collapse to the first one.
		var allFaultsDictionary = currentFaults.GroupBy(cf => cf.NodeId)
			.Select(ng => new
			{
				NodeId = ng.Key,
				Faults = ng
				.ToList()
				.Select(f => new { f, id = f.Identifier.ToString() })
				.GroupBy(a => a.id, a => a.f)
				.Select(fg => new { Identifier = fg.Key, Fault = fg.First() })
				.ToDictionary(x => x.Identifier, x => x.Fault)
			})
			.ToDictionary(x => x.NodeId, x => x.Faults);

		// This dictionary is built from the faults already collected.
		var currentFaultsDictionaty = allFaults.GroupBy(cf => cf.NodeId)
			.Select(ng => new
			{
				NodeId = ng.Key,
				Faults = ng
				.ToList()
				.Select(f => new { f, id = f.Identifier.ToString() })
				.GroupBy(a => a.id, a => a.f)
				.Select(fg => new { Identifier = fg.Key, Fault = fg.First() })
				.ToDictionary(x => x.Identifier, x => x.Fault)
			})
			.ToDictionary(x => x.NodeId, x => x.Faults);

		// The union of node ids found on either side, each listed once.
		var allNodeIds = allFaultsDictionary
			.Concat(currentFaultsDictionaty)
			.Select(cf => cf.Key)
			.Distinct()
			.ToList();

		var result = new List<IFault>();
		foreach (var nodeId in allNodeIds)
		{
			// A node that appears only in the batch contributes all of its faults.
			if (!currentFaultsDictionaty.ContainsKey(nodeId) &&
				allFaultsDictionary.ContainsKey(nodeId))
			{
				result.AddRange(allFaultsDictionary[nodeId].Select(x => x.Value));
			}
			else if (allFaultsDictionary.ContainsKey(nodeId))
			{
				// For a node on both sides, an identifier is added only if the batch has it and
				// the collected faults do not; for example, collected {A} and batch {A, B} give B.
				foreach (var fault in allFaultsDictionary[nodeId].Select(x => x.Key)
					.Concat(currentFaultsDictionaty[nodeId].Select(x => x.Key))
					.Distinct()
					.ToList())
				{
					if (!currentFaultsDictionaty[nodeId].ContainsKey(fault) &&
						allFaultsDictionary[nodeId].ContainsKey(fault))
					{
						result.Add(allFaultsDictionary[nodeId][fault]);
					}
				}
			}
		}

		// The result is grouped by node in the order the dictionaries enumerate, not in the order
		// of the batch.
		return result;
	}
}
