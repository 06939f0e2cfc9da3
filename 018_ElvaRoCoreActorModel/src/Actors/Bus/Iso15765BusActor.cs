/*
 * Runs the ISO 15765 CAN bus actor, which turns incoming bus requests into work for short-lived
 * child actors and per-node actors. In the Idle behavior, session pump, node reset and file
 * transfer requests each create a fresh child actor, send it a rebuilt message that adds the bus's
 * Connection, and switch to Busy with that child and the original request. Inherited operations
 * such as listing faults or nodes, clearing faults and writing nodes call the Create* factory
 * overrides here, which add ISO 15765 types and the repository's last valid readouts. Node
 * metadata and the DoIP IP address are written into shared node and connection objects in place.
 */
using INode = ElvaRo.Core.ValueObjects.NodeAggregate.INode;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using Akka.Actor;
using AutoMapper;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ActorModel.Actors.Bus.ResetNode;
using ElvaRo.Core.ActorModel.Actors.Bus.SessionPump;
using ElvaRo.Core.ActorModel.Actors.Bus.TransferFiles;
using ElvaRo.Core.ActorModel.Actors.Node;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages.Bus.ClearFaults;
using ElvaRo.Core.ActorModel.Messages.Bus.IdentifyProduct;
using ElvaRo.Core.ActorModel.Messages.Bus.ListFaults;
using ElvaRo.Core.ActorModel.Messages.Bus.ListNodes;
using ElvaRo.Core.ActorModel.Messages.Bus.ListParameters;
using ElvaRo.Core.ActorModel.Messages.Bus.MonitorParameters;
using ElvaRo.Core.ActorModel.Messages.Bus.ResetNode;
using ElvaRo.Core.ActorModel.Messages.Bus.SessionPump;
using ElvaRo.Core.ActorModel.Messages.Bus.ExecuteRoutine;
using ElvaRo.Core.ActorModel.Messages.Bus.TransferFiles;
using ElvaRo.Core.ActorModel.Messages.Bus.WriteNode;
using ElvaRo.Core.ActorModel.Repositories;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using ElvaRo.Core.ValueObjects.RoutineAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate.Iso15765;
using ElvaRo.Core.Interfaces;
using INodeName = ElvaRo.Core.ValueObjects.NodeAggregate.INodeName;

namespace ElvaRo.Core.ActorModel.Actors.Bus
{
    /// <summary>
    /// Bus implementation for ISO-15765 (CAN).
    /// </summary>
    internal class Iso15765BusActor( IMapperService mapperService, IDataSourceFactory dataSourceFactory, ILogService logService ) : BusCanActorBase<IIso15765CanNode, IIso15765NodeId, IIso15765CanConnectionInformation, Iso15765NodeCacheRepository>( mapperService, logService )
    {
        /// <summary>
        /// Guarded at construction so a missing factory fails at once rather than inside
        /// UpdateNodesWithMetadataInformation.
        /// </summary>
        private readonly IDataSourceFactory dataSourceFactory = dataSourceFactory ?? throw new ArgumentNullException( nameof( dataSourceFactory ) );

