using Akka.Actor;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.ClearFaults;
using ElvaRo.Core.ActorModel.Messages.Bus.Connect;
using ElvaRo.Core.ActorModel.Messages.Bus.ClearFaults;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate.Iso15765;
using ElvaRo.Core.ValueObjects.FaultAggregate.J1587;
using ElvaRo.Core.ValueObjects.FaultAggregate.J1939;
using ElvaRo.Core.ValueObjects.NodeAggregate;


namespace ElvaRo.Core.ActorModel.Actors.Adapter.ClearFaults;

internal class AdapterFaultClearerActor : ProdComActorBase
{
    private IActorRef replyTo;
    private readonly Queue<KeyValuePair<IActorRef, IMessage>> actorMessageQueue;
    private CompositionProgress compositionProgress;

    public AdapterFaultClearerActor()
	{
        actorMessageQueue = new Queue<KeyValuePair<IActorRef, IMessage>>();
	}

    protected override void PreStart()
    {
		Become(Idle);
    }

    private void Idle()
    {
        Receive<AdapterClearFaultsMessage>(message =>
        {
			// Kept for the whole run, because progress, completion and error messages later go to
			// this requester.
			replyTo = message.ReplyTo;

			var faultClearingExecutionOrder = GetFaultClearingExecutionOrder();

			// ExecutionOrder defines the order in which the fault clearer should send their requests (message) to the BusActors
			foreach (KeyValuePair<IConnectionInformation,IActorRef> busConnection in message.BusConnections.OrderBy(x => faultClearingExecutionOrder.IndexOf(x.Key.ProtocolType)))
			{
				// Count the number of nodes that match the current bus's protocol type
				int matchingNodesCount = message.Nodes.Count(node =>
						node.Protocol == busConnection.Key.ProtocolType ||
						(busConnection.Key.ProtocolType == ProtocolType.Sovd && node.Protocol == ProtocolType.Iso15765));
				
				// Check if there are any nodes given in the message or the given nodes can be assigned to an bus actor
				// If not ignore the current bus connection
				if ((message.Nodes.Any() && matchingNodesCount > 0) || !message.Nodes.Any())
				{
					IMessage? busClearFaultsMessage = CreateBusClearFaultsMessages(busConnection.Key.ProtocolType, Self, message);
					if (busClearFaultsMessage != null)
						actorMessageQueue.Enqueue(new KeyValuePair<IActorRef, IMessage>(busConnection.Value, busClearFaultsMessage));
				}
			}

			// The total is the number of queued bus requests, so each completed bus counts for an
			// equal share of the overall progress.
			compositionProgress = new CompositionProgress(actorMessageQueue.Count);

			// Empty when no bus matches the nodes, the fault filter excludes every protocol, or
			// SOVD has no Iso15765 nodes; the requester gets an error and the actor stays Idle.
			if (actorMessageQueue.Count == 0)
			{
				compositionProgress.MarkAsErrored();
				message.ReplyTo.Tell(new ErroredMessage(new AdapterNotSupportedException("Suitable Actor Not Found."), compositionProgress));
				return;
			}

			Become(Busy);
		});
    }


    private void Busy()
    {
		// Only the first request is sent here; each later one waits for the previous bus to report
		// completion, so buses run one at a time in execution order.
		ProcessNextBusFaultClearerActor();

		Receive<BusClearFaultsProgressMessage>(message =>
		{
			// Sender identifies which bus's share of the progress is updated.
			compositionProgress.UpdateProgress(Sender, message.Progress);

			var progressStatus = new ClearFaultResult()
			{
                Progress = compositionProgress.Value,
            };
			var progressMessage = new AdapterClearFaultsProgressMessage(compositionProgress, progressStatus);
			replyTo.Tell(progressMessage);
		});

		Receive<BusClearFaultsCompletedMessage>(message =>
		{
			compositionProgress.UpdateProgress(Sender, message.Progress);
			
			// Sends the next queued request, or reports the overall result once the queue is
			// empty.
			ProcessNextBusFaultClearerActor();
		});

		Receive<ErroredMessage>(message =>
		{
			// An error from any bus stops the sequence: the remaining queued requests are never
			// sent.
			compositionProgress.MarkAsErrored();
			var erroredMessage = new ErroredMessage(message.Exception, compositionProgress);
			replyTo.Tell(erroredMessage);
			Context.Parent.Tell(erroredMessage);
		});
	}

