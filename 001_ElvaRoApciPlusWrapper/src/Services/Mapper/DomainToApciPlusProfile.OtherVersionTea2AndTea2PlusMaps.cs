/*
 * Builds AutoMapper maps that turn the wrapper's domain requests, filters, parameters and
 * connections into the matching types of the underlying library for the Tea2 and Tea2Plus
 * architectures. All maps are registered once in the constructor. Maps that name a member without
 * a conversion depend on AutoMapper resolving that member's type through another map or a built-in
 * conversion, so several maps here feed into each other. Maps declared with ConvertUsing skip
 * member mapping entirely and just unwrap or cast the source object. One map runs the opposite
 * way, from the library's StatusFilter back to the domain StatusFilter.
 */
using AutoMapper;
using ElvaRo.ApciPlus.Domain.Vocom2Rp1210Client;
using ElvaRo.ApciPlusWrapper.Commands.BroadcastControl.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.ExtendedSession.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.Node.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.OnVehicleTest.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.SessionPump.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.SetEcuNormalMode.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.Traffic.Tea2;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Domain.ValueRecord;
using System.Linq;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands.FileTransfer;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Commands.ParameterUpdate;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.MixedArchitectures;
using Torronix.ApciPlus.Tea2;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Tea2Plus.Commands.DoipEntityRequest;
using Torronix.ApciPlus.Tea2Plus.Commands.Fault;
using Torronix.ApciPlus.Tea2Plus.Commands.FileTransfer;
using Torronix.ApciPlus.Tea2Plus.Commands.NodeRequest;
using Torronix.ApciPlus.Tea2Plus.Commands.ParameterUpdate;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Utilities.Async;

namespace ElvaRo.ApciPlusWrapper.Services.Mapper;

