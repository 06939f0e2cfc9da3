using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using AutoMapper;
using Dordera.ProdCom.Types.Model.Connection;
using Dordera.ProdCom.Types.Model.Device;
using Dordera.ProdCom.Types.Model.Fault;
using Dordera.ProdCom.Types.Model.Node;
using Dordera.ProdCom.Types.Model.Package;
using Dordera.ProdCom.Types.Model.Parameter;
using Dordera.ProdCom.Types.Model.Routine;
using Dordera.ProdCom.Types.Model.Software;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.ValueObjects.AdapterAggregate.GenericRp1210;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate.J1587;
using ElvaRo.Core.ValueObjects.FaultAggregate.J1939;
using ElvaRo.Core.ValueObjects.FaultAggregate.Iso15765;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.PackageAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.RoutineAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;
using ElvaRo.Facade.Domain;
using IConnectionMode = ElvaRo.Core.ValueObjects.ArchitectureAggregate.IConnectionMode;
using ITorronixGroupConnectionMode = ElvaRo.Core.ValueObjects.ArchitectureAggregate.ITorronixGroupConnectionMode;
using IStandaloneTorronixGroupConnectionMode = ElvaRo.Core.ValueObjects.ArchitectureAggregate.IStandaloneTorronixGroupConnectionMode;
using INonTorronixGroupConnectionMode = ElvaRo.Core.ValueObjects.ArchitectureAggregate.INonTorronixGroupConnectionMode;
using IStandaloneNonTorronixGroupConnectionMode = ElvaRo.Core.ValueObjects.ArchitectureAggregate.IStandaloneNonTorronixGroupConnectionMode;
using J1587FaultIdentifier = ElvaRo.Core.ValueObjects.FaultAggregate.J1587.J1587FaultIdentifier;
using J1587FaultType = ElvaRo.Core.ValueObjects.FaultAggregate.J1587.J1587FaultType;
using J1939FaultIdentifier = ElvaRo.Core.ValueObjects.FaultAggregate.J1939.J1939FaultIdentifier;
using INodeProgrammingPackage = ElvaRo.Core.ValueObjects.NodeAggregate.INodeProgrammingPackage;
using IJ1587NodeProgrammingPackage = ElvaRo.Core.ValueObjects.NodeAggregate.IJ1587NodeProgrammingPackage;
using NodeResetType = ElvaRo.Core.ValueObjects.NodeAggregate.NodeResetType;
using IOutputQuery = ElvaRo.Core.ValueObjects.PackageAggregate.IOutputQuery;
using IJsonOutputQuery = ElvaRo.Core.ValueObjects.PackageAggregate.IJsonOutputQuery;
using IXmlOutputQuery = ElvaRo.Core.ValueObjects.PackageAggregate.IXmlOutputQuery;
using IInputQuery = ElvaRo.Core.ValueObjects.PackageAggregate.IInputQuery;
using IJsonInputQuery = ElvaRo.Core.ValueObjects.PackageAggregate.IJsonInputQuery;
using IGqlInputQuery = ElvaRo.Core.ValueObjects.PackageAggregate.IGqlInputQuery;
using IXmlInputQuery = ElvaRo.Core.ValueObjects.PackageAggregate.IXmlInputQuery;
using IControlParameterInput = ElvaRo.Core.ValueObjects.ParameterAggregate.IControlParameterInput;
using ControlParameterInput = ElvaRo.Core.ValueObjects.ParameterAggregate.ControlParameterInput;
using ControlAction = ElvaRo.Core.ValueObjects.ParameterAggregate.ControlAction;
using PcmdType = ElvaRo.Core.ValueObjects.RoutineAggregate.PcmdType;
using IWriteParameterInput = Dordera.ProdCom.Types.Model.Parameter.IWriteParameterInput;
using WriteParameterInput = ElvaRo.Core.ValueObjects.ParameterAggregate.WriteParameterInput;
using HttpMethodType = Dordera.ProdCom.Types.Model.Package.HttpMethodType;
using GenericRp1210Adapter = Dordera.ProdCom.Types.Model.Device.GenericRp1210Adapter;
using IGenericRp1210Adapter = ElvaRo.Core.ValueObjects.AdapterAggregate.GenericRp1210.IGenericRp1210Adapter;

namespace ElvaRo.Facade.Services.Mapper;