	private static IMessage? CreateBusClearFaultsMessages(ProtocolType protocol, IActorRef replyTo, AdapterClearFaultsMessage adapterMessage)
	{
		// A fault filter that names no fault of this protocol means nothing to clear on this bus,
		// so no request is built.
		if (!CheckFaultIdentifierFilterProtocolMatched(protocol, adapterMessage.FaultIdentifiers))
		{
			return null;
		}

		// Grouping nodes by Protocol
		var nodesByProtocol = adapterMessage.Nodes.GroupBy(node => node.Protocol)
										   .ToDictionary(g => g.Key, g => g.ToList());

		switch (protocol)
		{
			case ProtocolType.Iso15765:

				var iso15765FaultIdentifiers = adapterMessage.FaultIdentifiers?.OfType<IIso15765FaultIdentifier>().ToList();

				if (nodesByProtocol.ContainsKey(protocol))
				{
					var iso15765Nodes = nodesByProtocol[ProtocolType.Iso15765].OfType<IIso15765NodeId>().ToList();
					return new Iso15765BusClearFaultsMessage(
						replyTo,
						iso15765FaultIdentifiers,
						adapterMessage.ProductInformation,
						iso15765Nodes
					);
				}
				else
				{
					return new Iso15765BusClearFaultsMessage(
						replyTo,
						iso15765FaultIdentifiers,
						adapterMessage.ProductInformation
					);
				}

			case ProtocolType.J1587:

				var j1587FaultIdentifiers = adapterMessage.FaultIdentifiers?.OfType<IJ1587FaultIdentifier>().ToList();

				if (nodesByProtocol.ContainsKey(protocol))
				{
					var j1587Nodes = nodesByProtocol[ProtocolType.J1587].OfType<IMid>().ToList();
					return new J1587BusClearFaultsMessage(
						replyTo,
						j1587FaultIdentifiers,
						adapterMessage.ProductInformation,
						j1587Nodes
					);
				}
				else
				{
					return new J1587BusClearFaultsMessage(
						replyTo,
						j1587FaultIdentifiers,
						adapterMessage.ProductInformation
					);
				}

			case ProtocolType.J1939:

				var j1939FaultIdentifiers = adapterMessage.FaultIdentifiers?.OfType<IJ1939FaultIdentifier>().ToList();

				if (nodesByProtocol.ContainsKey(protocol))
				{
					return new J1939BusClearFaultsMessage(
						replyTo,
						j1939FaultIdentifiers, 
						adapterMessage.ProductInformation,
						nodesByProtocol[ProtocolType.J1939].OfType<IJ1939NodeId>().ToList()
					);
                }
				else
				{
                    return new J1939BusClearFaultsMessage(
                        replyTo,
                        j1939FaultIdentifiers,
                        adapterMessage.ProductInformation
                    );
                }

            case ProtocolType.Iso13400:

				// Iso13400 filters with Iso15765 fault identifiers, but its nodes come from its
				// own Iso13400 group.
				var iso15765_2FaultIdentifiers = adapterMessage.FaultIdentifiers?.OfType<IIso15765FaultIdentifier>().ToList();

				if (nodesByProtocol.ContainsKey(protocol))
				{
					var iso15765Nodes = nodesByProtocol[protocol].OfType<IIso15765NodeId>().ToList();
					return new Iso13400BusClearFaultsMessage(
						replyTo,
						iso15765_2FaultIdentifiers,
						adapterMessage.ProductInformation,
						iso15765Nodes
					);
				}
				else
				{
					return new Iso13400BusClearFaultsMessage(
						replyTo,
						iso15765_2FaultIdentifiers,
						adapterMessage.ProductInformation
					);
				}

			case ProtocolType.Sovd:
                // Unlike the other protocols, SOVD always receives a list, empty when no fault
                // filter was given, never null.
                var sovdFaultIdentifiers = adapterMessage.FaultIdentifiers?.OfType<IIso15765FaultIdentifier>().ToList() ?? new List<IIso15765FaultIdentifier>();
				// SOVD takes its nodes from the Iso15765 group, matching the node count in Idle,
				// where Iso15765 nodes also count for a SOVD bus.
				if (nodesByProtocol.ContainsKey(ProtocolType.Iso15765))
				{
				     var nodeIsoTp = nodesByProtocol[ProtocolType.Iso15765].OfType<IIso15765NodeId>().ToList();
					return new SovdBusClearFaultsMessage(
						replyTo,
						sovdFaultIdentifiers,
						adapterMessage.ProductInformation,
						nodeIsoTp
					);
				}
				else
				{
					// SOVD needs Iso15765 nodes, without them there is nothing to clear
					return null;
				}
            // Reached for a protocol type missing from the cases above; the exception is thrown
            // inside the Idle handler.
            default:
				throw new ArgumentOutOfRangeException(typeof(ProtocolType).FullName, $"{protocol} is NOT supported");
        }
	}

