/*
 * Requests that a routine run on a bus for a node identified by TNodeId, and defines the matching
 * progress message. At construction the request reads each routine property once into its own
 * properties: the code, the Pcmd type, the node id, the value, and the IsBendix and
 * RequiresManualStop flags. The short constructor checks replyTo and productInformation. The long
 * one chains to it, requires a connection, and adds the connection information and an optional
 * node actor.
 */
using PcmdType = ElvaRo.Core.ValueObjects.RoutineAggregate.PcmdType;
using System;
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using ElvaRo.Core.ValueObjects.RoutineAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;
using ElvaRo.SharedKernel.Exceptions;
using INodeId = ElvaRo.Core.ValueObjects.NodeAggregate.INodeId;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ExecuteRoutine
{
    internal class BusExecuteRoutineMessage<TNodeId> : MessageBase where TNodeId : INodeId
    {
        //Composition
        public BusExecuteRoutineMessage(
            IActorRef replyTo,
            string partnerId,
            IProductInformation productInformation,
            IRoutine<TNodeId> routine,
            CancellationToken cancellationToken
            )
        {
            ArgumentNullException.ThrowIfNull(replyTo, nameof(replyTo));
            ArgumentNullException.ThrowIfNull(productInformation, nameof(productInformation));

            ReplyTo = replyTo;
            PartnerId = partnerId;
            ProductInformation = productInformation;

            // A null routine fails here with NullReferenceException, after replyTo and
            // productInformation have passed their checks.
            RoutineCode = routine.RoutineCode;

            Pcmd = routine.PcmdType;
            NodeId = routine.NodeId;
            Value = routine.Value;

            // The token is kept for the receiver to observe; this message never checks it.
            CancellationToken = cancellationToken;

            IsBendix = routine.IsBendix;
            RequiresManualStop = routine.RequiresManualStop;
        }

        //Composition
        public BusExecuteRoutineMessage(
            IActorRef replyTo,
            IConnection connection,
            IConnectionInformation connectionInformation,
            IProductInformation productInformation,
            string partnerId,
            IRoutine<TNodeId> routine,
            CancellationToken cancellationToken,
            IActorRef nodeActor = null
            ) : this(replyTo, partnerId, productInformation, routine, cancellationToken)
        {
            // Checked after the chained constructor, which has already validated replyTo and
            // productInformation and read the routine.
            ArgumentNullException.ThrowIfNull(connection, nameof(connection));

            Connection = connection;
            ConnectionInformation = connectionInformation;
            NodeActor = nodeActor;
        }

        public IActorRef ReplyTo { get; }
        public IConnection Connection { get; }
        public IConnectionInformation ConnectionInformation { get; }
        public IProductInformation ProductInformation { get; }
        public string PartnerId { get; }

        public string RoutineCode { get; }
        /// <summary>
        /// The only settable property, so the Pcmd type copied from the routine can be overwritten
        /// after construction.
        /// </summary>
        public PcmdType Pcmd { get; set; }
        public TNodeId NodeId { get; }
        public IValue Value { get; }
        /// <summary>
        /// Null unless it is supplied to the long constructor. The short constructor also leaves
        /// Connection and ConnectionInformation null.
        /// </summary>
        public IActorRef NodeActor { get; }
        public CancellationToken CancellationToken { get; }
        public bool IsBendix { get; }
        public bool RequiresManualStop { get; }
    }

    /// <summary>
    /// Progress of the routine run. Each constructor hands ProgressMessageBase either the progress
    /// alone, the progress with a result value, or the progress with an ExceptionBase error.
    /// </summary>
    internal class BusExecuteRoutineProgressMessage : ProgressMessageBase<IExecuteRoutineResult>
    {
        public BusExecuteRoutineProgressMessage(
            Interfaces.IProgress progressAggregate
            ) : base(progressAggregate)
        {
            
        }

        public BusExecuteRoutineProgressMessage(
            Interfaces.IProgress progressAggregate,
            IExecuteRoutineResult value
            ) : base(progressAggregate, value)
        {

        }
        
        public BusExecuteRoutineProgressMessage(
            Interfaces.IProgress progressAggregate,
            ExceptionBase error
            ) : base(progressAggregate, error)
        {

        }
    }
}
