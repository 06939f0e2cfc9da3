/*
 * Converts the wrapper's domain request objects into the Torronix APCI command objects through
 * AutoMapper converter methods, each taking a source, an existing destination and a
 * ResolutionContext. Each converter checks for a null source first and then builds a new target
 * object instead of filling the passed-in destination. It copies scalar fields such as Priority
 * directly and hands nested objects (adapters, connections, filters, properties, fingerprints,
 * data sources, vehicles) back to ctx.Mapper. Each of those nested types therefore needs its own
 * map in the mapper configuration. Most optional nested values are mapped only when present, so
 * absent ones keep the defaults of the new target.
 */
namespace ElvaRo.ApciPlusWrapper.Services.Mapper;

using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using ElvaRo.ApciPlusWrapper.Commands.Architecture;
using ElvaRo.ApciPlusWrapper.Commands.FaultClearing.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.FaultClearing.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.Node.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.Node.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.ParameterUpdate.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.ParameterUpdate.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.VehicleFaultClearing.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.VehicleParameterUpdate.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.VehicleParameterUpdate.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Domain;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Commands.NodeRequest;
using Torronix.ApciPlus.Architecture.Commands.ParameterUpdate;
using Torronix.ApciPlus.Architecture.Commands.Fault;
using Torronix.ApciPlus.Architecture.ValueRecord;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Tea2;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Commands;
using Torronix.ApciPlus.Tea2Plus.Commands.NodeRequest;
using Torronix.ApciPlus.Tea2Plus.Commands.ParameterUpdate;
using Torronix.ApciPlus.Tools;
using ProdComGenericRp1210Adapter = ElvaRo.ApciPlus.Domain.GenericRp1210.ElvaRoGenericRp1210Adapter;
using ProdComVocom2V3 = Torronix.ApciPlus.Vocom2Rp1210Client.Vocom2V3;
using NodeName = Torronix.ApciPlus.Tea2Plus.Entities.NodeName;
using ArchitectureRequestProperties = Torronix.ApciPlus.Tools.ArchitectureRequestProperties;
using DtcFilter = Torronix.ApciPlus.Tea2Plus.DtcFilter;
using FaultId = Torronix.ApciPlus.Tea2.FaultId;
using IConnection = Torronix.ApciPlus.Communication.IConnection;
using INode = Torronix.ApciPlus.Architecture.Entities.INode;
using INodeIdFilter = ElvaRo.ApciPlusWrapper.Domain.INodeIdFilter;
using MidFilter = Torronix.ApciPlus.Tea2.MidFilter;
using NodeIdFilter = Torronix.ApciPlus.Tea2Plus.Commands.NodeRequest.NodeIdFilter;
using NodeNameFilter = Torronix.ApciPlus.Tea2Plus.Commands.NodeRequest.NodeNameFilter;
using NodeRequestCustomTimeouts = Torronix.ApciPlus.Tea2.NodeRequestCustomTimeouts;
using ParameterAccessType = Torronix.ApciPlus.Architecture.ValueRecord.ParameterAccessType;
using ParameterUpdateProperties = Torronix.ApciPlus.Tea2.ParameterUpdateProperties;
using SaeJ1587Timing = Torronix.ApciPlus.ApciWrapper.Apci.SaeJ1587Timing;
using Tea2PlusNode = Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusNode;
using Tea2PlusNodeId = Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusNodeId;

public partial class DomainToApciPlusProfile : Profile
{
    private static readonly NodeName EmptyNodeName = new NodeName(0, 0, 0);

    /// <summary>
    /// Picks the concrete library adapter from the runtime type of the domain adapter and maps it
    /// through ctx.Mapper. A null source returns dest unchanged. The switch arms are tested in
    /// order, so an object implementing both interfaces is mapped as a generic RP1210 adapter. Any
    /// other implementation throws ArgumentOutOfRangeException carrying its full type name.
    /// </summary>
    protected virtual Torronix.ApciPlus.Communication.IAdapter ConvertAdapter(
        ElvaRo.ApciPlusWrapper.Domain.IAdapter? src,
        Torronix.ApciPlus.Communication.IAdapter dest,
        ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest;
        }