	private void ProcessNextBusFaultClearerActor()
	{
		// The queue only holds requests from the current run, so it empties before completion is
		// reported.
		if (actorMessageQueue.Count > 0)
		{
			var nextPair = actorMessageQueue.Dequeue();
			nextPair.Key.Tell(nextPair.Value);
		}
		else
		{
			HandleCompletedProgress();
		}
	}

    private void HandleCompletedProgress()
    {
        // The queue can be empty while the progress is not finished yet, so a plain progress
        // message is sent instead of completion.
        if (compositionProgress.Status.IsFinished())
        {
			var completedMessage = new AdapterClearFaultsCompletedMessage(compositionProgress);
			replyTo.Tell(completedMessage);
			Context.Parent.Tell(completedMessage);
        }
        else
        {
			// Status = InProgress => Completed Child Actors, not Completed ClearFaultActor 
            var progressStatus = new ClearFaultResult()
            {
                Progress = compositionProgress.Value,
            };
            replyTo.Tell(new AdapterClearFaultsProgressMessage(compositionProgress, progressStatus));
        }
    }

	/// <summary>
	/// Retrieves the preferred protocol execution order for fault clearing processes.
	/// This method defines the sequence in which different protocol types should be prioritized
	/// when performing fault clearing operations, ensuring that higher-priority protocols
	/// are handled before lower-priority ones.
	/// </summary>
	/// <returns>A list of ProtocolType values ordered from highest to lowest priority for fault clearing operations</returns>
	private static List<ProtocolType> GetFaultClearingExecutionOrder()
	{
		// A protocol not in this list gets index -1 and is ordered before all listed ones.
		return new List<ProtocolType>{
				ProtocolType.Iso15765,
				ProtocolType.J1587,
				ProtocolType.J1939,
                ProtocolType.Iso13400,
				ProtocolType.Sovd
			};
	}

	/// <summary>
	/// Determines whether the given protocol type matches at least one fault identifier in the provided list.
	/// </summary>
	/// <param name="protocolType">The protocol type to be checked against the fault identifiers.</param>
	/// <param name="faultIdentifiers">The list of fault identifiers to match the protocol type against.</param>
	/// <returns>
	/// Returns true if the protocol matches the protocol of any fault identifier;
	/// otherwise, returns false. If the fault identifier list is null or empty, returns true.
	/// </returns>
	private static bool CheckFaultIdentifierFilterProtocolMatched(ProtocolType protocolType, IReadOnlyList<IFaultIdentifier>? faultIdentifiers)
	{
		// Everything passes if filter is null or empty
		if (faultIdentifiers.IsNullOrEmpty())
		{
			return true;
		}

		var faultIdentifiersByProtocol = faultIdentifiers
		.GroupBy(fi => fi.Protocol)
		.ToDictionary(g => g.Key, g => g.ToList());

		// SOVD clears Iso15765 faults, so an Iso15765 fault filter must also let the SOVD bus
		// through; without this mapping a filter holding only Iso15765 faults would skip SOVD.
		ProtocolType checkProtocol = protocolType == ProtocolType.Sovd ? ProtocolType.Iso15765 : protocolType;
		return faultIdentifiersByProtocol.ContainsKey(checkProtocol);
	}

}
