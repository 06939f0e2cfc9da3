/*
 * Lists the nodes on a J1939 bus by having a coordinator actor request three identification PGNs
 * and turning the replies into node records. In the idle state the actor takes a list request,
 * stores the requester, the optional node filter and the coordinator, and passes the connection to
 * the coordinator. It then enters the busy state, which sends the PGN request. Replies are parsed
 * by PGN into the shared localNodes list, keyed by source address, so component, ECU and software
 * replies from one address fill a single node. Errors and completion go back to the requester, and
 * completion also returns the actor to idle.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Bus.J1939;
using ElvaRo.Core.ActorModel.Messages.Bus.J1939.ListNodes;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.J1939.Engine;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using System.Collections;
using System.Text;

namespace ElvaRo.Core.ActorModel.Actors.Bus.J1939;

internal class J1939NodeListerActor : ProdComActorBase
{
    /// <summary>
    /// A TimeSpan of 1.125 seconds that is given to every PGN request built by CreatePgnList.
    /// </summary>
    private static readonly TimeSpan DetectionTimeMs = TimeSpan.FromSeconds(1.125);

    /// <summary>
    /// When this is null or empty, the global address is queried. Otherwise each listed node gets
    /// its own set of requests.
    /// </summary>
    private IReadOnlyList<IJ1939NodeId>? filter;
    private IActorRef? replyTo;
    private IActorRef? messengerCoordinatorActor;
    /// <summary>
    /// Holds the nodes for the current request, with at most one entry per source address. It is
    /// shared by all three reply parsers and cleared when a new request arrives.
    /// </summary>
    private readonly List<J1939Node> localNodes;
    private readonly ILogService logger;
    /// <summary>
    /// All three parsers drop replies whose source address equals this value.
    /// </summary>
    private const int DiagnosticToolNode = 249;

    /// <summary>
    /// Builds the three requests for one address in a fixed order: component, ECU, software. The
    /// stop-after-first-response flag is set only for addresses taken from the filter.
    /// </summary>
    private IReadOnlyList<J1939PgnMessage> CreatePgnList(byte adressInfo, bool shouldStopAfterFirstResponse = false) =>
        new List<J1939PgnMessage>
        {
            new (adressInfo, J1939Definitions.PgnComponentIdentification, 6, DetectionTimeMs, false, shouldStopAfterFirstResponse),
            new (adressInfo, J1939Definitions.PgnEcuId, 6, DetectionTimeMs, false, shouldStopAfterFirstResponse),
            new (adressInfo, J1939Definitions.PgnSoftwareId, 6, DetectionTimeMs, false, shouldStopAfterFirstResponse)
        };

    public J1939NodeListerActor(ILogService logger)
    {
        localNodes = [];
        ArgumentNullException.ThrowIfNull(logger);
        this.logger = logger;
        // Starting in Idle means a list request is the only message handled until one arrives.
        Become(Idle);
    }

    private void Idle()
    {
        Receive<J1939ListNodesMessage>(message =>
        {
            // A missing connection throws here, before any field is changed or any message is
            // sent.
            ArgumentNullException.ThrowIfNull(message.Connection);

            replyTo = message.ReplyTo;
            filter = message.NodeIds;
            // Clearing here keeps nodes from an earlier run out of this run's results.
            localNodes.Clear();
            messengerCoordinatorActor = message.MessengerCoordinatorActor;

            // The coordinator receives the connection before the PGN request that Busy sends. Akka
            // keeps messages between two actors in order, so the connection is set up first.
            messengerCoordinatorActor.Tell(new J1939ConnectionMessage(message.Connection, Self));

            // Become runs Busy at once, so the PGN request is sent now. While Busy, new list
            // requests are not handled.
            Become(Busy);
        });
    }

    private void Busy()
    {
        var connectionMessage = new J1939PgnRequestMessage(GetListOfPgns(), Self);
        messengerCoordinatorActor!.Tell(connectionMessage);

        Receive<J1939PgnReadoutErroredMessage>(message =>
        {
            // The error is logged and forwarded, but the actor stays Busy and keeps waiting for
            // further replies or completion.
            logger.Info($"Errored: {message.Exception.CreateReport()}");

            ErroredMessage errorMessage = new (new ProdComException(message.Exception), message.Progress);
            replyTo!.Tell(errorMessage);
        });

        Receive<J1939PgnResponseProgressMessage>(message =>
        {
            // Dispatches on the PGN of the reply. Replies for any other PGN are ignored.
            switch (message.Pgn)
            {
                case J1939Definitions.PgnComponentIdentification:
                    try
                    {
                        var listNodesResults = ProcessReceivedComponentMessage(message);
                        foreach (var listNodesProgressingResult in listNodesResults)
                        {
                            // The cast holds because ProcessReceivedComponentMessage builds its
                            // list from ListNodesResult instances only.
                            replyTo!.Tell(new J1939ListNodesProgressMessage(message.Progress, (ListNodesResult)listNodesProgressingResult));
                        }
                    }
                    catch (Exception ex)
                    {
                        ErroredMessage errorMessage = new(new ProdComException(ex), message.Progress);
                        replyTo!.Tell(errorMessage);
                    }
                    break;
                case J1939Definitions.PgnSoftwareId:
                    ProcessReceivedSoftwareMessage(message);
                    // This reports every node gathered so far, not only those in this reply. Nodes
                    // already reported by earlier handlers are therefore sent again.
                    foreach (var localNode in localNodes)
                    {
                        replyTo!.Tell(new J1939ListNodesProgressMessage(message.Progress, new ListNodesResult { Node = localNode, Progress = message.Progress.Value }));
                    }
                    break;
                case J1939Definitions.PgnEcuId:
                    try
                    {
                        var ecuListNodesResults = ProcessReceivedEcuMessage(message);
                        foreach (var listNodesProgressingResult in ecuListNodesResults)
                        {
                            replyTo!.Tell(new J1939ListNodesProgressMessage(message.Progress, listNodesProgressingResult));
                        }
                    }
                    catch (Exception ex)
                    {
                        ErroredMessage errorMessage = new(new ProdComException(ex), message.Progress);
                        replyTo!.Tell(errorMessage);
                    }
                    break;
            }
        });

        // Completion sends the actor back to Idle so it can take another request. localNodes is
        // cleared when the next request starts.
        Receive<J1939PgnCompletedMessage>(message =>
        {
            var listNodesCompletedMessage = new J1939ListNodesCompletedMessage(message.Progress);
            replyTo!.Tell(listNodesCompletedMessage);
            Become(Idle);
        });
    }

    /// <summary>
    /// Adds a node for every component reply, reusing a node that already has this address, as the
    /// other handlers do.
    /// </summary>
    private IReadOnlyList<IListNodesResult> ProcessReceivedComponentMessage(J1939PgnResponseProgressMessage message)
    {
        IEnumerable<IJ1939Message> enumerable = message.Response.Where(pgn => pgn.SourceAddress != DiagnosticToolNode);
        var collection = new List<ListNodesResult>();
        foreach (IJ1939Message item in enumerable)
        {
            // Reuses a node that an earlier ECU or software reply already created for this
            // address, so each address has only one node.
            J1939Node? existingNode = localNodes.Find(n => n.Id!.SourceAddress == item.SourceAddress);
            J1939Node j1939Node = existingNode ?? new J1939Node { Id = new J1939NodeId(item.SourceAddress) };
            collection.Add(new ListNodesResult
            {
                Node = j1939Node,
                Progress = message.Progress!.Value
            });
            // Only a newly created node is added, which keeps localNodes free of duplicate
            // addresses.
            if (existingNode is null)
            {
                localNodes.Add(j1939Node);
            }
        }

        return collection;
    }

    private IReadOnlyList<J1939PgnMessage> GetListOfPgns()
    {
        // With no filter, one global request set of three PGNs is sent. With a filter of two node
        // ids, six requests are sent, three per address.
        if (filter.IsNullOrEmpty())
        {
            return CreatePgnList(J1939Definitions.DaGlobalAddress);
        }

        List<J1939PgnMessage> list = [];
        foreach (IJ1939NodeId item in filter!)
        {
            list.AddRange(CreatePgnList(item.SourceAddress, true));
        }

        return list;
    }

    private void ProcessReceivedSoftwareMessage(J1939PgnResponseProgressMessage message)
    {
        IEnumerable<IJ1939Message> enumerable = message.Response.Where(pgn => pgn.SourceAddress != DiagnosticToolNode);
        using IEnumerator<IJ1939Message> enumerator = enumerable.GetEnumerator();
        while (enumerator.MoveNext())
        {
            IJ1939Message item = enumerator.Current;
            // The first data byte is skipped. For example, a reply with 9 data bytes copies bytes
            // 1 to 8 into an 8-byte array.
            int num = item.Response.Data.Length - 1;
            byte[] array = new byte[num];
            Array.Copy(item.Response.Data, 1, array, 0, num);
            // Asterisks at either end are removed and inner ones become spaces. For example,
            // "*AB*CD*" becomes "AB CD".
            string text = Encoding.ASCII.GetString(array).Trim('*').Replace('*', ' ');
            // If no component or ECU reply created this node, a node holding only the software
            // text is added.
            J1939Node? j1939Node = localNodes.FirstOrDefault(n => n.Id!.SourceAddress == item.SourceAddress);
            if (j1939Node is not null)
            {
                j1939Node.SoftwareIdentification = text;
            }
            else
            {
                localNodes.Add(new J1939Node
                {
                    Id = new J1939NodeId(item.SourceAddress),
                    SoftwareIdentification = text
                });
            }
        }
    }

    private List<ListNodesResult> ProcessReceivedEcuMessage(J1939PgnResponseProgressMessage message)
    {
        List<ListNodesResult> results = [];
        var collection = message.Response.Where(pgn => pgn.SourceAddress != DiagnosticToolNode);
        foreach (IJ1939Message item in collection)
        {
            // The text is split on '*' into positional fields, which PopulateJ1939Node reads by
            // index.
            var identificationFields = Encoding.UTF8.GetString(item.Response.Data).Split('*').ToList();
            J1939Node? j1939Node = localNodes.Find(n => n.Id!.SourceAddress == item.SourceAddress);
            if (j1939Node is not null)
            {
                PopulateJ1939Node(identificationFields, j1939Node);
            }
            else
            {
                j1939Node = new J1939Node
                {
                    Id = new J1939NodeId(item.SourceAddress)
                };
                PopulateJ1939Node(identificationFields, j1939Node);
                localNodes.Add(j1939Node);
            }

            // A result is added for every reply, whether the node was reused or newly created.
            results.Add(new ListNodesResult
            {
                Node = j1939Node,
                Progress = message.Progress.Value,
            });
        }

        return results;
    }

    private static void PopulateJ1939Node(List<string>? responses, J1939Node j1939Node)
    {
        // Fields are read by position: part number, serial number, location, type, manufacturer. A
        // missing field becomes an empty string, and NUL padding is trimmed. For example, "P1*S2"
        // sets the part number to P1 and the serial number to S2, and leaves the other three
        // fields empty.
        string? partNumber = responses?.ElementAtOrDefault(0)?.Trim('\0');

        j1939Node.PartNumber = partNumber ?? string.Empty;
        string? serialNumber = responses?.ElementAtOrDefault(1)?.Trim('\0');

        j1939Node.SerialNumber = serialNumber ?? string.Empty;
        string? location = responses?.ElementAtOrDefault(2)?.Trim('\0');

        j1939Node.Location = location ?? string.Empty;
        string? type = responses?.ElementAtOrDefault(3)?.Trim('\0');

        j1939Node.Type = type ?? string.Empty;
        string? manufacturerName = responses?.ElementAtOrDefault(4)?.Trim('\0');

        j1939Node.ManufacturerName = manufacturerName ?? string.Empty;
        // Replaces any earlier ProductIdentifier with one whose Make is the manufacturer name just
        // stored, even when that name is empty.
        j1939Node.ProductIdentifier = new ProductIdentifier
        {
            Make = j1939Node.ManufacturerName
        };
    }
}
