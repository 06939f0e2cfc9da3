/*
 * Lists the nodes on a J1587 bus and then adds a chassis identifier to each, read from parameter
 * 237, by moving through three behaviours: Idle, ListingNodes and ReadingPid237ForChassisId. A
 * list request starts a node lister child and a parameter lister child and tracks both in one
 * shared CompositionProgress, which every progress reply to the requester carries. Distinct nodes
 * reported by the node lister are collected. When node listing completes, those nodes are passed
 * to the parameter lister, and any chassis ids read back are attached to matching J1587Node
 * objects, which are then reported and sent to the parent's cache.
 */
using INode = ElvaRo.Core.ValueObjects.NodeAggregate.INode;
using Akka.Actor;

using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Bus.ListNodes;
using ElvaRo.Core.ActorModel.Messages.Bus.ListParameters;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;

using System;
using System.Collections.Generic;
using System.Linq;
using ParameterProperty = ElvaRo.ApciPlusWrapper.Domain.ParameterProperty;

namespace ElvaRo.Core.ActorModel.Actors.Bus.ListNodes;

internal class J1587BusNodeListerActor : ProdComActorBase
{
	/// <summary>
	/// Passed as the product information of the PID 237 request, carrying an empty chassis
	/// identifier.
	/// </summary>
	private static readonly IProductInformation DefaultProductInformation = new ProductInformation(chassisId: ChassisIdentifier.Empty);

	private static readonly IPid Pid237 = new Pid { Number = 237 };

	/// <summary>
	/// A single input whose only filter selects PID 237, so the parameter lister reads just that
	/// parameter.
	/// </summary>
	private static readonly IReadOnlyList<IListParameterInput> Pid237ListParameterInput = new List<IListParameterInput>(1)
		{
					new ListParameterInput
						{
									ParameterFilters = new List<IListParameterFilter>
											{
												new ParameterIdFilter
													{
															ParameterId = Pid237,
													},
											},
						},
			};

	private readonly IMapperService mapperService;

	public J1587BusNodeListerActor(IMapperService mapperService)
	{
		ArgumentNullException.ThrowIfNull(mapperService);

		this.mapperService = mapperService;

		// The actor starts in Idle, and each later Become swaps in a new set of handlers.
		this.Become(() => this.Idle());
	}

	private void Idle()
	{
		this.Receive((J1587BusListNodesMessage message) => {
			// Each request gets its own pair of children, stopped later with PoisonPill.
			IActorRef nodeListerActor = Context.CreateActor<J1587BusNodeListerChildActor>();

			IActorRef parameterListerActor = Context.CreateActor<ListParameters.J1587BusParameterListerActor>();

			// Both children are registered with empty progress before the first reply, so the
			// requester's first progress message already covers both.
			CompositionProgress compositionProgress = new();
			compositionProgress.AddProgress(nodeListerActor, EmptyProgress.Instance);
			compositionProgress.AddProgress(parameterListerActor, EmptyProgress.Instance);

			message.ReplyTo.Tell(
				new BusListNodesProgressMessage(compositionProgress));

			// Switching here means the children's replies are handled by the ListingNodes
			// handlers, which capture the original requester and both children.
			this.Become(() => this.ListingNodes(
				replyTo: message.ReplyTo,
				connection: message.Connection,
				connectionInformation: message.ConnectionInformation,
				compositionProgress,
				nodeListerActor,
				parameterListerActor));

			// Same request, but replyTo is this actor, so the child's progress and completion come
			// back here and not to the original requester.
			J1587BusListNodesMessage busListNodeMessage = new(
				replyTo: this.Self,
				connection: message.Connection,
				connectionInformation: message.ConnectionInformation,
				mode: message.Mode,
				nodeIds: message.NodeIds);

			//Cannot tell to Actor since poison pill
			nodeListerActor.Tell(busListNodeMessage);
		});
	}