/// <inheritdoc />
internal partial class FacadeToCoreProfile : Profile
{
    /// <summary>
    /// Constructs a package request from a input query.
    /// </summary>
    /// <param name="src">The source.</param>
    /// <param name="dest">The destination.</param>
    /// <param name="ctx">The context.</param>
    /// <returns></returns>
    private IPackageInput ConvertOperationPackageRequest(IPackageRequest src, IPackageInput dest, ResolutionContext ctx)
    {
        // Null input yields the destination unchanged, which AutoMapper may pass in as null.
        if (src is null)
            return dest;
        // Subtypes are tested in order, and the first match wins. A request that implements more
        // than one of these interfaces is mapped by its earliest listed case, so reordering
        // changes the result.
        return src switch
        {
            IVswdPackageRequest { } request => ctx.Mapper.Map<IVswdPackageInput>(request),
            IOperationPackageRequest { } request => ctx.Mapper.Map<IOperationPackageInput>(request),
            IFaultPackageRequest { } request => ctx.Mapper.Map<IFaultPackageInput>(request),
            _ => throw new AutoMapperMappingException($"'{src.GetType().FullName}' can NOT be converted.")
        };
    }

    /// <summary>
    /// Converts a HttpMethodType to HttpMethod.
    /// </summary>
    /// <param name="src">The source.</param>
    /// <param name="dest">The destination.</param>
    /// <returns></returns>
    private HttpMethod ConvertHttpMethod(HttpMethodType src, HttpMethod dest)
        => src switch
        {
            HttpMethodType.GET => HttpMethod.Get,
            HttpMethodType.POST => HttpMethod.Post,
            HttpMethodType.PATCH => HttpMethod.Patch,
            HttpMethodType.DELETE => HttpMethod.Delete,
            _ => throw new AutoMapperMappingException($"'{src.GetType().FullName}' can NOT be converted.")
        };

    /// <summary>
    /// Converts an output query interface to an output query interface.
    /// </summary>
    /// <param name="src">The source.</param>
    /// <param name="dest">The destination.</param>
    /// <param name="ctx">The context.</param>
    /// <returns></returns>
    /// <exception cref="ArgumentOutOfRangeException"></exception>
    private IOutputQuery ConvertOutputQuery(Dordera.ProdCom.Types.Model.Package.IOutputQuery src, IOutputQuery dest, ResolutionContext ctx)
    {
        if (src is null)
            return dest;
        return src switch
        {
            Dordera.ProdCom.Types.Model.Package.IJsonOutputQuery { } query => ctx.Mapper.Map<IJsonOutputQuery>(query),
            Dordera.ProdCom.Types.Model.Package.IXmlOutputQuery { } query => ctx.Mapper.Map<IXmlOutputQuery>(query),
            _ => throw new ArgumentOutOfRangeException(nameof(src), $"{src}")
        };
    }

    /// <summary>
    /// Converts an input query interface to an input query interface.
    /// </summary>
    /// <param name="src">The source.</param>
    /// <param name="dest">The destination.</param>
    /// <param name="ctx">The context.</param>
    /// <returns></returns>
    /// <exception cref="ArgumentOutOfRangeException"></exception>
    private IInputQuery ConvertInputQuery(Dordera.ProdCom.Types.Model.Package.IInputQuery src, IInputQuery dest, ResolutionContext ctx)
    {
        if (src is null)
            return dest;
        return src switch
        {
            Dordera.ProdCom.Types.Model.Package.IJsonInputQuery { } query => ctx.Mapper.Map<IJsonInputQuery>(query),
            Dordera.ProdCom.Types.Model.Package.IGqlInputQuery { } query => ctx.Mapper.Map<IGqlInputQuery>(query),
            Dordera.ProdCom.Types.Model.Package.IXmlInputQuery { } query => ctx.Mapper.Map<IXmlInputQuery>(query),
            _ => throw new ArgumentOutOfRangeException(nameof(src), $"{src}")
        };
    }