        /// <summary>
        /// Handlers registered here come before those added by base.Idle, and Akka tries handlers
        /// in registration order, so these win for any message type both register.
        /// </summary>
        protected override void Idle()
        {
            Receive<BusExecuteSessionPumpMessage>( message => {
                try
                {
                    // Each request gets its own executor child, so no executor state carries over
                    // between session pumps.
                    var busSessionPumpExecutorActor = Context.CreateActor<Iso15765BusSessionPumpExecutorActor>();
                    // The original request carries no connection, so it is rebuilt with this bus's
                    // Connection before being handed to the child.
                    busSessionPumpExecutorActor.Tell( new BusExecuteSessionPumpMessage( message.ReplyTo, message.Duration, Connection ) );
                    // Busy receives both the child and the original request, keeping the reply
                    // target available for the rest of the operation.
                    Become( () => Busy( busSessionPumpExecutorActor, message ) );
                }
                catch (Exception ex)
                {
                    // Transition back to Idle since the operation couldn't start
                    Become( () => Idle() );
                    // The reply target, this actor and the parent are passed so HandleError can
                    // report the failure to each party involved.
                    HandleError( ex, MapperService, message.ReplyTo, Self, Context.Parent );
                }
            } );

            Receive<BusResetNodeMessage>( message => {
                try
                {
                    var busNodeResetterActor = Context.CreateActor<Iso15765BusNodeResetterActor>();
                    // Only IIso15765NodeId entries are kept from the requested ids; if NodeIds is
                    // null, the null-conditional chain can leave nodes as null, and null is then
                    // passed on.
                    var nodes = NodeRepository.GetByIds( message.NodeIds?
                        .OfType<IIso15765NodeId>()
                        .ToList() )?
                        .Select( nodeCache => nodeCache.Node )
                        .ToList();
                    // The resetter gets the cached node objects rather than the ids, together with
                    // the reset type and the bus connection.
                    busNodeResetterActor.Tell( new BusResetNodeMessage( message.ReplyTo, message.ResetType, Connection, nodes?.ToImmutableList() ) );
                    Become( () => Busy( busNodeResetterActor, message ) );
                }
                catch (Exception ex)
                {
                    // Transition back to Idle since the operation couldn't start
                    Become( () => Idle() );
                    HandleError( ex, MapperService, message.ReplyTo, Self, Context.Parent );
                }
            } );

            Receive<BusIdentifyProductMessage>( message => {
                // Product identification is answered by listing cached nodes in Resolve mode, so
                // no separate identification actor is created.
                ListCachedNodes( new Iso15765BusListNodesMessage( message.ReplyTo, ListNodesMode.Resolve, null ) );
            } );

            Receive<Iso15765BusTransferFilesMessage>( message => {
                try
                {
                    var actor = Context.CreateActor<Iso15765BusFileTransfererActor>();
                    // If the repository returns no cache entry for NodeId, dereferencing .Node
                    // throws, and the catch below returns the actor to Idle and reports the error.
                    var node = NodeRepository.GetById( message.NodeId ).Node;
                    var busFileTransfererMessage = new Iso15765BusTransferFilesMessage( message.ReplyTo, Connection, message.NodeId, message.Path, message.FileInformationList, node, ConnectionInformation );
                    // Become only changes how later messages are handled, so calling it before
                    // Tell does not change which behavior receives the transferer's replies.
                    Become( () => Busy( actor, message ) );
                    actor.Tell( busFileTransfererMessage );
                }
				catch (Exception ex)
                {
                	// Transition back to Idle since the operation couldn't start
                    Become( () => Idle() );
                    HandleError( ex, MapperService, message.ReplyTo, Self, Context.Parent );
                }
            } );

            // DoIP address updates are accepted only while this Idle behavior is active.
            RegisterDoipIpAddressDiscovered();

            // Registers the shared base handlers after the ISO 15765 ones above.
            base.Idle();
        }

        protected override BusClearFaultsMessageBase<IIso15765CanNode, IIso15765NodeId, IIso15765CanConnectionInformation, IConnection> CreateBusClearFaultsMessage( IActorRef replyTo, IConnection connection, IIso15765CanConnectionInformation connectionInformation, IProductInformation productInformation, IReadOnlyList<IFaultIdentifier> faultIdentifiers, IReadOnlyList<IIso15765NodeId> nodeIds )
        {
            // Stays null when no node ids are given, and that null list is passed into the
            // clear-faults message.
            List<IIso15765CanNode> nodes = null;
            if (!nodeIds.IsNullOrEmpty())
            {
                // Cache entries without a node are dropped, and the rest are sorted with
                // OrderByLeafFirst before faults are cleared.
                nodes = NodeRepository.GetByIds( nodeIds )
                    .Where( nodeCache => nodeCache.Node != null )
                    .Select( nodeCache => nodeCache.Node )
                    .OrderByLeafFirst()
                    .ToList();
            }

            // The explicit cast throws InvalidCastException when faultIdentifiers is a list that
            // does not implement IReadOnlyList<IIso15765FaultIdentifier>; a null list passes
            // through.
            return new Iso15765BusClearFaultsMessage( replyTo, (IReadOnlyList<IIso15765FaultIdentifier>)faultIdentifiers, nodes, connection, connectionInformation, productInformation );
        }

        protected override BusListNodesMessageBase<IIso15765NodeId, IIso15765CanConnectionInformation, IConnection> CreateBusListNodesMessage( IActorRef replyTo, IConnection connection, IIso15765CanConnectionInformation connectionInformation, ListNodesMode mode = ListNodesMode.Resolve, IReadOnlyList<IIso15765NodeId>? nodeIds = null, IImmutableList<IIso15765CanNode>? allCachedNodes = null )
        {
            // Adds the repository's last valid IC and IC graphics readouts, which the base method
            // signature does not carry.
            return new Iso15765BusListNodesMessage( replyTo, connection, connectionInformation, mode, allCachedNodes, nodeIds, NodeRepository.LastICValidReadout, NodeRepository.LastICGfxValidReadout );
        }