	private void ListingNodes(IActorRef replyTo, IConnection connection, IJ1587ConnectionInformation connectionInformation, CompositionProgress compositionProgress, IActorRef nodeListerActor, IActorRef parameterListerActor)
	{
		// Collects distinct nodes using INode equality, so a node reported several times is kept
		// once.
		List<INode> reportedNodes = [];

		this.Receive((BusListNodesProgressMessage message) => {
			// Progress is stored per sending child, keyed by Sender.
			compositionProgress.UpdateProgress(this.Sender, message.Progress);

			// A message with no value or no node only refreshes progress.
			if (message.Value?.Node is not null && !reportedNodes.Contains(message.Value.Node))
			{
				reportedNodes.Add(message.Value.Node);
			}

			replyTo.Tell(
				new BusListNodesProgressMessage(compositionProgress));
		});

		// Cache requests from the children are passed to the parent unchanged.
		this.Receive((BusAddNodeToCacheMessage<IJ1587Node> message) => Context.Parent.Tell(message));

		this.Receive((BusListNodesCompletedMessage message) => {
			compositionProgress.UpdateProgress(this.Sender, message.Progress);

			replyTo.Tell(new BusListNodesProgressMessage(compositionProgress));

			//Completed, tell node lister actor
			nodeListerActor.Tell(PoisonPill.Instance);

			//Report nodes using parameter 237
			Dictionary<INode, IActorRef> nodeSoftwareIdentification = reportedNodes.ToDictionary(k => k, v => (IActorRef)null);

			// The dictionary maps every collected node to a null actor reference; it is empty only
			// when no node was reported, and then the PID 237 read is skipped.
			if (!nodeSoftwareIdentification.IsNullOrEmpty())
			{
				this.Become(() => this.ReadingPid237ForChassisId(
					replyTo: replyTo,
					parameterListerActor: parameterListerActor,
					compositionProgress: compositionProgress,
					nodes: reportedNodes));

				BusListParametersMessage busListParameterMessage = new(
					replyTo: this.Self,
					connection: connection,
					partnerId: "PC7777",
					connectionInformation: connectionInformation,
					productInformation: DefaultProductInformation,
					listParameterInputs: Pid237ListParameterInput,
					nodeActors: nodeSoftwareIdentification,
					parameterProperty: ValueObjects.ParameterAggregate.ParameterProperty.Value);

				//Cannot tell to Actor since poison pill
				parameterListerActor.Tell(busListParameterMessage);
			}
			else
			{
				// With no nodes the whole composition finishes here, and the parameter lister is
				// never sent a request.
				compositionProgress.MarkAsCompleted();

				BusListNodesCompletedMessage busCompletedMessage = new(compositionProgress);

				replyTo.Tell(busCompletedMessage);

				//Only tell parent if not self
				if (!Context.Parent.Equals(replyTo))
				{
					// Skipped when the parent is also the requester, so it does not get the
					// completion twice.
					Context.Parent.Tell(busCompletedMessage);
				}
			}
		});

		// Cancellation is forwarded to the node lister, while the parameter lister, not yet in
		// use, is stopped.
		this.Receive((CancelMessage message) => {
			nodeListerActor.Tell(message);

			parameterListerActor.Tell(PoisonPill.Instance);
		});

		// An error from either child stops both children and ends the request as errored.
		this.Receive((ErroredMessage message) => {
			//Stop child actors
			nodeListerActor.Tell(PoisonPill.Instance);

			parameterListerActor.Tell(PoisonPill.Instance);

			compositionProgress.MarkAsErrored();

			ErroredMessage erroredMessage = new(message.Exception, compositionProgress);

			replyTo.Tell(erroredMessage);

			//Only tell parent if not self
			if (!Context.Parent.Equals(replyTo))
			{
				Context.Parent.Tell(erroredMessage);
			}
		});
	}

