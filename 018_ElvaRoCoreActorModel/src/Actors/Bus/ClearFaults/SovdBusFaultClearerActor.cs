/*
 * Clears diagnostic faults on a set of SOVD nodes named in a clear-faults message and reports
 * progress and the outcome. For each message, Idle sends a first progress message, then
 * ClearFaultsAsync picks nodes through GetNodesToClear and calls the SOVD service once per node.
 * Idle then turns the collected results into an errored or a completed message. Replies go to the
 * message's ReplyTo, and also to the parent when the parent is a different actor. One
 * SingleProgress per message is shared across these steps and advanced as nodes finish.
 */
using Akka.Actor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Bus.ClearFaults;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.SharedKernel.Exceptions;
using Sovd.Types.Interfaces;

namespace ElvaRo.Core.ActorModel.Actors.Bus.ClearFaults
{
	internal class SovdBusFaultClearerActor : ProdComActorBase
	{
		/// <summary>
		/// Progress scale for a whole run; each node gets an integer share, so three nodes add 33
		/// each and reach 99.
		/// </summary>
		private const int TotalProgressOfEndpointConsumption = 100;

		private readonly ILogService logService;
		private readonly ISovdService sovdService;
		private readonly IMapperService mapperService;

		public SovdBusFaultClearerActor(ISovdService sovdService, ILogService logService, IMapperService mapperService)
		{
			this.logService = logService;
			this.sovdService = sovdService;
			this.mapperService = mapperService;
		}

		protected override void PreStart()
		{
			// Installs the Idle handlers as the actor's behaviour before any message is processed.
			Become(() => Idle());
		}

		private void Idle()
		{
			ReceiveAsync<SovdBusClearFaultsMessage>(async message =>
			{
				var singleProgress = new SingleProgress();

				try
				{
					message.ReplyTo.Tell(new BusClearFaultsProgressMessage(singleProgress));

					var clearFaultsResults = await ClearFaultsAsync(message, singleProgress);
					// An empty list means no node was selected or every selected node had a blank
					// name; both are reported as no nodes found.
					if (clearFaultsResults.IsNullOrEmpty())
					{
						var noNodesFoundException = new NoNodesWereFoundException();

						singleProgress.MarkAsErrored();

						var sendMsg = new ErroredMessage(noNodesFoundException, singleProgress);
						message.ReplyTo.Tell(sendMsg);

						// Skips the parent copy when the parent is already the reply target, so it
						// gets the message once.
						if (message.ReplyTo != Context.Parent)
						{
							Context.Parent.Tell(sendMsg);
						}

						return;
					}

					var errors = clearFaultsResults.Where(x => x.Error != null).ToList();
					if (errors.Any())
					{
						singleProgress.MarkAsErrored();

						// Only the first failing node's error is reported; the other failures are
						// only logged.
						var sendMsg = new ErroredMessage(errors.First().Error!, singleProgress);
						message.ReplyTo.Tell(sendMsg);

						if (message.ReplyTo != Context.Parent)
						{
							Context.Parent.Tell(sendMsg);
						}

						return;
					}

					// Sets progress to the full 100 because the integer per-node shares can sum to
					// less, such as 99 for three nodes.
					singleProgress.UpdateProgress(TotalProgressOfEndpointConsumption);

					singleProgress.MarkAsCompleted();

					var completedProgessMessage = new BusClearFaultsCompletedMessage(singleProgress);
					message.ReplyTo.Tell(completedProgessMessage);

					if (message.ReplyTo != Context.Parent)
					{
						Context.Parent.Tell(completedProgessMessage);
					}
				}
				catch (Exception ex)
				{
					// Exceptions not turned into error results, for example non-HTTP failures from
					// a node, end here and go to the base class handler.
					HandleError(ex, mapperService, message.ReplyTo, Self, Context.Parent);
				}
			});
		}

