/*
 * Relays one node-write request at a time from a requester to a bus connection and passes the bus
 * replies back. In Idle it accepts an AdapterWriteNodeMessage, records the requester, picks the
 * bus connection matching the node's protocol and sends it a protocol-specific write message with
 * itself as the reply target. In Busy it turns bus progress and completion into adapter messages
 * for the requester. Completion and errors also go to the parent when the parent is not the
 * requester. Completion, or a failure while dispatching, returns the actor to Idle.
 */
using System;
using System.Linq;
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.WriteNode;
using ElvaRo.Core.ActorModel.Messages.Bus.WriteNode;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Actors.Adapter.WriteNode
{
    class AdapterNodeWriterActor : ProdComActorBase
	{
		/// <summary>
		/// Requester of the write in progress; it is set on each accepted request and used by all
		/// Busy handlers.
		/// </summary>
		private IActorRef? _replyTo;
		
		public AdapterNodeWriterActor()
		{
			Become(Idle);
		}
		private void Idle()
		{
            Receive<AdapterWriteNodeMessage>(OnAdapterWriteNodeMessage);
        }

        private void Busy()
		{
			Receive<BusWriteNodeProgressMessage>(OnBusWriteNodeProgressMessage);
			Receive<BusWriteNodeCompletedMessage>(OnBusWriteNodeCompletedMessage);
			Receive<ErroredMessage>(OnErroredMessage);
        }
		
        #region factory methods

        /// <summary>
        /// Chooses the bus message by the runtime type of the programming package; a package that
        /// is neither J1587 nor ISO 15765 throws, which the caller's catch turns into an
        /// ErroredMessage.
        /// </summary>
        private static IMessage CreateBusWriteNodeMessage(IActorRef replyTo, IWriteNodeInput writeNodeInput, string partnerId, IProductInformation productInformation)
        {
            ArgumentNullException.ThrowIfNull(writeNodeInput);
            ArgumentNullException.ThrowIfNull(writeNodeInput.NodeProgrammingPackage);
			
            return writeNodeInput.NodeProgrammingPackage switch
			{
				IJ1587NodeProgrammingPackage j1587NodeProgrammingPackage => new J1587BusWriteNodeMessage(replyTo, partnerId, writeNodeInput, productInformation),
				IIso15765NodeProgrammingPackage iso15765NodeProgrammingPackage => new Iso15765BusWriteNodeMessage(replyTo, partnerId, writeNodeInput, productInformation),
				_ => throw new ArgumentOutOfRangeException($"{writeNodeInput.NodeProgrammingPackage.GetType().Name}is NOT Supported.")
			};
		}
		#endregion
		

		

		#region event handlers

		private void OnAdapterWriteNodeMessage(AdapterWriteNodeMessage message)
		{
			try
			{
				// Switch first so the bus replies are handled; a new write request is not handled
				// until completion or a dispatch failure returns to Idle.
				Become(Busy);

				_replyTo = message.ReplyTo;
				
				var protocolType = GetProtocolType(message.WriteNodeInput.NodeProgrammingPackage.Node);
                // Takes the first connection whose key has the node's protocol type.
                // A connection without a bus of that protocol (e.g. SOVD only) cannot write the node.
                var busConnection = message.BusConnections.Where(bc => bc.Key.ProtocolType == protocolType).Select(bc => bc.Value).FirstOrDefault()
                    ?? throw new SupportedProtocolsNotFoundException([protocolType]);
				// Self is the reply target, so the bus's progress, completion and error messages
				// come back to this actor while it is Busy.
				var busWriteNodeMessage = CreateBusWriteNodeMessage(Self, message.WriteNodeInput, message.PartnerId, message.ProductInformation);

				busConnection.Tell(busWriteNodeMessage);
            }
			catch (Exception exception)
			{
				// A ProdComException passes through as it is; any other exception is wrapped in
				// one.
				var errorMessage = new ErroredMessage(exception as ProdComException ?? new ProdComException(exception), ErroredProgress.Instance);	
				_replyTo.Tell(errorMessage);
				// Skips the parent when it is the requester, so it does not get the same message
				// twice.
				if(!Context.Parent.Equals(_replyTo))
				{
					Context.Parent.Tell(errorMessage);
				}
				Become(Idle);
			}
		}

        private void OnBusWriteNodeProgressMessage(BusWriteNodeProgressMessage message)
        {
            // Progress goes only to the requester, never to the parent.
            var returnMessage = new AdapterWriteNodeProgressMessage(message.Progress, message.WriteNodeResult);
            _replyTo.Tell(returnMessage);

        }

        private void OnBusWriteNodeCompletedMessage(BusWriteNodeCompletedMessage message)
        {
            var returnMessage = new AdapterWriteNodeCompletedMessage(message.Progress);
            _replyTo.Tell(returnMessage);
            if (!Context.Parent.Equals(_replyTo))
            {
                Context.Parent.Tell(returnMessage);
            }
            Become(Idle);
        }
        
		private void OnErroredMessage(ErroredMessage message)
        {
	        _replyTo.Tell(message);
	        if (!Context.Parent.Equals(_replyTo))
	        {
		        Context.Parent.Tell(message);
	        }
        }

        #endregion

    }
}
