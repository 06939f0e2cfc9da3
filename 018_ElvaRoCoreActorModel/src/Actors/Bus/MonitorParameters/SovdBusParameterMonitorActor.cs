/*
 * Runs a two-stage bus parameter monitoring job as an actor. On a monitor request it has a lister
 * child list the requested parameters, then passes the parameters that listed without errors to a
 * monitoring child. Progress from both children is merged into one composition progress and
 * relayed to the requester. Completion and errors go to the requester, and also to the parent when
 * that is a different actor. Behavior moves from Idle to ListingParameters to
 * MonitoringParameters, and each stage's state lives in handler closures rather than in fields.
 */
namespace ElvaRo.Core.ActorModel.Actors.Bus.MonitorParameters;

using Akka.Actor;
using Messages;
using Messages.Bus.ListParameters;
using Messages.Bus.MonitorParameters;
using System.Collections.Immutable;
using Domain;
using Sovd.Types.Interfaces;
using Interfaces;
using ValueObjects.NodeAggregate;

internal class SovdBusParameterMonitorActor : ProdComActorBase
{
	private readonly Core.Interfaces.ILogService logService;
	private readonly IMapperService mapperService;

	public SovdBusParameterMonitorActor(
		ISovdService sovdService,
		Core.Interfaces.ILogService logService,
		IMapperService mapperService)
	{
		this.logService = logService;
		this.mapperService = mapperService;
	}

	protected override void PreStart()
	{
		// Registers the Idle handlers at start, so the first message accepted is a monitor
		// request.
		Become(Idle);
	}

	private void Idle()
	{
		Receive<SovdBusMonitorParameterMessage>(message =>
		{
			// Gives the requester an immediate empty progress report before any child work starts.
			message.ReplyTo.Tell(new BusMonitorParametersProgressMessage(EmptyProgress.Instance));
			// Progress is keyed by each child's actor ref, so later updates are matched to a child
			// by sender.
			CompositionProgress compositionProgress = new(numberOfChildActors: 2);
			IActorRef listerActor = Context.CreateActor<ListParameters.SovdBusParameterListerActor>();
			IActorRef childActor = Context.CreateActor<SovdBusParameterMonitorChildActor>();
			compositionProgress.AddProgress(listerActor,
				new SingleProgress());
			compositionProgress.AddProgress(childActor,
				new SingleProgress());
			// The SelectMany emits one entry per input element, not one per node. Each entry
			// carries every parameter id of its node: A(node1,[p1]) and B(node1,[p2]) yield two
			// node1 entries, each filtering p1 and p2.
			var listParameterInputs = message.MonitorParameterInputs
				.GroupBy(input => input.NodeId)
				.SelectMany(groupedInputs => groupedInputs, (groupedInputs, groupedInput) =>
					new Core.ValueObjects.ParameterAggregate.ListParameterInput
					{
						NodeId = groupedInput.NodeId,
						ParameterFilters = groupedInputs
							.Where(input => input.NodeId.Equals(groupedInput.NodeId))
							.SelectMany(input => input.ParameterIds, (input, parameterId) => new Core.ValueObjects.ParameterAggregate.ParameterIdFilter
							{
								ParameterId = parameterId
							})
							.ToImmutableList()
					}).ToImmutableList();

			// A null NodeActors map becomes an empty dictionary.
			ImmutableDictionary<Core.ValueObjects.NodeAggregate.INode, IActorRef> nodeActors = (message.NodeActors?.ToDictionary(kvp => kvp.Key as Core.ValueObjects.NodeAggregate.INode, kvp => kvp.Value))?.ToImmutableDictionary()
				?? ImmutableDictionary<Core.ValueObjects.NodeAggregate.INode, IActorRef>.Empty;

			// Self is passed as the reply target, so the lister's progress and completion come
			// back to this actor.
			SovdBusListParametersMessage listParametersMessage = new(Self, message.Connection, message.PartnerId, message.ConnectionInformation, message.ProductInformation, listParameterInputs, nodeActors, null);

			// The new behavior applies from the next message, so the lister's replies are handled
			// by ListingParameters.
			Become(() => ListingParameters(message, listerActor, childActor, compositionProgress!));
			listerActor.Tell(listParametersMessage);
		});
	}