    /// <summary>
    /// Constructs a connection information from a connection speed.
    /// </summary>
    /// <param name="src">The source.</param>
    /// <param name="context">The context.</param>
    /// <returns></returns>
    /// <exception cref="ArgumentOutOfRangeException"></exception>
    private IConnectionInformation ConstructConnectionInformationFromSpeed(IConnectionSpeed src, ResolutionContext context)
        => src switch
        {
            IIso14229ConnectionSpeed request => context.Mapper.Map<IIso15765ConnectionInformation>(request),
            IJ1587ConnectionSpeed request => context.Mapper.Map<IJ1587ConnectionInformation>(request),
            IJ1939ConnectionSpeed request => context.Mapper.Map<IJ1939ConnectionInformation>(request),
            _ => throw new ArgumentOutOfRangeException(nameof(src), $"{src}")
        };

    /// <summary>
    /// Converts a write parameter input.
    /// </summary>
    /// <param name="src">The source.</param>
    /// <param name="dest">The destination.</param>
    /// <param name="ctx">The context.</param>
    /// <returns></returns>
    private WriteParameterInput ConvertWriteParameterInput(IWriteParameterInput src, WriteParameterInput dest, ResolutionContext ctx)
    {
        if (src is null)
            return dest;

        var parameterId = ctx.Mapper.Map<IParameterId>(src.ParameterIdentifier);
        var value = ctx.Mapper.Map<IValue>(src.Value);

        // A single write input always produces a one-entry filter dictionary, keyed by the mapped
        // parameter id.
        var filters = new Dictionary<IParameterId, IValue> { { parameterId, value } };

        return new WriteParameterInput
        {
            ParameterFilters = filters,
            NodeId = ctx.Mapper.Map<INodeId>(src.NodeIdentifier)

        };
    }

    /// <summary>
    /// Converts an Iso 14229 fault identifier to a core entity iso15765 fault identifier.
    /// </summary>
    /// <param name="src">The source.</param>
    /// <param name="dest">The destination.</param>
    /// <param name="ctx">The context.</param>
    /// <returns></returns>
    private Iso15765FaultIdentifier ConvertIso14229FaultIdentifier(Iso14229FaultIdentifier src, Iso15765FaultIdentifier dest, ResolutionContext ctx)
    {
        if (src is null)
            return dest;

        // The ISO 14229 identifier is built straight from the display value and failure type byte.
        // This bypasses the mapper, so no map between the two identifier types is used here.
        return new Iso15765FaultIdentifier(src.FailureComponentIdentifierDisplayValue, src.FailureTypeByte);
    }

    /// <summary>
    /// Constructs a J1587 fault identifier.
    /// </summary>
    /// <param name="ctx">The context.</param>
    /// <param name="fi">The source id.</param>
    /// <returns></returns>
    private J1587FaultIdentifier ConvertJ1587FaultIdentifier(Dordera.ProdCom.Types.Model.Fault.J1587FaultIdentifier fi, ResolutionContext ctx)
    {
        // The identifier is narrowed to short with an unchecked cast. A value outside the short
        // range wraps instead of throwing, for example 40000 becomes -25536.
        return new J1587FaultIdentifier(ctx.Mapper.Map<J1587FaultType>(fi.Type), (short)fi.Identifier, fi.FailureModeIdentifier);
    }

    /// <summary>
    /// Constructs a J1939 fault identifier.
    /// </summary>
    /// <param name="src">The src.</param>
    /// <param name="ctx">The context.</param>
    /// <returns></returns>
    private J1939FaultIdentifier ConvertJ1939FaultIdentifier(Dordera.ProdCom.Types.Model.Fault.J1939FaultIdentifier src, ResolutionContext ctx)
    {
        // The suspect parameter number is taken whole; a J1939 SPN has up to 19 bits.
        return new J1939FaultIdentifier(src.FailureModeIdentifier, (uint)src.SuspectParameterNumber);
    }

    /// <summary>
    /// Converts a package command type to a routine command type.
    /// </summary>
    /// <param name="src">The source.</param>
    /// <param name="dest">The destination.</param>
    /// <returns>A routine command type.</returns>
    /// <exception cref="ArgumentOutOfRangeException"></exception>
    private PcmdType ConvertPcmd(Dordera.ProdCom.Types.Model.Routine.PcmdType src, PcmdType dest, ResolutionContext ctx)
        => src switch
        {
            Dordera.ProdCom.Types.Model.Routine.PcmdType.GetTestResult => PcmdType.GetTestResult,
            Dordera.ProdCom.Types.Model.Routine.PcmdType.GetStatusInput => PcmdType.GetStatusInput,
            Dordera.ProdCom.Types.Model.Routine.PcmdType.ControlOutput => PcmdType.ControlOutput,
            Dordera.ProdCom.Types.Model.Routine.PcmdType.ExecuteTest => PcmdType.ExecuteTest,
            Dordera.ProdCom.Types.Model.Routine.PcmdType.ExchangeData => PcmdType.ExchangeData,
            Dordera.ProdCom.Types.Model.Routine.PcmdType.ResetData => PcmdType.ResetData,
            _ => throw new ArgumentOutOfRangeException(nameof(src), $"{src}")
        };

