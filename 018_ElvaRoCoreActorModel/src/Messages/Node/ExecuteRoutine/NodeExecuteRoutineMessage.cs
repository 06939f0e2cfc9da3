/*
 * Request that carries everything needed to run one routine on one node: the value to act on, the
 * open connection with its connection and product information, the partner id, the routine code
 * and its command type, and a cancellation token. The requesting actor is carried in ReplyTo. The
 * constructor copies its arguments as given and checks none of them for null.
 */
using PcmdType = ElvaRo.Core.ValueObjects.RoutineAggregate.PcmdType;
using System.Threading;
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using ElvaRo.Core.ValueObjects.RoutineAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Node.ExecuteRoutine;

internal class NodeExecuteRoutineMessage : MessageBase
{
    public IValue Value { get; }
    public IConnection Connection { get; }
    public string PartnerId { get; }
    public IActorRef ReplyTo { get; }
    public IConnectionInformation ConnectionInformation { get; }
    public IProductInformation ProductInformation { get; }
    public string RoutineCode { get; }
    /// <summary>
    /// Settable after construction, so a handler can change the command type on a message it
    /// already holds.
    /// </summary>
    public PcmdType Pcmd { get; set; }
    /// <summary>
    /// Not a constructor parameter: it stays null until a caller assigns it.
    /// </summary>
    public IOnVehicleTest OnVehicleTest { get; set; }
    public CancellationToken CancellationToken { get; }
    public bool RequiresManualStop { get; }

    public NodeExecuteRoutineMessage(IValue value, IConnection connection, IConnectionInformation connectionInformation, IProductInformation productInformation, string partnerId, IActorRef replyTo, string routineCode, PcmdType pcmd, bool requiresManualStop, CancellationToken cancellationToken)
    {
        Value = value;
        Connection = connection;
        PartnerId = partnerId;
        ReplyTo = replyTo;
        ConnectionInformation = connectionInformation;
        ProductInformation = productInformation;
        RoutineCode = routineCode;
        Pcmd = pcmd;
        CancellationToken = cancellationToken;
        RequiresManualStop = requiresManualStop;
    }
}