        return src switch
        {
            IGenericRp1210Adapter adapter => ctx.Mapper.Map<ProdComGenericRp1210Adapter>(adapter),
            IVocom2V3 adapter => ctx.Mapper.Map<ProdComVocom2V3>(adapter),
            _ => throw new ArgumentOutOfRangeException(nameof(src), src.GetType().FullName + " can NOT be constructed.")
        };
    }

    /// <summary>
    /// Returns dest when src is null. Any non-null source throws ArgumentOutOfRangeException, so
    /// this method never produces an adapter itself.
    /// </summary>
    protected virtual ProdComGenericRp1210Adapter ConvertGenericRp1210Adapter(
        IGenericRp1210Adapter? src,
        ProdComGenericRp1210Adapter dest,
        ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest;
        }

        throw new ArgumentOutOfRangeException(nameof(src), src.GetType().FullName + " can NOT be constructed.");
    }
    /// <summary>
    /// Builds a fresh library ArchitectureRequest. The passed-in dest is only used as the result
    /// for a null source.
    /// </summary>
    private static Torronix.ApciPlus.Tools.ArchitectureRequest ConvertArchitectureRequest(ElvaRo.ApciPlusWrapper.Commands.Architecture.ArchitectureRequest? src, Torronix.ApciPlus.Tools.ArchitectureRequest dest, ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest;
        }

        var request = new Torronix.ApciPlus.Tools.ArchitectureRequest();

        // The adapter, timing parameters and CAN ids are set only when present, so a missing value
        // leaves the new request's own default in place.
        if (src.Adapter != null)
        {
            var adapter = ctx.Mapper.Map<Torronix.ApciPlus.Communication.IAdapter>(src.Adapter);
            request.Adapter = adapter;
        }

        if (src.TimingParameters != null)
        {
            var timingParameters = ctx.Mapper.Map<TimingParameters>(src.TimingParameters);
            request.TimingParameters = timingParameters;
        }

        if (src.CanIds != null)
        {
            request.CanIds = src.CanIds;
        }

        // Priority, parallel execution and auto-baud are value fields copied as-is, with no null
        // check needed.
        request.Priority = src.Priority;
        request.ParallelExecution = src.ParallelExecution;
        request.AutoBaude = src.AutoBaude;
        // Unlike the optional fields above, Properties is mapped without a null check, so whatever
        // the mapper returns for a null source is assigned.
        request.Properties = ctx.Mapper.Map<ArchitectureRequestProperties>(src.Properties);

        return request;
    }

    /// <summary>
    /// Builds a new Tea2 node request from the domain one. Each optional nested setting is mapped
    /// only when the source supplies it, and a null source returns dest.
    /// </summary>
    private static Torronix.ApciPlus.Tea2.Tea2NodeRequest ConvertTea2NodeRequest(ElvaRo.ApciPlusWrapper.Commands.Node.Tea2.Tea2NodeRequest? src, Torronix.ApciPlus.Tea2.Tea2NodeRequest dest, ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest;
        }

        var request = new Torronix.ApciPlus.Tea2.Tea2NodeRequest();

        if (src.Filter != null)
        {
            request.Filter = ctx.Mapper.Map<MidFilter>(src.Filter);
        }

        if (src.Connection != null)
        {
            request.Connection = ctx.Mapper.Map<IConnection>(src.Connection);
        }

        if (src.CustomSubAssemblyTiming != null)
        {
            request.CustomSubAssemblyTiming = ctx.Mapper.Map<SaeJ1587Timing>(src.CustomSubAssemblyTiming);
        }

        if (src.CustomDetectionTimeouts != null)
        {
            request.CustomDetectionTimeouts = ctx.Mapper.Map<NodeRequestCustomTimeouts>(src.CustomDetectionTimeouts);
        }

        if (src.MidsToExclude != null)
        {
            // ToArray creates a new array, so later changes to the source collection do not reach
            // the request. For example, an empty source list becomes an empty array rather than
            // staying null.
            request.MidsToExclude = src.MidsToExclude.ToArray();
        }

        request.Priority = src.Priority;
        // Properties is mapped here without a null check, in contrast to the Tea2Plus converter
        // below.
        request.Properties = ctx.Mapper.Map<Torronix.ApciPlus.Tea2.NodeRequestProperties>(src.Properties);

        return request;
    }

    /// <summary>
    /// Builds a new Tea2Plus node request. The filter type is chosen from the runtime type of the
    /// source filter.
    /// </summary>
    private static Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusNodeRequest ConvertTea2PlusNodeRequest(ElvaRo.ApciPlusWrapper.Commands.Node.Tea2Plus.Tea2PlusNodeRequest? src, Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusNodeRequest dest, ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest;
        }

        var request = new Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusNodeRequest();

        // The node-id filter is tested before the node-name filter. A filter matching neither
        // interface, or a null filter, leaves request.Filter at the new request's default.
        switch (src.Filter)
        {
            case INodeIdFilter nodeIdFilter:
                request.Filter = ctx.Mapper.Map<NodeIdFilter>(nodeIdFilter);
                break;
            case INodeNameFilter nodeNameFilter:
                request.Filter = ctx.Mapper.Map<NodeNameFilter>(nodeNameFilter);
                break;
        }

        if (src.Connection != null)
        {
            request.Connection = ctx.Mapper.Map<IConnection>(src.Connection);
        }

        // Properties is mapped only when present, so the request keeps its default properties
        // otherwise.
        if (src.Properties != null)
        {
            request.Properties = ctx.Mapper.Map<Torronix.ApciPlus.Tea2Plus.Commands.NodeRequest.NodeRequestProperties>(src.Properties);
        }

        request.Priority = src.Priority;

        return request;
    }

    /// <summary>
    /// For a null source this converter returns null, not dest, so callers can receive a null
    /// command.
    /// </summary>
    private static Tea2PlusFaultClearing? ConvertTea2PlusFaultClearingRequest(
        Tea2PlusFaultClearingRequest? src,
        Tea2PlusFaultClearing dest,
        ResolutionContext ctx)
    {
        if (src == null)
        {
            return null;
        }

        var command = new Tea2PlusFaultClearing();

        command.Priority = src.Priority;
        // EcuAwakeDetectAfterReset is a value field copied alongside Priority.
        command.EcuAwakeDetectAfterReset = src.EcuAwakeDetectAfterReset;

        if (src.Connection != null)
        {
            command.Connection = ctx.Mapper.Map<IConnection>(src.Connection);
        }

        if (src.DataSource != null)
        {
            // The single domain data source is appended to the command's DataSources collection
            // rather than replacing that collection.
            command.DataSources.Add(ctx.Mapper.Map<ElvaRo.ApciPlus.Interfaces.IProdComDataSource>(src.DataSource));
        }

        if (src.Filter != null)
        {
            command.Filter = ctx.Mapper.Map<DtcFilter>(src.Filter);
        }

        // Only the physical address of the source node is carried over. It is wrapped in a new
        // Tea2PlusNodeId and node, then attached with SetNode.
        var node = new Tea2PlusNode(new Tea2PlusNodeId(src.Node.Id.PhysicalAddress));
        command.SetNode(node);

        return command;
    }

    /// <summary>
    /// Builds a Tea2 fault-clearing command covering a list of nodes and an optional fault id. A
    /// null source returns null.
    /// </summary>
    private static FaultClearing? ConvertTea2FaultClearingRequest(
        Tea2FaultClearingRequest? src,
        FaultClearing dest,
        ResolutionContext ctx)
    {
        if (src == null)
        {
            return null;
        }

        var command = new FaultClearing();

        command.Priority = src.Priority;

        if (src.Connection != null)
        {
            command.Connection = ctx.Mapper.Map<IConnection>(src.Connection);
        }

        // Each source node id is mapped to a Tea2NodeId and wrapped in a new Tea2Node, keeping
        // source order. An empty Nodes collection passes an empty list to SetNodes.
        var nodes = new List<INode>();
        foreach (var nodeId in src.Nodes)
        {
            var node = new Torronix.ApciPlus.Tea2.Tea2Node(ctx.Mapper.Map<Torronix.ApciPlus.Tea2.Tea2NodeId>(nodeId.Id));
            nodes.Add(node);
        }

        command.SetNodes(nodes);

        // SetFaultId is called only when the source names a fault id.
        if (src.FaultId != null)
        {
            command.SetFaultId(ctx.Mapper.Map<FaultId>(src.FaultId));
        }

        return command;
    }

    /// <summary>
    /// Builds a vehicle-wide Tea2Plus fault-clearing command. Only the connection and the DTC
    /// filter are carried over from the source, and a null source returns null.
    /// </summary>
    private static Tea2PlusVehicleFaultClearing? ConvertVehicleFaultClearingRequest(
        Tea2PlusVehicleFaultClearingRequest? src,
        Tea2PlusVehicleFaultClearing dest,
        ResolutionContext ctx)
    {
        if (src == null)
        {
            return null;
        }

        var command = new Tea2PlusVehicleFaultClearing();

        if (src.Connection != null)
        {
            command.Connection = ctx.Mapper.Map<IConnection>(src.Connection);
        }

        if (src.Filter != null)
        {
            command.Filter = ctx.Mapper.Map<DtcFilter>(src.Filter);
        }

        return command;
    }

    /// <summary>
    /// Builds a new Tea2Plus parameter update and reassigns dest to it. A non-null source therefore
    /// never reuses the passed-in destination, while a null source returns that destination.
    /// </summary>
    private static Tea2PlusParameterUpdate ConvertTea2PlusParameterUpdateRequest(
        Tea2PlusParameterUpdateRequest? src,
        Tea2PlusParameterUpdate dest,
        ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest;
        }

        // The connection is a constructor argument, so it is mapped first and without a null
        // check. Priority, key-off-on-reset and the preferred access type (mapped to the library
        // ParameterAccessType) are set in the initializer.
        dest = new Tea2PlusParameterUpdate(ctx.Mapper.Map<IConnection>(src.Connection))
        {
            Priority = src.Priority,
            UseEcuKeyOffOnReset = src.UseEcuKeyOffOnReset,
            PreferredAccessType = ctx.Mapper.Map<ParameterAccessType>(src.PreferredAccessType)
        };

        // Fingerprint and properties overwrite the constructed defaults only when the source
        // provides them.
        if (src.Fingerprint != null)
        {
            dest.Fingerprint = ctx.Mapper.Map<Torronix.ApciPlus.Tea2Plus.Entities.Fingerprint>(src.Fingerprint);
        }

        if (src.Properties != null)
        {
            dest.Properties = ctx.Mapper.Map<Tea2PlusParameterUpdateProperties>(src.Properties);
        }

        if (src.DataSource != null)
        {
            // The data source is appended to DataSources, as in the fault-clearing converter.
            dest.DataSources.Add(ctx.Mapper.Map<ElvaRo.ApciPlus.Interfaces.IProdComDataSource>(src.DataSource));
        }

        return dest;
    }

    /// <summary>
    /// Follows the same steps as the Tea2Plus parameter update converter, then also maps the
    /// optional Vehicle onto the vehicle-wide command.
    /// </summary>
    private static Tea2PlusVehicleParameterUpdate ConvertTea2PlusVehicleParameterUpdateRequest(
        Tea2PlusVehicleParameterUpdateRequest? src,
        Tea2PlusVehicleParameterUpdate dest,
        ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest;
        }

        dest = new Tea2PlusVehicleParameterUpdate(ctx.Mapper.Map<IConnection>(src.Connection))
        {
            Priority = src.Priority,
            UseEcuKeyOffOnReset = src.UseEcuKeyOffOnReset,
            PreferredAccessType = ctx.Mapper.Map<ParameterAccessType>(src.PreferredAccessType)
        };

        if (src.Fingerprint != null)
        {
            dest.Fingerprint = ctx.Mapper.Map<Torronix.ApciPlus.Tea2Plus.Entities.Fingerprint>(src.Fingerprint);
        }

        if (src.Properties != null)
        {
            dest.Properties = ctx.Mapper.Map<Tea2PlusParameterUpdateProperties>(src.Properties);
        }

        if (src.DataSource != null)
        {
            dest.DataSources.Add(ctx.Mapper.Map<ElvaRo.ApciPlus.Interfaces.IProdComDataSource>(src.DataSource));
        }

        if (src.Vehicle != null)
        {
            // The domain vehicle is mapped to the library architecture Vehicle entity only when
            // present.
            dest.Vehicle = ctx.Mapper.Map<Torronix.ApciPlus.Architecture.Entities.Vehicle>(src.Vehicle);
        }

        return dest;
    }

    /// <summary>
    /// Tea2 counterpart of the parameter update converter. Besides the constructor connection it
    /// sets only Priority, and it uses the Tea2 Fingerprint and ParameterUpdateProperties types.
    /// </summary>
    private static ParameterUpdate ConvertTea2ParameterUpdateRequest(
        Tea2ParameterUpdateRequest? src,
        ParameterUpdate dest,
        ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest;
        }

        // The connection is mapped unconditionally because the ParameterUpdate constructor
        // requires it.
        dest = new ParameterUpdate(ctx.Mapper.Map<IConnection>(src.Connection))
        {
            Priority = src.Priority
        };

        if (src.Fingerprint != null)
        {
            dest.Fingerprint = ctx.Mapper.Map<Torronix.ApciPlus.Tea2.Fingerprint>(src.Fingerprint);
        }

        if (src.Properties != null)
        {
            dest.Properties = ctx.Mapper.Map<ParameterUpdateProperties>(src.Properties);
        }

        if (src.DataSource != null)
        {
            dest.DataSources.Add(ctx.Mapper.Map<ElvaRo.ApciPlus.Interfaces.IProdComDataSource>(src.DataSource));
        }

        return dest;
    }

    /// <summary>
    /// Tea2 vehicle-wide parameter update. It builds the command like the Tea2 parameter update
    /// converter and adds the optional Vehicle mapping at the end.
    /// </summary>
    private static VehicleParameterUpdate ConvertTea2VehicleParameterUpdateRequest(
        Tea2VehicleParameterUpdateRequest? src,
        VehicleParameterUpdate dest,
        ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest;
        }

        dest = new VehicleParameterUpdate(ctx.Mapper.Map<IConnection>(src.Connection))
        {
            Priority = src.Priority
        };

        if (src.Fingerprint != null)
        {
            dest.Fingerprint = ctx.Mapper.Map<Torronix.ApciPlus.Tea2.Fingerprint>(src.Fingerprint);
        }

        if (src.Properties != null)
        {
            dest.Properties = ctx.Mapper.Map<ParameterUpdateProperties>(src.Properties);
        }

        if (src.DataSource != null)
        {
            // Appends the mapped data source to the command's collection rather than assigning a
            // new collection.
            dest.DataSources.Add(ctx.Mapper.Map<ElvaRo.ApciPlus.Interfaces.IProdComDataSource>(src.DataSource));
        }

        if (src.Vehicle != null)
        {
            dest.Vehicle = ctx.Mapper.Map<Torronix.ApciPlus.Architecture.Entities.Vehicle>(src.Vehicle);
        }

        return dest;
    }
}