    /// <summary>
    /// Constructs a J1587 fault type.
    /// </summary>
    /// <param name="src">The source.</param>
    /// <param name="dest">The destination.</param>
    /// <param name="ctx">The context.</param>
    /// <returns></returns>
    /// <exception cref="ArgumentOutOfRangeException"></exception>
    private J1587FaultType ConvertJ1587FaultType(Dordera.ProdCom.Types.Model.Fault.J1587FaultType src, J1587FaultType dest, ResolutionContext ctx)
        => src switch
        {
            Dordera.ProdCom.Types.Model.Fault.J1587FaultType.Pid => J1587FaultType.Pid,
            Dordera.ProdCom.Types.Model.Fault.J1587FaultType.Sid => J1587FaultType.Sid,
            Dordera.ProdCom.Types.Model.Fault.J1587FaultType.Ppid => J1587FaultType.Ppid,
            Dordera.ProdCom.Types.Model.Fault.J1587FaultType.Psid => J1587FaultType.Psid,
            _ => throw new ArgumentOutOfRangeException(nameof(src), $"{src}"),
        };

    /// <summary>
    /// Converts a control parameter input to a list of CoreEntity control parameter input.
    /// </summary>
    /// <param name="src">The source.</param>
    /// <param name="dest">The destination.</param>
    /// <param name="ctx">The context.</param>
    private IReadOnlyList<IControlParameterInput> ConvertControlParameterInput(Dordera.ProdCom.Types.Model.Parameter.IControlParameterInput[] src,
        IReadOnlyList<IControlParameterInput> dest, ResolutionContext ctx)
    {
        var inputs = new List<IControlParameterInput>();

        // A null source gives back an empty list rather than the destination, so callers never
        // receive null from this converter.
        if (src is null)
            return inputs;

        foreach (Dordera.ProdCom.Types.Model.Parameter.IControlParameterInput input in src)
        {
            var parameterId = ctx.Mapper.Map<IParameterId>(input.ParameterIdentifier);
            var value = ctx.Mapper.Map<IValue>(input.Value);
            var action = ctx.Mapper.Map<ControlAction>(input.ControlAction);
            var nodeId = ctx.Mapper.Map<INodeId>(input.NodeIdentifier);

            var controlParameterInput = new ControlParameterInput
            {
                ParameterId = parameterId,
                Value = value,
                ControlAction = action,
                NodeId = nodeId
            };

            inputs.Add(controlParameterInput);
        }

        // Entries already in the destination list are kept and placed after the newly converted
        // inputs, so the result holds the converted inputs first, in source order, and then the
        // existing entries.
        if (dest is not null && dest.Count > 0)
            inputs.AddRange(dest);

        return inputs;
    }

    /// <summary>
    /// Converts a node programming package interface to a node programming package interface.
    /// </summary>
    /// <param name="src">The source.</param>
    /// <param name="dest">The destination.</param>
    /// <param name="ctx">The context.</param>
    /// <returns></returns>
    /// <exception cref="ArgumentOutOfRangeException"></exception>
    private INodeProgrammingPackage ConvertNodeProgrammingPackage(Dordera.ProdCom.Types.Model.Software.INodeProgrammingPackage src,
        INodeProgrammingPackage dest, ResolutionContext ctx)
    {
        if (src is null)
            return dest;
        // The ISO 14229 package maps to the ISO 15765 core package. Any other package type raises
        // an error.
        return src switch
        {
            IIso14229NodeProgrammingPackage { } package =>
                ctx.Mapper.Map<IIso15765NodeProgrammingPackage>(package),
            Dordera.ProdCom.Types.Model.Software.IJ1587NodeProgrammingPackage { } package =>
                ctx.Mapper.Map<IJ1587NodeProgrammingPackage>(package),
            _ => throw new ArgumentOutOfRangeException(nameof(src), $"{src}"),
        };
    }