        protected override KeyValuePair<IIso15765CanNode, IActorRef> CreateKeyValuePairOfNodeAndActor( IIso15765CanNode node )
        {
            ArgumentNullException.ThrowIfNull( node, nameof( node ) );

            // Actor names must be unique among siblings. Named nodes use family, type and
            // position, and other nodes fall back to the physical address; a per-type index keeps
            // the name unique while an actor of the same key, stopped by a relisting, terminates.
            var actorRefName = node.Id is INodeName nodeName
                ? $"Iso15765CanNode_{ nodeName.Family }_{ nodeName.Type }_{ nodeName.Position }"
                : $"Iso15765CanNode_{ node.PhysicalAddress }";
            // For example, a named node with Family F, Type T and Position 1 gets a name of the
            // form Iso15765CanNode_F_T_1_ followed by the next index for Iso15765CanNodeActor.
            var nodeActor = Context.CreateActor<Iso15765CanNodeActor>( $"{ actorRefName }_{ ActorNamingHelper.GetNextIndex<Iso15765CanNodeActor>() }" );

            return KeyValuePair.Create( node, nodeActor );
        }

        protected override BusListFaultsMessageBase<IIso15765CanNode, IIso15765NodeId> CreateBusListFaultsMessage( IActorRef replyTo, IIso15765CanConnectionInformation connectionInformation, IProductInformation productInformation, IConnection connection, FaultStatusFilter faultsFilter, bool shouldReadExtendedData, IReadOnlyList<IFaultIdentifier> faultIdentifiers, bool shouldReadSnapshot, IReadOnlyDictionary<IIso15765CanNode, IActorRef> nodeActors, IReadOnlyList<IIso15765NodeId> nodeIds )
        {
            // The same cast rule as in CreateBusClearFaultsMessage applies to faultIdentifiers
            // here.
            return new Iso15765BusListFaultsMessage( replyTo, connectionInformation, productInformation, connection, faultsFilter, shouldReadExtendedData, (IReadOnlyList<IIso15765FaultIdentifier>)faultIdentifiers, shouldReadSnapshot, nodeIds, nodeActors );
        }

        protected override BusListParametersMessage CreateBusListParametersMessage( IActorRef replyTo, IConnection connection, IConnectionInformation connectionInformation, IProductInformation productInformation, string? partnerId, IReadOnlyList<IListParameterInput> listParameterInputs, IReadOnlyDictionary<INode, IActorRef> nodeActors, bool disableDtcControl = false, bool ignoreMswPresence = false )
        {
            // The generic BusListParametersMessage is used with null for the argument after
            // nodeActors, and the DTC and MSW flags are passed through unchanged.
            return new BusListParametersMessage( replyTo, connection, partnerId, connectionInformation, productInformation, listParameterInputs, nodeActors, null, disableDtcControl, ignoreMswPresence );
        }

        protected override ElvaRo.Core.ActorModel.Messages.Bus.ExecuteRoutine.BusExecuteRoutineMessage<IIso15765NodeId> CreateBusExecuteRoutineMessage( IActorRef nodeActor, IConnection connection, IConnectionInformation connectionInformation, IProductInformation productInformation, ElvaRo.Core.ActorModel.Messages.Bus.ExecuteRoutine.BusExecuteRoutineMessage<IIso15765NodeId> message )
        {
            // A new Routine is built from the incoming message's fields so the outgoing message
            // can pair it with this bus's connection and the chosen node actor.
            var routine = new Routine<IIso15765NodeId>( message.RoutineCode, message.Pcmd, message.NodeId, message.Value, message.RequiresManualStop, message.IsBendix );
            return new ElvaRo.Core.ActorModel.Messages.Bus.ExecuteRoutine.BusExecuteRoutineMessage<IIso15765NodeId>( message.ReplyTo, connection, connectionInformation, message.ProductInformation, message.PartnerId, routine, message.CancellationToken, nodeActor );
        }

