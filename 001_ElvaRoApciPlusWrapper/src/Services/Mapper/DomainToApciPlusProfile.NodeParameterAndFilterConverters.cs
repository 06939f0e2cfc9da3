/*
 * Private AutoMapper converters that turn the wrapper's domain objects into the target library's
 * entities: security data, module types, reset kinds, fingerprints, vehicles and nodes, several
 * parameter kinds, parameter filters, and vehicle parameter and power-state requests. Each has the
 * (source, destination, ResolutionContext) shape AutoMapper passes to a custom converter. Most
 * return the destination AutoMapper supplied when the source is null or lacks its key data.
 * Several hand back the library object a domain wrapper already holds. Nested members go back
 * through ctx.Mapper.Map, so one top-level call, such as a vehicle parameter request, fans out
 * through the other maps registered for fingerprints, vehicles, nodes, parameter contexts and
 * filters.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using AutoMapper;
using ElvaRo.ApciPlus.Domain.Commands.ParameterRequest;
using ElvaRo.ApciPlus.Interfaces;
using ElvaRo.ApciPlusWrapper.Commands.VehicleParameter.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.VehiclePowerState.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Domain;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.MixedArchitectures;
using Torronix.ApciPlus.Tea2;
using Torronix.ApciPlus.Tea2.Entities;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Tea2Plus.Commands.ParameterRequest;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;
using Torronix.ApciPlus.Utilities;
using ECUResetSubfunction = Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ECUResetSubfunction;
using IConnection = Torronix.ApciPlus.Communication.IConnection;
using IFingerprint = Torronix.ApciPlus.Architecture.Entities.IFingerprint;
using IParameter = Torronix.ApciPlus.Architecture.Entities.IParameter;
using IVehicle = Torronix.ApciPlus.Architecture.Entities.IVehicle;
using ParameterContext = Torronix.ApciPlus.Architecture.Entities.ParameterContext;
using ParameterPolicy = Torronix.ApciPlus.Tea2Plus.Entities.ParameterPolicy;
using ParameterPresentation = Torronix.ApciPlus.Tea2Plus.Entities.ParameterPresentation;
using PidParameter = Torronix.ApciPlus.Tea2.PidParameter;
using PpidParameter = Torronix.ApciPlus.Tea2.PpidParameter;
using Relation = Torronix.ApciPlus.Architecture.Entities.Relation;
using TimingParameters = Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer.TimingParameters;
using Vehicle = Torronix.ApciPlus.Architecture.Entities.Vehicle;
using ISecurityData = Torronix.ApciPlus.Tea2Plus.ISecurityData;
using ParameterMswNodeFamilyFilter = ElvaRo.ApciPlus.Domain.Commands.ParameterRequest.ParameterMswNodeFamilyFilter;
using ParameterPolicyFilter = Torronix.ApciPlus.Tea2Plus.Commands.ParameterRequest.ParameterPolicyFilter;
using ParameterPresentationFilter = Torronix.ApciPlus.Tea2Plus.Commands.ParameterRequest.ParameterPresentationFilter;
using TextPropertyValue = Torronix.ApciPlus.Tea2Plus.ValueRecord.TextPropertyValue;
using IParameterFilter = Torronix.ApciPlus.Architecture.Commands.ParameterRequest.IParameterFilter;
namespace ElvaRo.ApciPlusWrapper.Services.Mapper
{
public partial class DomainToApciPlusProfile : Profile
{
/// <summary>
/// Convert SecurityData.
/// </summary>
/// <param name="src">Source.</param>
/// <param name="dest">Destination.</param>
/// <param name="ctx">Context.</param>
/// <returns>Unwrapped SecurityData object.</returns>
private ISecurityData ConvertSecurityData(SecurityData src, ISecurityData dest, ResolutionContext ctx)
{
    // Unlike most converters here, a null source yields null instead of the supplied destination,
    // so any existing destination value is dropped.
    if (src == null)
    {
        return null;
    }

    // The domain SecurityData carries the library object in Wrapped, and that object is returned
    // as is.
    return src.Wrapped;
}

/// <summary>
/// Convert Tea2ModuleType list.
/// </summary>
/// <param name="src">Source.</param>
/// <param name="dest">Destination.</param>
/// <param name="ctx">Context.</param>
/// <returns>Converted ModuleType list.</returns>
private IReadOnlyCollection<Torronix.ApciPlus.Tea2.Entities.ModuleType> ConvertTea2ModuleTypeList(IReadOnlyList<Tea2ModuleType> src, IReadOnlyCollection<Torronix.ApciPlus.Tea2.Entities.ModuleType> dest, ResolutionContext ctx)
{
    // A null or empty source list leaves the supplied destination unchanged, so an empty list does
    // not become an empty result collection.
    if (src.IsNullOrEmpty())
    {
        return dest;
    }

    // Each element goes through the map registered from Tea2ModuleType to the library ModuleType,
    // keeping source order in a new list.
    return src.Select(x => ctx.Mapper.Map<Torronix.ApciPlus.Tea2.Entities.ModuleType>(x)).ToList();
}

/// <summary>
/// Convert ECUResetSubfunction.
/// </summary>
/// <param name="src">Source.</param>
/// <param name="dest">Destination.</param>
/// <param name="ctx">Context.</param>
/// <returns>Converted ECUResetSubfunction.</returns>
/// <exception cref="ArgumentOutOfRangeException">Attempt to convert to an unsupported value.</exception>
private ECUResetSubfunction ConvertECUResetSubFunction(Domain.ECUResetSubfunction src, ECUResetSubfunction dest, ResolutionContext ctx)
{
    // The three domain reset kinds map one to one by name. Any other value, such as an integer
    // cast to the enum, throws with both enum type names in the message.
    return src switch
    {
        ElvaRo.ApciPlusWrapper.Domain.ECUResetSubfunction.HardReset
            => ECUResetSubfunction.HardReset,
        ElvaRo.ApciPlusWrapper.Domain.ECUResetSubfunction.SoftReset
            => ECUResetSubfunction.SoftReset,
        ElvaRo.ApciPlusWrapper.Domain.ECUResetSubfunction.KeyOffOnReset
            => ECUResetSubfunction.KeyOffOnReset,
        _ => throw new ArgumentOutOfRangeException(nameof(src), $"Can NOT convert from '{src.GetType().FullName}' to '{typeof(ECUResetSubfunction).FullName}'.")
    };
}

/// <summary>
/// The runtime type of the domain fingerprint picks the target library fingerprint type. A null
/// source keeps the supplied destination.
/// </summary>
private IFingerprint ConvertFingerprint(Domain.IFingerprint src, IFingerprint dest, ResolutionContext ctx)
{
    if (src == null)
    {
        return dest;
    }

    // Arms are tried in order, so a source matching both patterns would take the Tea2Plus map. Any
    // other fingerprint type throws.
    return src switch
    {
        Tea2PlusFingerprint fp => ctx.Mapper.Map<Torronix.ApciPlus.Tea2Plus.Entities.Fingerprint>(fp),
        Tea2Fingerprint fp => ctx.Mapper.Map<Torronix.ApciPlus.Tea2.Fingerprint>(fp),
        _ => throw new ArgumentOutOfRangeException(nameof(src), src.GetType().FullName + " can NOT be constructed.")
    };
}

/// <summary>
/// Convert Vehicle.
/// </summary>
/// <param name="src">Source.</param>
/// <param name="dest">Destination.</param>
/// <param name="ctx">Context.</param>
/// <returns>Unwrapped Vehicle object.</returns>
private Vehicle ConvertVehicle(Domain.IVehicle src, Vehicle dest, ResolutionContext ctx)
{
    // A vehicle with a null or empty node collection is not built; the supplied destination is
    // returned instead of an empty Vehicle.
    if (src == null || src.Nodes.IsNullOrEmpty())
    {
        return dest;
    }

    // The list map applies the element map to each node, and that map chooses the node kind, as
    // ConvertNode does.
    var nodes = ctx.Mapper.Map<List<Torronix.ApciPlus.Architecture.Entities.INode>>(src.Nodes);

    var vehicle = new Vehicle();
    // Mapped nodes are added one at a time to the new vehicle's Nodes collection, in source order.
    nodes.ForEach(vehicle.Nodes.Add);

    return vehicle;
}

/// <summary>
/// Convert Tea2PlusNode.
/// </summary>
/// <param name="src">Source.</param>
/// <param name="dest">Destination.</param>
/// <param name="ctx">Context.</param>
/// <returns>Unwrapped Tea2PlusNode object.</returns>
private Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusNode ConvertTea2PlusNode(ITea2PlusNode src, Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusNode dest, ResolutionContext ctx)
{
    if (src == null)
    {
        return dest;
    }

    // A missing node name becomes EmptyNodeName, a member of this class, so the constructor below
    // always gets a name.
    var nodeName = src.NodeName == null ? EmptyNodeName : ctx.Mapper.Map<Torronix.ApciPlus.Tea2Plus.Entities.NodeName>(src.NodeName);
    var mid = src.Id.PhysicalAddress;
    // The PBL part number comes from the first software component whose module type is PBL. A null
    // identification, a null component list, no match or a null part number all give null.
    var pblPartNumber = src.Identification?.SoftwareComponents?.FirstOrDefault(sc => sc.ModuleType == Tea2PlusModuleType.PBL)?.PartNumber;

    // Absent reset times become a default-constructed MaximumResetTimes instead of a mapped one.
    var mres = src.MaximumResetTimes != null ? ctx.Mapper.Map<Torronix.ApciPlus.Tea2Plus.MaximumResetTimes>(src.MaximumResetTimes) : new Torronix.ApciPlus.Tea2Plus.MaximumResetTimes();

    // The constructor taking a PBL part number is used only when that number has non-whitespace
    // text. For example, "   " or null selects the four-argument constructor.
    return !string.IsNullOrWhiteSpace(pblPartNumber)
               ? new Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusNode(src.MswPartnumber, nodeName, mid, mres, pblPartNumber)
               : new Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusNode(src.MswPartnumber, nodeName, mid, mres);
}

/// <summary>
/// Convert Tea2Node.
/// </summary>
/// <param name="src">Source.</param>
/// <param name="dest">Destination.</param>
/// <param name="ctx">Context.</param>
/// <returns>Unwrapped Tea2Node object.</returns>
private Torronix.ApciPlus.Tea2.Tea2Node ConstructTea2Node(ITea2Node src, Torronix.ApciPlus.Tea2.Tea2Node dest, ResolutionContext ctx)
{
    // A node is built only when its Id and that Id's Mid are present; otherwise the supplied
    // destination is returned.
    if (src?.Id?.Mid == null)
    {
        return dest;
    }

    // The hardware part number comes from the first identification component with module type HW,
    // if any.
    var hwComponent = src.Identification?.Components.FirstOrDefault(x => x.ModuleType == Tea2ModuleType.HW);
    // Each of the four part numbers uses the same rule: null, empty or whitespace becomes
    // "00000000". For example, an MswPartnumber of "" is sent as "00000000", while "12345678"
    // passes through unchanged.
    var hwPartNumber = string.IsNullOrWhiteSpace(hwComponent?.PartNumber)
                           ? "00000000"
                           : hwComponent.PartNumber;
    var mswPartNumber = string.IsNullOrWhiteSpace(src.MswPartnumber)
                            ? "00000000"
                            : src.MswPartnumber;
    var ds1PartNumber = string.IsNullOrWhiteSpace(src.Ds1Partnumber)
                            ? "00000000"
                            : src.Ds1Partnumber;
    var ds2Component = src.Identification?.Components.FirstOrDefault(x => x.ModuleType == Tea2ModuleType.DS2);
    var ds2PartNumber = string.IsNullOrWhiteSpace(ds2Component?.PartNumber)
                            ? "00000000"
                            : ds2Component.PartNumber;

    // Only the mid and the four part numbers come from the source. Architecture is fixed at 1, and
    // every issue field is fixed at "P01".
    return new Torronix.ApciPlus.Tea2.Tea2Node(
        new Torronix.ApciPlus.ApciWrapper.Apci.MidInfo
        {
            Mid = src.Mid,
            Architecture = 1,
            SwPartNumber = mswPartNumber,
            SwIssue = "P01",
            HwPartNumber = hwPartNumber,
            HwIssue = "P01",
            Ds1PartNumber = ds1PartNumber,
            Ds1Issue = "P01",
            Ds2PartNumber = ds2PartNumber,
            Ds2Issue = "P01"
        });
}

/// <summary>
/// Builds a mixed parameter from its two architecture halves unless the domain object already wraps
/// one.
/// </summary>
private Torronix.ApciPlus.MixedArchitectures.MixedParameter ConvertMixedParameter(IMixedParameter src, Torronix.ApciPlus.MixedArchitectures.MixedParameter dest, ResolutionContext ctx)
{
    // Without an Id, the parameter is not converted and the supplied destination is returned.
    if (src?.Id == null)
    {
        return dest;
    }

    // A domain MixedParameter that holds a library instance returns that instance, so its halves
    // are not remapped.
    if (src is Domain.MixedParameter mixedParameter && mixedParameter.Wrapped != null)
    {
        return mixedParameter.Wrapped;
    }

    // Otherwise each half goes through its own registered map, and both results are passed to the
    // mixed-parameter constructor.
    var tea2PlusParameter = ctx.Mapper.Map<Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusParameter>(src.Tea2PlusParameter);
    var tea2Parameter = ctx.Mapper.Map<Torronix.ApciPlus.Tea2.Tea2Parameter>(src.Tea2Parameter);
    return new Torronix.ApciPlus.MixedArchitectures.MixedParameter(tea2PlusParameter, tea2Parameter);
}

/// <summary>
/// The address, PID and PPID converters follow one pattern: require an Id, reuse a wrapped
/// instance, or else build from the Id code.
/// </summary>
private Torronix.ApciPlus.Tea2.AddressParameter ConvertAddressParameter(IAddressParameter src, Torronix.ApciPlus.Tea2.AddressParameter dest, ResolutionContext ctx)
{
    if (src?.Id == null)
    {
        return dest;
    }

    // If the source is wrapped, simply return the wrapped instance.
    if (src is Domain.AddressParameter parameter && parameter.Wrapped != null)
    {
        return parameter.Wrapped;
    }

    // Only Id.Code is carried into the new parameter; other data on an unwrapped source does not
    // reach it.
    return new Torronix.ApciPlus.Tea2.AddressParameter(src.Id.Code);
}

private PidParameter ConvertPidParameter(IPidParameter src, Torronix.ApciPlus.Tea2.PidParameter dest, ResolutionContext ctx)
{
    if (src?.Id == null)
    {
        return dest;
    }

    if (src is Domain.PidParameter parameter && parameter.Wrapped != null)
    {
        return parameter.Wrapped;
    }

    // As with address parameters, an unwrapped PID source is rebuilt from its code alone.
    return new PidParameter(src.Id.Code);
}

private PpidParameter ConvertPpidParameter(IPpidParameter src, Torronix.ApciPlus.Tea2.PpidParameter dest, ResolutionContext ctx)
{
    if (src?.Id == null)
    {
        return dest;
    }

    if (src is Domain.PpidParameter parameter && parameter.Wrapped != null)
    {
        return parameter.Wrapped;
    }

    // As with address parameters, an unwrapped PPID source is rebuilt from its code alone.
    return new PpidParameter(src.Id.Code);
}

/// <summary>
/// Convert Tea2PlusParameter.
/// </summary>
/// <param name="src">Source.</param>
/// <param name="dest">Destination.</param>
/// <param name="ctx">Context.</param>
/// <returns>Unwrapped Tea2PlusParameter object.</returns>
private Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusParameter ConvertTea2PlusParameter(ITea2PlusParameter src, Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusParameter dest, ResolutionContext ctx)
{
    if (src?.Id == null)
    {
        return dest;
    }

    // If the source is wrapped, simply return the wrapped instance.
    if (src is Domain.Tea2PlusParameter parameter && parameter.Wrapped != null)
    {
        return parameter.Wrapped;
    }

    // Caption and description strings are wrapped as text property values for the presentation.
    var caption = new TextPropertyValue(src.Caption);
    var description = new TextPropertyValue(src.Description);

    // The presentation takes the identifying code from Id.Code together with the caption and
    // description.
    var presentation = new Torronix.ApciPlus.Tea2Plus.Entities.ParameterPresentation(caption, description, src.Id.Code);

    // The Tea2Plus parameter is built from that presentation alone.
    return new Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusParameter(presentation);
}

/// <summary>
/// Convert ParameterContext.
/// </summary>
/// <param name="src">Source.</param>
/// <param name="dest">Destination.</param>
/// <param name="ctx">Context.</param>
/// <returns>Unwrapped ParameterContext object.</returns>
private ParameterContext ConvertParameterContext(IParameterContext src, ParameterContext dest, ResolutionContext ctx)
{
    if (src == null)
    {
        return dest;
    }

    // All three lists are created first, so the resulting context never gets a null collection,
    // even when the source collections are null or empty.
    var relatedParameters = new List<IParameter>();
    var requestedParameters = new List<IParameter>();
    var relations = new List<Relation>();

    if (!src.RelatedParameters.IsNullOrEmpty())
    {
        // Related parameters go through the IParameter list map, which decides each element's
        // concrete parameter type.
        relatedParameters.AddRange(ctx.Mapper.Map<IReadOnlyList<IParameter>>(src.RelatedParameters));
    }

    if (!src.RequestedParameters.IsNullOrEmpty())
    {
        // Requested parameters use the same list map as related parameters.
        requestedParameters.AddRange(ctx.Mapper.Map<IReadOnlyList<IParameter>>(src.RequestedParameters));
    }

    if (!src.Relations.IsNullOrEmpty())
    {
        // Relations are mapped as a list and appended in source order.
        relations.AddRange(ctx.Mapper.Map<IReadOnlyList<Relation>>(src.Relations));
    }

    return new ParameterContext(relatedParameters, requestedParameters, relations);
}

/// <summary>
/// Convert ParameterPresentationFilter.
/// </summary>
/// <param name="src">Source.</param>
/// <param name="dest">Destination.</param>
/// <param name="ctx">Context.</param>
/// <returns>Unwrapped ParameterPresentationFilter object.</returns>
private ParameterPresentationFilter ConvertParameterPresentationFilter(IParameterPresentationFilter src, ParameterPresentationFilter dest, ResolutionContext ctx)
{
    // A filter without presentations is not built, so an empty filter and a null filter both give
    // the supplied destination.
    if (src == null || src.Presentations.IsNullOrEmpty())
    {
        return dest;
    }

    // The mapped presentations become the new filter's only constructor argument.
    return new ParameterPresentationFilter(ctx.Mapper.Map<IReadOnlyList<ParameterPresentation>>(src.Presentations));
}

/// <summary>
/// Convert ParameterPolicyFilter.
/// </summary>
/// <param name="src">Source.</param>
/// <param name="dest">Destination.</param>
/// <param name="ctx">Context.</param>
/// <returns>Unwrapped ParameterPolicyFilter object.</returns>
private ParameterPolicyFilter ConvertParameterPolicyFilter(IParameterPolicyFilter src, ParameterPolicyFilter dest, ResolutionContext ctx)
{
    // The same empty-or-null rule applies to the policies of a policy filter.
    if (src == null || src.Policies.IsNullOrEmpty())
    {
        return dest;
    }

    // The mapped policies become the new policy filter's only constructor argument.
    return new ParameterPolicyFilter(ctx.Mapper.Map<IReadOnlyList<ParameterPolicy>>(src.Policies));
}

/// <summary>
/// Convert ParameterMswNodeFamilyFilter.
/// </summary>
/// <param name="src">Source.</param>
/// <param name="dest">Destination.</param>
/// <param name="ctx">Context.</param>
/// <returns>Unwrapped ParameterMswNodeFamilyFilter object.</returns>
private ParameterMswNodeFamilyFilter ConvertParameterMswNodeFamilyFilter(IParameterMswNodeFamilyFilter src, ParameterMswNodeFamilyFilter dest, ResolutionContext ctx)
{
    // The filter is built only when it has at least one MSW and family entry.
    if (src == null || src.MswsAndFamilies.IsNullOrEmpty())
    {
        return dest;
    }

    // Each entry is mapped to a Pair of a string and a ushort before the filter is constructed.
    return new ParameterMswNodeFamilyFilter(ctx.Mapper.Map<IReadOnlyList<Pair<string, ushort>>>(src.MswsAndFamilies));
}

/// <summary>
/// Convert Node.
/// </summary>
/// <param name="src">Source.</param>
/// <param name="dest">Destination.</param>
/// <param name="ctx">Context.</param>
/// <returns>Unwrapped Node object.</returns>
private Torronix.ApciPlus.Architecture.Entities.INode ConvertNode(Domain.INode src, Torronix.ApciPlus.Architecture.Entities.INode dest, ResolutionContext ctx)
{
    if (src == null)
    {
        return dest;
    }

    // The first matching interface arm wins, so ITea2PlusNode is tested before ITea2Node. Any
    // other node type throws.
    return src switch
    {
        ITea2PlusNode tea2PlusNode => ctx.Mapper.Map<Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusNode>(tea2PlusNode),
        ITea2Node tea2Node => ctx.Mapper.Map<Torronix.ApciPlus.Tea2.Tea2Node>(tea2Node),
        _ => throw new ArgumentOutOfRangeException(nameof(src), src.GetType().FullName + " can NOT be constructed.")
    };
}

/// <summary>
/// Builds a library vehicle parameter request, mapping each optional member only when the source
/// sets it.
/// </summary>
private Torronix.ApciPlus.Tea2.VehicleParameterRequest ConvertTea2VehicleParameterRequest(Tea2VehicleParameterRequest src, Torronix.ApciPlus.Tea2.VehicleParameterRequest dest, ResolutionContext ctx)
{
    if (src == null)
    {
        return dest;
    }

    // Priority and AbortOnError are always copied. Other members are set only when present, so
    // absent ones keep the new request's own initial values.
    var vehicleParameterRequest = new Torronix.ApciPlus.Tea2.VehicleParameterRequest
                                  {
                                      Priority = src.Priority,
                                      AbortOnError = src.AbortOnError
                                  };

    if (src.ParameterContext != null)
    {
        vehicleParameterRequest.ParameterContext = ctx.Mapper.Map<ParameterContext>(src.ParameterContext);
    }

    if (src.Connection != null)
    {
        vehicleParameterRequest.Connection = ctx.Mapper.Map<IConnection>(src.Connection);
    }

    if (src.Fingerprint != null)
    {
        vehicleParameterRequest.Fingerprint = ctx.Mapper.Map<IFingerprint>(src.Fingerprint);
    }

    if (src.Vehicle != null)
    {
        // The vehicle is passed through SetVehicle instead of a property assignment.
        vehicleParameterRequest.SetVehicle(ctx.Mapper.Map<IVehicle>(src.Vehicle));
    }

    // Properties is a nullable value, so HasValue decides whether it is mapped.
    if (src.Properties.HasValue)
    {
        vehicleParameterRequest.Properties = ctx.Mapper.Map<ParameterProperties>(src.Properties);
    }

    if (src.Filter != null)
    {
        // The filter expression is mapped as a whole to a FilterExpression over IParameterFilter.
        vehicleParameterRequest.Filter = ctx.Mapper.Map<Torronix.ApciPlus.Architecture.FilterExpression<IParameterFilter>>(src.Filter);
    }

    if (src.DataSource != null)
    {
        // The single source data source is added to the request's DataSources collection; nothing
        // is added when it is null.
        vehicleParameterRequest.DataSources.Add(ctx.Mapper.Map<IProdComDataSource>(src.DataSource));
    }

    return vehicleParameterRequest;
}

private Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusVehiclePowerStateRequest ConvertTea2PlusVehiclePowerStateRequest(Tea2PlusVehiclePowerStateRequest src, Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusVehiclePowerStateRequest dest, ResolutionContext ctx)
{
    if (src == null)
    {
        return dest;
    }

    // The connection is a constructor argument, so it is mapped before the optional timing
    // parameters are applied.
    var vehiclePowerStateRequest = new Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusVehiclePowerStateRequest(ctx.Mapper.Map<IConnection>(src.Connection));

    if (src.TimingParameters != null)
    {
        // Timing parameters are replaced only when the source supplies them.
        vehiclePowerStateRequest.TimingParameters = ctx.Mapper.Map<TimingParameters>(src.TimingParameters);
    }

    return vehiclePowerStateRequest;
}

private Torronix.ApciPlus.Tea2.Tea2VehiclePowerStateRequest ConvertTea2VehiclePowerStateRequest(ElvaRo.ApciPlusWrapper.Commands.VehiclePowerState.Tea2.Tea2VehiclePowerStateRequest src, Torronix.ApciPlus.Tea2.Tea2VehiclePowerStateRequest dest, ResolutionContext ctx)
{
    if (src == null)
    {
        return dest;
    }

    // The Tea2 power-state request needs only the mapped connection.
    IConnection connection = ctx.Mapper.Map<IConnection>(src.Connection);
    return new Torronix.ApciPlus.Tea2.Tea2VehiclePowerStateRequest(connection);
}

private Torronix.ApciPlus.Tea2Plus.DtcFilter ConvertDtcFilter(Domain.IDtcFilter src, Torronix.ApciPlus.Tea2Plus.DtcFilter dest, ResolutionContext ctx)
{
    // The ISO 14229 DTC is rebuilt from its high byte, middle byte and failure-type byte.
    Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.Dtc dtc = new Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.Dtc(src.Dtc.HighByte, src.Dtc.MiddleByte, src.Dtc.FailureTypeByte);
    return new Torronix.ApciPlus.Tea2Plus.DtcFilter(dtc);
}

private Torronix.ApciPlus.Tea2.FaultId ConvertJ1587FaultId(Domain.IFaultId src, Torronix.ApciPlus.Tea2.FaultId dest, ResolutionContext ctx)
{
    // The cast expects the concrete domain FaultId. Its fault type and node id go through their
    // registered maps, while Fmi and Identifier are copied as they are.
    Domain.FaultId faultIdDomain = src as Domain.FaultId;
    Torronix.ApciPlus.Tea2.FaultType faultType = ctx.Mapper.Map<Torronix.ApciPlus.Tea2.FaultType>(faultIdDomain.FaultType);
    Torronix.ApciPlus.Tea2.Tea2NodeId nodeId = ctx.Mapper.Map<Torronix.ApciPlus.Tea2.Tea2NodeId>(faultIdDomain.NodeId);
    return new Torronix.ApciPlus.Tea2.FaultId(faultType, faultIdDomain.Fmi, faultIdDomain.Identifier, nodeId);
}
}

}