    /// <summary>
    /// Converts a connection mode interface to a connection information interface.
    /// </summary>
    /// <param name="src">The source.</param>
    /// <param name="dest">The destination.</param>
    /// <param name="ctx">The context.</param>
    /// <returns></returns>
    /// <exception cref="ArgumentOutOfRangeException"></exception>
    private IConnectionInformation ConvertConnectionModeToConnectionInformation(Dordera.ProdCom.Types.Model.Connection.IConnectionMode src, IConnectionInformation dest, ResolutionContext ctx)
    {
        // A null destination is returned unchanged. The mode can only be attached to an existing
        // connection information object, because this converter never creates one.
        if (src is null || dest is null)
            return dest;

        var connectionMode = ctx.Mapper.Map<IConnectionMode>(src);

        // Only these three concrete connection information classes get the mode. Any other
        // destination, including one from a different implementation of the same interface, raises
        // an error, even though the mode has already been mapped at that point.
        switch (dest)
        {
            case Iso15765CanConnectionInformation iso15765CanConnectionInformation:
                iso15765CanConnectionInformation.ConnectionMode = connectionMode;
                break;
            case J1587ConnectionInformation j1587ConnectionInformation:
                j1587ConnectionInformation.ConnectionMode = connectionMode;
                break;

            case J1939ConnectionInformation j1939ConnectionInformation:
                j1939ConnectionInformation.ConnectionMode = connectionMode;
                break;

            default:
                throw new ArgumentOutOfRangeException(nameof(dest), $"{dest}");
        }

        return dest;
    }

    /// <summary>
    /// Converts a connection mode interface to a connection mode interface.
    /// </summary>
    /// <param name="src">The source.</param>
    /// <param name="dest">The destination.</param>
    /// <param name="ctx">The context.</param>
    /// <returns></returns>
    /// <exception cref="ArgumentOutOfRangeException"></exception>
    private IConnectionMode ConvertConnectionModeToConnectionMode(Dordera.ProdCom.Types.Model.Connection.IConnectionMode src, IConnectionMode dest, ResolutionContext ctx)
    {
        if (src is null)
            return dest;

        // Cases are tested top to bottom. A source implementing several mode interfaces takes the
        // first match, so the order of the arms matters.
        return src switch
        {
            Dordera.ProdCom.Types.Model.Connection.ITorronixGroupConnectionMode g => ctx.Mapper.Map<ITorronixGroupConnectionMode>(g),
            Dordera.ProdCom.Types.Model.Connection.IStandaloneTorronixGroupConnectionMode sa =>
                ctx.Mapper.Map<IStandaloneTorronixGroupConnectionMode>(sa),
            Dordera.ProdCom.Types.Model.Connection.INonTorronixGroupConnectionMode ng => ctx.Mapper.Map<INonTorronixGroupConnectionMode>(ng),
            Dordera.ProdCom.Types.Model.Connection.IStandaloneNonTorronixGroupConnectionMode sang =>
                ctx.Mapper.Map<IStandaloneNonTorronixGroupConnectionMode>(sang),
            _ => throw new ArgumentOutOfRangeException(nameof(src), $"{src}"),
        };
    }

    /// <summary>
    /// Converts a read parameter input group to a list of parameter filter.
    /// </summary>
    /// <param name="src">The source.</param>
    /// <param name="dest">The destination.</param>
    /// <param name="ctx">The context.</param>
    /// <returns></returns>
    private IReadOnlyList<IListParameterFilter> ConvertReadParameterInputGroupToListParameterFilter(
        IReadParameterInputGroup src, IReadOnlyList<IListParameterFilter> dest, ResolutionContext ctx)
    {
        if (src is null)
            return dest;

        // Filters are appended in a fixed order: policy flags first, then parameter ids, then
        // group ids. A null or empty source collection adds nothing, so a group with all three
        // empty yields an empty list rather than the destination.
        var filters = new List<IListParameterFilter>();

        if (!src.ReadParameterTypes.IsNullOrEmpty())
        {
            // Each read parameter type becomes a policy flags filter. The Unknown type maps to a
            // null flag, so it appears as a filter carrying no flag rather than being dropped.
            IReadOnlyList<IPolicyFlagsFilter> policyFlags =
                ctx.Mapper.Map<IReadOnlyList<IPolicyFlagsFilter>>(src.ReadParameterTypes);
            filters.AddRange(policyFlags);
        }

        if (!src.ParameterIdentifiers.IsNullOrEmpty())
        {
            IReadOnlyList<IParameterIdFilter> idFilters =
                ctx.Mapper.Map<IReadOnlyList<IParameterIdFilter>>(src.ParameterIdentifiers);
            filters.AddRange(idFilters);
        }

        if (!src.GroupIds.IsNullOrEmpty())
        {
            // Group ids are wrapped directly without going through the mapper, so no group id
            // mapping needs to be configured.
            var groupIdFilters = src.GroupIds.Select(gi => new GroupIdFilter { GroupId = gi }).ToList();
            filters.AddRange(groupIdFilters);
        }

        return filters;
    }