        protected override BusWriteNodeMessageBase<IIso15765CanNode, IIso15765CanConnectionInformation> CreateBusWriteNodeMessage( IActorRef replyTo, IConnection connection, IWriteNodeInput writeNodeInput, IProductInformation productInformation, IReadOnlyList<IIso15765CanNode> allNodes, string partnerId )
        {
            // ConnectionInformation comes from the actor rather than a parameter, and the last
            // valid readouts come from the node repository, as in CreateBusListNodesMessage.
            return new Iso15765BusWriteNodeMessage( replyTo, partnerId, writeNodeInput, productInformation, connection, allNodes, ConnectionInformation, NodeRepository.LastICValidReadout, NodeRepository.LastICGfxValidReadout );
        }

        protected override BusMonitorParametersMessage<IIso15765CanNode> CreateBusMonitorParametersMessage( IActorRef replyTo, IConnection connection, IConnectionInformation connectionInformation, IProductInformation productInformation, string partnerId, IReadOnlyList<IMonitorParameterInput> monitorParameterInputs, TimeSpan monitoringInterval, IReadOnlyDictionary<IIso15765CanNode, IActorRef> nodeActors, CancellationToken cancellationToken )
        {
            return new BusMonitorParametersMessage<IIso15765CanNode>( replyTo, connection, partnerId, connectionInformation, productInformation, cancellationToken, monitoringInterval, monitorParameterInputs, nodeActors );
        }

        protected override void UpdateNodesWithMetadataInformation( BusUpdateNodesWithMetadataInformationMessage message )
        {
            try
            {
                // One data source is built per call from the current connection and product and is
                // then shared by every node in the loop.
                var dataSource = dataSourceFactory.CreateDataSource( ConnectionInformation, message.ProductInformation );
                // Only concrete Iso15765CanNode instances are updated, because their
                // MaximumResetTimes and IsDoipSupported properties are set directly on the cached
                // objects.
                var currentNodes = NodeRepository.GetAllNodes().OfType<Iso15765CanNode>().ToList();
                foreach (var node in currentNodes)
                {
                    // A missing bootloader or main hardware is passed to the data source as a null
                    // part number instead of skipping the node.
                    var maximumResetTimesFromDataSource = dataSource.GetMaximumResetTimes( node.PrimaryBootloader?.PartNumber, node.MainHardware?.PartNumber );
                    var maximumResetTimes = MapperService.Map<ElvaRo.Core.ValueObjects.NodeAggregate.IMaximumResetTimes>( maximumResetTimesFromDataSource );

                    node.MaximumResetTimes = maximumResetTimes;
                    // Both values are written in place, so later readers of the repository see the
                    // updated metadata.
                    node.IsDoipSupported = IsDoipSupported( message, dataSource, node );
                }
            }
            catch (Exception ex)
            {
                // A failure stops the loop but is only logged as a warning: nodes updated earlier
                // keep their new values, and the remaining nodes keep their old ones.
                LogService.Warn( "Failed to update nodes metadata information in current nodes. ERROR: '" + ex.CreateReport() + "'" );
            }
        }

        protected override Iso15765NodeCacheRepository CreateNodeCacheRepository()
        {
            // Called by the base class to supply the ISO 15765 specific node cache.
            return new Iso15765NodeCacheRepository();
        }

        /// <summary>
        /// Returns false for a null node or a Tea2 product; otherwise the data source decides from
        /// the bootloader and main hardware part numbers.
        /// </summary>
        private static bool IsDoipSupported( BusUpdateNodesWithMetadataInformationMessage message, IDataSource dataSource, Iso15765CanNode? node )
        {
            if (node is null)
            {
                return false;
            }

            // Tea2 (offline only) products are always reported as not supporting DoIP, without asking the data
            // source.
            if (message.ProductInformation.ProductType == ProductType.Tea2)
            {
                return false;
            }

            return dataSource.IsDoipSupported( node.PrimaryBootloader?.PartNumber, node.MainHardware?.PartNumber );
        }

        private void RegisterDoipIpAddressDiscovered()
        {
            Receive<Iso13400BusIpAddressDiscoveredMessage>( message => {
                // The address is stored only when it is non-blank and the connection information
                // is the concrete CAN type with a nested Iso13400ConnectionInformation; any other
                // message is dropped without a reply.
                if (!string.IsNullOrWhiteSpace( message.IpAddress ) && ConnectionInformation is Iso15765CanConnectionInformation iso15765CanConnectionInformation && iso15765CanConnectionInformation.Iso13400ConnectionInformation is Iso13400ConnectionInformation iso13400ConnectionInformation)
                {
                    // The IP address is set on the shared connection information object, so later
                    // operations that use it see the discovered address.
                    iso13400ConnectionInformation.IpAddress = message.IpAddress;
                }
            } );
        }
    }
}