		private async Task<IReadOnlyList<ClearFaultResult>> ClearFaultsAsync(
				SovdBusClearFaultsMessage message,
			SingleProgress singleProgress)
		{
			var results = new List<ClearFaultResult>();

			try
			{
				// Extract access URL from the connection in the message
				var accessUrl = message.SovdConnection?.AccessUrl ?? string.Empty;

				// Get the cached nodes, filtered by NodeIds when given
				var nodes = GetNodesToClear(message);

				if (nodes.IsNullOrEmpty())
				{
					logService.Debug("No nodes to clear faults for");
					return results;
				}

				var progressPerNode = nodes.Count > 0
					? TotalProgressOfEndpointConsumption / nodes.Count
					: 0;

				uint currentProgress = 0;

				// Clear faults for each node
				foreach (var node in nodes)
				{
					try
					{
						// A node with a blank name adds no result and does not advance progress.
						var nodeId = node.NodeName?.ToString();
						if (string.IsNullOrWhiteSpace(nodeId))
						{
							logService.Warn($"Unable to determine nodeId for node: {node}");
							continue;
						}

						// An HttpCommunicationException from this call becomes an error result
						// below, so the loop goes on with the next node; other exceptions leave
						// the loop.
						var result = await ClearFaultsForNodeAsync(accessUrl, nodeId, message.SovdConnection);
						results.Add(result);

						// Update progress
						currentProgress += (uint)progressPerNode;
						singleProgress.UpdateProgress(currentProgress);

						// This result carries only the running total for the progress message and
						// is not added to results.
						var progressResult = new ClearFaultResult
						{
							Progress = currentProgress
						};

						var clearFaultsProgressMessage = new BusClearFaultsProgressMessage(singleProgress, progressResult);
						message.ReplyTo.Tell(clearFaultsProgressMessage);
					}
					catch (HttpCommunicationException httpCommunicationException)
					{
						logService.Warn($"Failed to clear faults for node {node}: {httpCommunicationException.Message}");
						results.Add(new ClearFaultResult
						{
							Error = httpCommunicationException
						});
					}
				}

				return results;
			}
			catch (HttpCommunicationException httpCommunicationException)
			{
				// Records HTTP errors raised outside the per-node catch, so Idle reports an error
				// instead of no nodes.
				results.Add(new ClearFaultResult
				{
					Error = httpCommunicationException
				});
			}

			return results;
		}

		private async Task<ClearFaultResult> ClearFaultsForNodeAsync(
			string accessUrl,
			string nodeId,
			ISovdConnection? connection)
		{
			try
			{
				await sovdService.ClearFaults(nodeId, connection);

				logService.Info($"Successfully cleared faults for node {nodeId}");

				// A node's result holds the full progress value and no error, which Idle counts as
				// success.
				return new ClearFaultResult
				{
					Progress = TotalProgressOfEndpointConsumption
				};
			}
			catch (Exception ex)
			{
				logService.Error($"Failed to clear faults for node {nodeId}: {ex.Message}");
				throw;
			}
		}

		/// <summary>
		/// Candidate nodes are the keys of the message's NodeActors dictionary.
		/// </summary>
		private IReadOnlyList<IIso15765SovdNode> GetNodesToClear(SovdBusClearFaultsMessage message)
		{
			// Check if NodeActors dictionary has been populated
			if (message.NodeActors.IsNullOrEmpty())
			{
				logService.Warn("No cached nodes provided for fault clearing.");
				return Array.Empty<IIso15765SovdNode>();
			}

			// If specific node IDs are provided, filter the cached nodes
			var selectedNodes = message.NodeActors.Keys.ToList();

			if (!message.NodeIds.IsNullOrEmpty())
			{
				// Keeps a node only when some requested id is an INodeName equal to its NodeName;
				// ids of other types never match, and if none match, Idle reports no nodes found.
				selectedNodes = selectedNodes
					.Where(node => message.NodeIds.Any(nodeId =>
						nodeId is ElvaRo.Core.ValueObjects.NodeAggregate.INodeName nodeName &&
						node.NodeName != null && nodeName.Equals(node.NodeName)))
					.ToList();
			}

			logService.Debug($"Using {selectedNodes.Count} cached nodes for fault clearing");
			return selectedNodes;
		}
	}
}