    /// <summary>
    /// Converts a write parameter input group to a dictionary of parameter filters.
    /// </summary>
    /// <param name="src">The source.</param>
    /// <param name="dest">The destination.</param>
    /// <param name="ctx">The context.</param>
    /// <returns></returns>
    private static IReadOnlyDictionary<IParameterId, IValue> ConvertWriteParameterInputGroupToDictionaryParameterFilter(
        IWriteParameterInputGroup src, IReadOnlyDictionary<IParameterId, IValue> dest, ResolutionContext ctx)
    {
        if (src is null)
            return dest;

        // A new dictionary is always built, so any entries in the destination are discarded rather
        // than merged.
        var filters = new Dictionary<IParameterId, IValue>();

        foreach (KeyValuePair<Dordera.ProdCom.Types.Model.Parameter.IParameterIdentifier, Dordera.ProdCom.Types.Model.Value.IValue>
                     kvp in src.Parameters)
        {
            // Dictionary.Add throws when two source keys map to equal core parameter ids. A
            // duplicate therefore fails the whole conversion instead of overwriting the earlier
            // value.
            filters.Add(
                ctx.Mapper.Map<IParameterId>(kvp.Key),
                ctx.Mapper.Map<IValue>(kvp.Value)
            );
        }

        return filters;
    }

    /// <summary>
    /// Converts a read parameter type to a policy flags enumeration value.
    /// </summary>
    /// <param name="src">The source.</param>
    /// <param name="dest">The destination.</param>
    /// <param name="ctx">The context.</param>
    /// <returns></returns>
    /// <exception cref="ArgumentOutOfRangeException"></exception>
    private PolicyFlags? ConvertReadParameterTypeToPolicyFlags(ReadParameterType src, PolicyFlags? dest, ResolutionContext ctx)
        => src switch
        {
            ReadParameterType.Unknown => null,
            ReadParameterType.Transferable => PolicyFlags.TransferAtReplaceEcu,
            _ => throw new ArgumentOutOfRangeException(nameof(src), $"{src}")
        };

    /// <summary>
    /// Converts a generic Rp 1210 adapter object.
    /// </summary>
    /// <param name="src">The source.</param>
    /// <param name="dest">The destination.</param>
    /// <param name="ctx">The context.</param>
    /// <returns></returns>
    /// <exception cref="AdapterNotSupportedException"></exception>
    protected virtual IGenericRp1210Adapter ConvertGenericRp1210Adapter(GenericRp1210Adapter src,
        IGenericRp1210Adapter dest, ResolutionContext ctx)
    {
        // Every generic RP1210 adapter is rejected, naming the adapter in the message. Overriding
        // this method in a derived profile is the only way to accept one. A null source throws a
        // NullReferenceException when the name is read.
        throw new AdapterNotSupportedException($"Generic Rp1210 Adapter is NOT supported: '{src.Name}'.");
    }

    private static NodeResetType ConvertNodeResetType(Dordera.ProdCom.Types.Model.Node.NodeResetType src, ResolutionContext ctx)
        => src switch
        {
            Dordera.ProdCom.Types.Model.Node.NodeResetType.Hard => NodeResetType.Hard,
            Dordera.ProdCom.Types.Model.Node.NodeResetType.KeyOffOn => NodeResetType.KeyOffOn,
            Dordera.ProdCom.Types.Model.Node.NodeResetType.Soft => NodeResetType.Soft,
            _ => throw new ArgumentOutOfRangeException(nameof(src), $"{src}")
        };
}