	private void ListingParameters(SovdBusMonitorParameterMessage monitorMessage, IActorRef listerActor, IActorRef childActor, CompositionProgress compositionProgress)
	{
		// Collects listed results across progress messages until the lister completes.
		List<Core.Interfaces.Results.IListParametersResult> results = [];

		this.Receive<BusListParametersProgressMessage>(message =>
		{
			if (message?.Value != null)
			{
				results.Add(message.Value);
			}

			// A missing progress value counts as empty progress for the lister.
			compositionProgress!.UpdateProgress(listerActor, message?.Progress ?? EmptyProgress.Instance);
			monitorMessage.ReplyTo.Tell(new BusMonitorParametersProgressMessage(compositionProgress));
		});

		this.Receive<BusListParametersCompletedMessage>(message =>
		{
			// The sender here is the lister, which is stopped once it has finished.
			this.Sender.Tell(PoisonPill.Instance);

			// Reports each failed result on its own, using the result's Error or else the first
			// value's exception.
			foreach (Core.Interfaces.Results.IListParametersResult resultItem in results.Where(r => r.Error != null || r.Parameter?.ParameterValues?.Any(pv => pv.ProdComException != null) == true).ToList())
			{
				var exception = resultItem.Error
						?? resultItem.Parameter?.ParameterValues?.FirstOrDefault(pv => pv.ProdComException != null)?.ProdComException;

				Core.Interfaces.Results.MonitorParametersResult monitorResult = new()
				{
					Parameter = resultItem.Parameter,
					Progress = compositionProgress.Value,
					Error = exception
				};
				monitorMessage.ReplyTo.Tell(new BusMonitorParametersProgressMessage(compositionProgress, monitorResult));
			}

			// Keeps results with no error and at least one value without an exception. A result
			// with values [ok, failed] is reported above and still monitored here.
			results = [.. results.Where(r => r.Error == null && r.Parameter != null && !r.Parameter.ParameterValues.IsNullOrEmpty()
				&& r.Parameter.ParameterValues.Any(pv => pv.ProdComException == null))];
			Become(() => MonitoringParameters(monitorMessage, childActor, compositionProgress));

			// With nothing to monitor, the job completes at once and the monitoring child is never
			// told to start.
			if (results.IsNullOrEmpty())
			{
				compositionProgress.MarkAsCompleted();
				BusMonitorParametersCompletedMessage completedMessage = new(compositionProgress);
				monitorMessage.ReplyTo.Tell(completedMessage);

				// Skips the second send when the parent is itself the requester.
				if (!Context.Parent.Equals(monitorMessage.ReplyTo))
				{
					Context.Parent.Tell(completedMessage);
				}
				return;
			}

			// Regroups by each output value's NodeId, dropping values that are not
			// ListParameterOutput or have no NodeId. If p1 has values on node1 and node2 and p2 on
			// node1, the result is node1:[p1,p2] and node2:[p1].
			var listParameterInputs = results.SelectMany(r => r.Parameter.ParameterValues
				.OfType<Core.ValueObjects.ParameterAggregate.ListParameterOutput>()
				.Where(pv => pv.NodeId != null)
				.Select(pv =>
				new
				{
					ParameterId = r.Parameter.Id,
					NodeId = pv.NodeId
				}))
			.GroupBy(x => x.NodeId)
			.Select(g => new Core.ValueObjects.ParameterAggregate.ListParameterInput
			{
				NodeId = g.Key,
				ParameterFilters = g.Select(x => new Core.ValueObjects.ParameterAggregate.ParameterIdFilter
				{
					ParameterId = x.ParameterId
				}).ToImmutableList()
			}).ToImmutableList();

			// The monitoring interval and cancellation token are passed through from the original
			// request unchanged.
			SovdBusMonitorParameterChildMessage monitorChildMessage = new(Self, monitorMessage.Connection, monitorMessage.ConnectionInformation, monitorMessage.ProductInformation, monitorMessage.PartnerId, monitorMessage.MonitoringInterval, listParameterInputs,
				(monitorMessage.NodeActors ?? new Dictionary<IIso15765SovdNode, IActorRef>()),
				monitorMessage.CancellationToken);

			childActor.Tell(monitorChildMessage);
		});

		// A lister error stops the lister and forwards the error as is.
		this.Receive<ErroredMessage>(message =>
		{
			this.Sender.Tell(PoisonPill.Instance);
			monitorMessage.ReplyTo.Tell(message);

			if (!Context.Parent.Equals(monitorMessage.ReplyTo))
			{
				Context.Parent.Tell(message);
			}
		});
	}

	private void MonitoringParameters(SovdBusMonitorParameterMessage monitorMessage, IActorRef childActor, CompositionProgress compositionProgress)
	{
		this.Receive<BusMonitorParametersProgressMessage>(
			message =>
			{
				// Progress is stored under the sender, which is the monitoring child.
				compositionProgress.UpdateProgress(this.Sender, message.Progress!);
				monitorMessage.ReplyTo.Tell(new BusMonitorParametersProgressMessage(compositionProgress, message.Value));
			});

		this.Receive<BusMonitorParametersCompletedMessage>(
			message =>
			{
				// Records the child's final progress before marking the whole composition
				// completed.
				compositionProgress!.UpdateProgress(this.Sender, message.Progress!);

				compositionProgress.MarkAsCompleted();

				BusMonitorParametersCompletedMessage completedMessage = new(compositionProgress);
				monitorMessage.ReplyTo.Tell(completedMessage);

				if (!Context.Parent.Equals(monitorMessage.ReplyTo))
				{
					Context.Parent.Tell(completedMessage);
				}

				// The child is stopped only after completion has been relayed.
				childActor.Tell(PoisonPill.Instance);
			});

		this.Receive<ErroredMessage>(message =>
		{
			this.Sender.Tell(PoisonPill.Instance);
			monitorMessage.ReplyTo.Tell(message);

			if (!Context.Parent.Equals(monitorMessage.ReplyTo))
			{
				Context.Parent.Tell(message);
			}
		});
	}
}