/// <summary>
/// AutoMapper only uses these maps once this profile is added to a mapper configuration. Because
/// each map is declared inside the constructor, a new map must be added there too.
/// </summary>
public class DomainToApciPlusProfile : Profile
{
  /// <summary>
  /// This is a class for mapping domain classes to to the classes in the ApciPlusLibrary.
  /// </summary>
  public DomainToApciPlusProfile()
  {
    // AutoMapper copies no members here. The result is whatever the explicit cast of Wrapped
    // produces, so a Wrapped object of any other runtime type makes the conversion fail.
    CreateMap<global::ElvaRo.ApciPlusWrapper.Domain.Vocom2V3, global::ElvaRo.ApciPlus.Domain.Vocom2Rp1210Client.ProdComVocom2V3>()
      .ConvertUsing((src, ctx) => (global::ElvaRo.ApciPlus.Domain.Vocom2Rp1210Client.ProdComVocom2V3)src.Wrapped);

    #region Tea2
    // Test and DataReset are mapped from the whole request rather than from one property.
    // AutoMapper therefore needs a map or conversion from Tea2OnVehicleTestRequest to each of
    // those member types.
    CreateMap<Tea2OnVehicleTestRequest, global::ElvaRo.ApciPlusWrapper.Commands.OnVehicleTest.Tea2.Tea2ApciOnVehicleTestRequest>()
      .ForMember(dest => dest.Value, opt => opt.MapFrom(src => src.Value))
      .ForMember(dest => dest.Test, opt => opt.MapFrom(src => src))
      .ForMember(dest => dest.DataReset, opt => opt.MapFrom(src => src))
      .ForMember(dest => dest.Fingerprint, opt => opt.MapFrom(src => src.Fingerprint))
      .ForMember(dest => dest.RequiresManualStop, opt => opt.MapFrom(src => src.RequiresManualStop));
    #endregion

    #region Tea2Plus
    // Turns a wrapper Connection into the library connection it holds. The request maps below
    // instead cast src.Connection to the wrapper Connection inline, which fails for any other
    // implementation of the connection property.
    CreateMap<global::ElvaRo.ApciPlusWrapper.Domain.Connection, Torronix.ApciPlus.Communication.IConnection>().ConvertUsing((src, ctx) => src.Wrapped);
    // Only the NodeNames list is named explicitly; any other destination members are left to
    // AutoMapper's name matching.
    CreateMap<global::ElvaRo.ApciPlusWrapper.Domain.INodeNameFilter, NodeNameFilter>()
      .ForMember(dest => dest.NodeNames, opt => opt.MapFrom(src => src.NodeNames));
    CreateMap<global::ElvaRo.ApciPlusWrapper.Domain.INodeIdFilter, NodeIdFilter>()
      .ForMember(dest => dest.NodeIdList, opt => opt.MapFrom(src => src.NodeIdList));
    // The Tea2Plus node-request properties carry only Flags, while the Tea2 variant below also
    // needs ModuleTypes.
    CreateMap<global::ElvaRo.ApciPlusWrapper.Domain.ITea2PlusNodeRequestProperties, Torronix.ApciPlus.Tea2Plus.Commands.NodeRequest.NodeRequestProperties>()
      .ForMember(dest => dest.Flags, opt => opt.MapFrom(src => src.Flags));
    CreateMap<global::ElvaRo.ApciPlusWrapper.Domain.ITea2NodeRequestProperties, Torronix.ApciPlus.Tea2.NodeRequestProperties>()
      .ForMember(dest => dest.Flags, opt => opt.MapFrom(src => src.Flags))
      .ForMember(dest => dest.ModuleTypes, opt => opt.MapFrom(src => src.ModuleTypes));

    // The conversion is left entirely to the cast, so the source object must already be
    // convertible to the library's MaximumResetTimes.
    CreateMap<IMaximumResetTimes, Torronix.ApciPlus.Tea2Plus.MaximumResetTimes>().ConvertUsing((src, ctx) => (Torronix.ApciPlus.Tea2Plus.MaximumResetTimes)src);

    // Flags is built from the whole properties object, not from a single field.
    CreateMap<Tea2FaultProperties, FaultProperties>()
      .ForMember(dest => dest.Flags, opt => opt.MapFrom(src => src));

    // Both group lists are fed the entire filter object. Whatever map resolves each list type
    // decides which groups end up included and which end up excluded.
    CreateMap<global::ElvaRo.ApciPlusWrapper.Domain.DiagnosticObjectGroupFilter, Torronix.ApciPlus.Tea2Plus.DiagnosticObjectGroupFilter>()
      .ForMember(dest => dest.IncludedGroups, opt => opt.MapFrom(src => src))
      .ForMember(dest => dest.ExcludedGroups, opt => opt.MapFrom(src => src));

    // AccessModes and, below, Codes are produced from the whole filter object through their own
    // member-type conversions.
    CreateMap<global::ElvaRo.ApciPlusWrapper.Domain.ParameterAccessModeFilter, Torronix.ApciPlus.Architecture.Commands.ParameterRequest.ParameterAccessModeFilter>()
      .ForMember(dest => dest.AccessModes, opt => opt.MapFrom(src => src));
    CreateMap<global::ElvaRo.ApciPlusWrapper.Domain.ParameterCodeFilter, Torronix.ApciPlus.Architecture.Commands.ParameterRequest.ParameterCodeFilter>()
      .ForMember(dest => dest.Codes, opt => opt.MapFrom(src => src));

    // All five lookup collections of the Tea2 parameter filter start from the same source object.
    // Each one depends on a separate conversion for its element type.
    CreateMap<Tea2ParameterCodeFilter, Torronix.ApciPlus.Tea2.ParameterFilter>()
      .ForMember(dest => dest.MidMswDst1Tuples, opt => opt.MapFrom(src => src))
      .ForMember(dest => dest.Codes, opt => opt.MapFrom(src => src))
      .ForMember(dest => dest.Mids, opt => opt.MapFrom(src => src))
      .ForMember(dest => dest.Pids, opt => opt.MapFrom(src => src))
      .ForMember(dest => dest.Ppids, opt => opt.MapFrom(src => src));

    // Policy and presentation maps copy only the named members. Presentation also carries its text
    // and unit property values.
    CreateMap<IParameterPolicy, ParameterPolicy>()
      .ForMember(dest => dest.Flags, opt => opt.MapFrom(src => src.Flags));
    CreateMap<IParameterPresentation, ParameterPresentation>()
      .ForMember(dest => dest.Flags, opt => opt.MapFrom(src => src.Flags))
      .ForMember(dest => dest.TextPropertyValue, opt => opt.MapFrom(src => src.TextPropertyValue))
      .ForMember(dest => dest.UnitPropertyValue, opt => opt.MapFrom(src => src.UnitPropertyValue));

    // PID filters need both Pids and Mids from the source, and PPID filters need both Ppids and
    // the MidMswDst1Tuples.
    CreateMap<global::ElvaRo.ApciPlusWrapper.Domain.PidFilter, Torronix.ApciPlus.Tea2.PidFilter>()
      .ForMember(dest => dest.Pids, opt => opt.MapFrom(src => src))
      .ForMember(dest => dest.Mids, opt => opt.MapFrom(src => src));

    CreateMap<global::ElvaRo.ApciPlusWrapper.Domain.PpidFilter, Torronix.ApciPlus.Tea2.PpidFilter>()
      .ForMember(dest => dest.Ppids, opt => opt.MapFrom(src => src))
      .ForMember(dest => dest.MidMswDst1Tuples, opt => opt.MapFrom(src => src));

    // A cast conversion: the INodeName instance must already be convertible to the library
    // NodeName.
    CreateMap<global::ElvaRo.ApciPlusWrapper.Domain.INodeName, NodeName>().ConvertUsing((src, ctx) => (NodeName)src);

    // Only Operator is mapped explicitly; any other members of the filter expression are left to
    // AutoMapper's name matching.
    CreateMap<IFilterExpression<global::ElvaRo.ApciPlusWrapper.Domain.IComponentFilter>, FilterExpression<Torronix.ApciPlus.Architecture.IComponentFilter>>()
      .ForMember(dest => dest.Operator, opt => opt.MapFrom(src => src.Operator));

    // One source interface feeds two target types, the Tea2 and the Tea2Plus update properties.
    // Both targets take only ResultLevel explicitly.
    CreateMap<IParameterUpdateProperties, Torronix.ApciPlus.Tea2.ParameterUpdateProperties>()
      .ForMember(dest => dest.ResultLevel, opt => opt.MapFrom(src => src.ResultLevel));
    CreateMap<IParameterUpdateProperties, Tea2PlusParameterUpdateProperties>()
      .ForMember(dest => dest.ResultLevel, opt => opt.MapFrom(src => src.ResultLevel));

    // RecordNumber is derived from the whole extended-data object.
    CreateMap<IExtendedData, ExtendedData>()
      .ForMember(dest => dest.RecordNumber, opt => opt.MapFrom(src => src));

    // The session pump, reset and extended-session requests all pass the unwrapped library
    // connection. The cast requires src.Connection to be the wrapper Connection type.
    CreateMap<Tea2PlusSessionPumpRequest, Tea2PlusApciSessionPumpRequest>()
      .ForMember(dest => dest.Connection, opt => opt.MapFrom(src => ((global::ElvaRo.ApciPlusWrapper.Domain.Connection)src.Connection).Wrapped));

    CreateMap<Tea2PlusResetNodeRequest, Tea2PlusApciResetNodeRequest>()
      .ForMember(dest => dest.ResetType, opt => opt.MapFrom(src => src.ResetType))
      .ForMember(dest => dest.Connection, opt => opt.MapFrom(src => ((global::ElvaRo.ApciPlusWrapper.Domain.Connection)src.Connection).Wrapped));
    CreateMap<Tea2PlusExtendedSessionRequest, Tea2PlusApciExtendedSessionRequest>()
      .ForMember(dest => dest.Connection, opt => opt.MapFrom(src => ((global::ElvaRo.ApciPlusWrapper.Domain.Connection)src.Connection).Wrapped))
      .ForMember(dest => dest.Logger, opt => opt.MapFrom(src => src.Logger));
    // Statuses keeps only the entries whose currentState is Active and takes each one's
    // statusType. For example, [(A, Active), (B, Inactive), (C, Active)] becomes [A, C], and an
    // empty source gives an empty list. The reverse map below applies the same Active filter,
    // casting the state and status enums between the two libraries.
    CreateMap<IStatusFilter, Torronix.ApciPlus.Tea2Plus.Commands.Fault.StatusFilter>()
      .ForMember(dest => dest.Statuses, opt => opt.MapFrom(src => src.FailureTypeWithStatus.Where(t => t.currentState == global::ElvaRo.ApciPlusWrapper.Domain.CurrentState.Active).Select(t => t.statusType).ToList()));

    // BroadcastControl
    CreateMap<
      Tea2BroadcastControlRequest,
      Torronix.ApciPlus.Tea2.BroadcastControl
    >()
      .ForMember(dest => dest.Connection, opt => opt.MapFrom(src => ((global::ElvaRo.ApciPlusWrapper.Domain.Connection)src.Connection).Wrapped))
      .ForMember(dest => dest.Nodes, opt => opt.MapFrom(src => src.Nodes));

    // FaultStatus
    CreateMap<Torronix.ApciPlus.Tea2Plus.Commands.Fault.StatusFilter, global::ElvaRo.ApciPlusWrapper.Domain.StatusFilter>()
      .ForMember(dest => dest.Statuses, opt => opt.MapFrom(src => src.FailureTypeWithStatus.Where(t => (global::ElvaRo.ApciPlusWrapper.Domain.CurrentState)t.currentState == global::ElvaRo.ApciPlusWrapper.Domain.CurrentState.Active).Select(t => (global::ElvaRo.ApciPlusWrapper.Domain.Status)t.statusType).ToList()));

    // Only Connection is mapped explicitly for traffic requests, unwrapped through the same cast
    // as the other requests. Any remaining members of the library request are left to name
    // matching.
    CreateMap<
      Tea2TrafficRequest,
      Torronix.ApciPlus.Tea2.TrafficRequest
    >()
      .ForMember(dest => dest.Connection, opt => opt.MapFrom(src => ((global::ElvaRo.ApciPlusWrapper.Domain.Connection)src.Connection).Wrapped));

    // Value and ValueRecord both come from src.Value, so the domain value must be convertible to
    // each of those destination types.
    CreateMap<global::ElvaRo.ApciPlusWrapper.Domain.IParameter, Torronix.ApciPlus.Architecture.Entities.IParameter>()
      .ForMember(dest => dest.Value, opt => opt.MapFrom(src => src.Value))
      .ForMember(dest => dest.Accessor, opt => opt.MapFrom(src => src.Accessor))
      .ForMember(dest => dest.ValueRecord, opt => opt.MapFrom(src => src.Value));
    // Mixed parameters map NodeAccessor, whereas the architecture-specific parameter maps below
    // map Accessor.
    CreateMap<global::ElvaRo.ApciPlusWrapper.Domain.IMixedParameter, Torronix.ApciPlus.MixedArchitectures.MixedParameter>()
      .ForMember(dest => dest.NodeAccessor, opt => opt.MapFrom(src => src.NodeAccessor));
    CreateMap<global::ElvaRo.ApciPlusWrapper.Domain.IAddressParameter, Torronix.ApciPlus.Tea2.AddressParameter>()
      .ForMember(dest => dest.Accessor, opt => opt.MapFrom(src => src.Accessor));
    CreateMap<global::ElvaRo.ApciPlusWrapper.Domain.IPidParameter, Torronix.ApciPlus.Tea2.PidParameter>()
      .ForMember(dest => dest.Accessor, opt => opt.MapFrom(src => src.Accessor));
    CreateMap<global::ElvaRo.ApciPlusWrapper.Domain.IPpidParameter, Torronix.ApciPlus.Tea2.PpidParameter>()
      .ForMember(dest => dest.Accessor, opt => opt.MapFrom(src => src.Accessor));
    // Tea2Plus parameters map only Accessor, like the address, PID and PPID parameter maps above.
    CreateMap<global::ElvaRo.ApciPlusWrapper.Domain.ITea2PlusParameter, Tea2PlusParameter>()
      .ForMember(dest => dest.Accessor, opt => opt.MapFrom(src => src.Accessor));

    // A cast conversion: the definition object must already be convertible to
    // Tea2PlusOnVehicleTest.
    CreateMap<global::ElvaRo.ApciPlusWrapper.Domain.OnVehicleTestDefinition, Tea2PlusOnVehicleTest>().ConvertUsing((src, ctx) => (Tea2PlusOnVehicleTest)src);

    // The executor and target node are passed through as they are, and the connection is unwrapped
    // by the usual cast.
    CreateMap<Tea2SetEcuNormalModeRequest, Torronix.ApciPlus.Tea2.SetEcuNormalMode>()
      .ForMember(dest => dest.Executor, opt => opt.MapFrom(src => src.Executor))
      .ForMember(dest => dest.Connection, opt => opt.MapFrom(src => ((global::ElvaRo.ApciPlusWrapper.Domain.Connection)src.Connection).Wrapped))
      .ForMember(dest => dest.Node, opt => opt.MapFrom(src => src.Node));

    // Entities is copied from the specification and relies on an element conversion where the
    // entity types differ.
    CreateMap<global::ElvaRo.ApciPlusWrapper.Domain.IFileTransferSpecification, Torronix.ApciPlus.Tea2Plus.Commands.FileTransfer.FileTransferSpecification>()
      .ForMember(dest => dest.Entities, opt => opt.MapFrom(src => src.Entities));

    // DoIP entity request properties carry only Flags, mapped from the same-named member.
    CreateMap<global::ElvaRo.ApciPlusWrapper.Domain.IDoipEntityRequestProperties, Torronix.ApciPlus.Tea2Plus.Commands.DoipEntityRequest.DoipEntityRequestProperties>()
      .ForMember(dest => dest.Flags, opt => opt.MapFrom(src => src.Flags));
    #endregion
  }
}