	private void ReadingPid237ForChassisId(IActorRef replyTo, IActorRef parameterListerActor, CompositionProgress compositionProgress, IReadOnlyList<INode> nodes)
	{
		// Only J1587Node instances are kept, keyed by their MID; two nodes with the same Id would
		// make ToDictionary throw.
		Dictionary<IMid, J1587Node> j1587Nodes = nodes.OfType<J1587Node>().ToDictionary(x => x.Id, x => x);

		// Nodes that received a chassis id, used at the end to find the ones that did not.
		List<J1587Node> reportedNodes = [];

		this.Receive((BusListParametersProgressMessage message) => {
			try
			{
				compositionProgress.UpdateProgress(this.Sender, message.Progress);

				// Results for other parameters, or PID 237 results with no values, only refresh
				// progress.
				if (message.Value?.Parameter?.Id is null || !message.Value.Parameter.Id.Equals(Pid237) || message.Value.Parameter.ParameterValues.IsNullOrEmpty())
				{
					replyTo.Tell(new BusListNodesProgressMessage(compositionProgress));

					return;
				}

				// Example: values from MID 128 with "ABC123 " and from MID 130 with an exception
				// give {128: chassis "ABC123"}. A repeated MID makes ToDictionary throw, which the
				// catch below turns into an error result.
				Dictionary<IMid, IProductIdentifier> productIdentifiers = message.Value.Parameter.ParameterValues
				   .Select(pv => (ParameterOutput: pv, ChassisId: ExtractChassisId(pv)))
				   .Where(a => a.ChassisId.ChassisId is not null && a.ChassisId.SourceAddress is not null)
				   .Select(a => (a.ChassisId.SourceAddress, ProductIdentifier: CreateProductIdentifier(a.ChassisId.ChassisId)))
				   .ToDictionary(x => x.SourceAddress, x => (IProductIdentifier)x.ProductIdentifier);

				// Only MIDs that were found during node listing are updated.
				List<IMid> intersect = productIdentifiers.Keys.Intersect(j1587Nodes.Keys).ToList();

				if (intersect.Count == 0)
				{
					replyTo.Tell(new BusListNodesProgressMessage(compositionProgress));

					return;
				}

				foreach (J1587Node node in j1587Nodes.Where(n => intersect.Contains(n.Key)).Select(x => x.Value).ToList())
				{
					// A node with no identifier takes the new one; an existing identifier is
					// replaced by a new one that keeps its Make and takes the new chassis
					// identifier.
					if (node.ProductIdentifier is null)
					{
						node.ProductIdentifier = productIdentifiers[node.Id];
					}
					else
					{
						node.ProductIdentifier = CreateProductIdentifier(productIdentifiers[node.Id].ChassisIdentifier, node.ProductIdentifier.Make);
					}

					// The progress shown for the node comes from the parameter result, not from
					// the composition.
					ListNodesResult listNodesResult = new()
					{
						Node = node,
						Progress = message.Value.Progress
					};

					//Report back
					BusListNodesProgressMessage reportMessage = new(compositionProgress, listNodesResult);

					//Add back to cache
					BusAddNodeToCacheMessage<IJ1587Node> busAddNodeMessage = new(node);
					// The updated node is sent to the parent's cache before it is reported to the
					// requester.
					Context.Parent.Tell(busAddNodeMessage);

					replyTo.Tell(reportMessage);

					// Marks the node so ReportNotReportedNodes does not report it again.
					reportedNodes.Add(node);
				}
			}
			catch (Exception exception)
			{
				// A failure while handling one progress message is mapped to an error result and
				// sent as progress; the behaviour stays the same and later messages are still
				// handled.
				IListNodesResult errorResult = this.mapperService.Map<IListNodesResult>(exception);

				replyTo.Tell(new BusListNodesProgressMessage(compositionProgress, errorResult));
			}
		});

		// Normal completion and an error from the parameter lister end this phase in the same way.
		this.Receive((BusListParametersCompletedMessage message) => CompleteReadingPid237Proccess(this.Sender, message.Progress));

		this.Receive((ErroredMessage message) => CompleteReadingPid237Proccess(this.Sender, message.Progress));

		void CompleteReadingPid237Proccess(IActorRef sender, IProgress progress)
		{
			compositionProgress.UpdateProgress(sender, progress);

			//Report nodes that did not report a main node
			this.ReportNotReportedNodes(nodes: j1587Nodes.Values, reportedNodes: reportedNodes, replyTo: replyTo, compositionProgress);

			//Completed, tell parameter lister actor
			parameterListerActor.Tell(PoisonPill.Instance);

			// Marked completed even when the phase was ended by an ErroredMessage.
			compositionProgress.MarkAsCompleted();

			BusListNodesCompletedMessage busCompletedMessage = new(compositionProgress);

			//Report back
			replyTo.Tell(busCompletedMessage);
			// Unlike in ListingNodes, the parent is told here even when it is also the requester.
			Context.Parent.Tell(busCompletedMessage);
		}
	}

	private void ReportNotReportedNodes(IEnumerable<J1587Node> nodes, IEnumerable<INode> reportedNodes, IActorRef replyTo, CompositionProgress compositionProgress)
	{
		// Default equality decides which nodes were already reported; ToList materialises the set
		// before any message is sent.
		foreach (J1587Node node in nodes.Where(node => !reportedNodes.Contains(node)).ToList())
		{
			ListNodesResult listNodesResult = new()
			{
				Node = node //No MAIN
			};

			//Report back
			BusListNodesProgressMessage reportMessage = new(compositionProgress, listNodesResult);

			//Add back to cache
			BusAddNodeToCacheMessage<IJ1587Node> busAddNodeMessage = new(node);
			Context.Parent.Tell(busAddNodeMessage);

			replyTo.Tell(reportMessage);
		}
	}

	/// <summary>
	/// Returns (null, null) unless the output comes from a MID node, has no exception and holds a
	/// non-blank string value.
	/// </summary>
	private static (IMid SourceAddress, string ChassisId) ExtractChassisId(IListParameterOutput listParameterOutput)
	{
		if (listParameterOutput?.NodeId is IMid nodeId &&
			listParameterOutput.ProdComException is null &&
			listParameterOutput.Value is IStringValue stringValue &&
			!string.IsNullOrWhiteSpace(stringValue.Value))
		{
			return (nodeId, stringValue.Value);
		}

		return (null, null);
	}

	private static ProductIdentifier CreateProductIdentifier(string chassisId)
	{
		if (string.IsNullOrWhiteSpace(chassisId))
		{
			return null;
		}

		// The chassis id is trimmed, so "ABC123 " becomes "ABC123".
		return CreateProductIdentifier(chassisIdentifier: new ChassisIdentifier(chassisId.Trim()));
	}

	/// <summary>
	/// Make defaults to null when only a chassis identifier is known.
	/// </summary>
	private static ProductIdentifier CreateProductIdentifier(IChassisIdentifier chassisIdentifier, string make = null)
	{
		return new ProductIdentifier
		{
			ChassisIdentifier = chassisIdentifier,
			Make = make
		};
	}
}
