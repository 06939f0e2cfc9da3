/*
 * Registers AutoMapper maps that turn the wrapper's domain-side filters, properties and command
 * requests into the matching Tea2 and Tea2Plus library types. Every map is created in the profile
 * constructor, so all of them exist once the profile is added to a mapper configuration. Most maps
 * name members explicitly with MapFrom, some renaming them on the way; members left unnamed fall
 * to AutoMapper's same-name convention. Two destination types are built through their constructors
 * instead, and a few destination members are excluded with Ignore.
 */
using System;
using AutoMapper;
using ElvaRo.ApciPlusWrapper.Domain;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Tea2;
using Torronix.ApciPlus.Tea2.Entities;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;
using Tea2 = Torronix.ApciPlus.Tea2;
using Tea2Plus = Torronix.ApciPlus.Tea2Plus;

namespace ElvaRo.ApciPlusWrapper.Services.Mapper;

public class DomainToApciPlusProfile : Profile
{
   public DomainToApciPlusProfile()
   {
      _ = CreateMap<ITea2NodeRequestProperties, NodeRequestProperties>()
         .ForMember(opt => opt.SubAssemblyTypes, opt => opt.MapFrom(src => src.SubAssemblyTypes));
      // The destination is built by its two-argument constructor, with the hard-reset time first
      // and the key-off-on reset time second; swapping the arguments would swap the two limits
      // without any error.
      _ = CreateMap<IMaximumResetTimes, MaximumResetTimes>()
         .ConstructUsing(
            (src, _) => new MaximumResetTimes(src.MaximumHardResetTime, src.MaximumKeyOffOnResetTime));
      _ = CreateMap<Tea2FaultProperties, FaultProperties>()
         .ForMember(opt => opt.Flags, opt => opt.MapFrom(src => src.Flags));
      // Source and destination member names differ here (Inclusive to IncludeItems, Exclusive to
      // ExcludeItems), so the same-name convention alone would not pair them.
      _ = CreateMap<Domain.DiagnosticObjectGroupFilter, Tea2Plus.DiagnosticObjectGroupFilter>()
         .ForMember(opt => opt.IncludeItems, opt => opt.MapFrom(src => src.Inclusive))
         .ForMember(opt => opt.ExcludeItems, opt => opt.MapFrom(src => src.Exclusive));
      _ = CreateMap<Domain.ParameterAccessModeFilter, Torronix.ApciPlus.Architecture.Commands.ParameterRequest.ParameterAccessModeFilter>()
         .ForMember(
            opt => opt.ParameterAccessModes,
            opt => opt.MapFrom(src => src.ParameterAccessModes));
      _ = CreateMap<Domain.ParameterCodeFilter, Torronix.ApciPlus.Architecture.Commands.ParameterRequest.ParameterCodeFilter>()
         .ForMember(opt => opt.ParameterCodes, opt => opt.MapFrom(src => src.ParameterCodes));
      // All five criteria of the Tea2 parameter code filter are carried across under the same
      // names.
      _ = CreateMap<Tea2ParameterCodeFilter, Torronix.ApciPlus.Tea2.ParameterFilter>()
         .ForMember(opt => opt.Msws, opt => opt.MapFrom(src => src.Msws))
         .ForMember(opt => opt.ParameterCodes, opt => opt.MapFrom(src => src.ParameterCodes))
         .ForMember(opt => opt.Levels, opt => opt.MapFrom(src => src.Levels))
         .ForMember(opt => opt.InclusiveFilterIds, opt => opt.MapFrom(src => src.InclusiveFilterIds))
         .ForMember(opt => opt.ExclusiveFilterIds, opt => opt.MapFrom(src => src.ExclusiveFilterIds));
      // The source Flags value lands in PolicyFlags, a renamed member.
      _ = CreateMap<IParameterPolicy, ParameterPolicy>()
         .ForMember(opt => opt.PolicyFlags, opt => opt.MapFrom(src => src.Flags));
      // Flags is renamed to PresentationData, while Caption and Description keep their names.
      _ = CreateMap<IParameterPresentation, ParameterPresentation>()
         .ForMember(opt => opt.PresentationData, opt => opt.MapFrom(src => src.Flags))
         .ForMember(opt => opt.Caption, opt => opt.MapFrom(src => src.Caption))
         .ForMember(opt => opt.Description, opt => opt.MapFrom(src => src.Description));
      _ = CreateMap<Domain.PidFilter, Tea2.PidFilter>()
         .ForMember(opt => opt.Pids, opt => opt.MapFrom(src => src.Pids))
         .ForMember(opt => opt.Mids, opt => opt.MapFrom(src => src.Mids));
      _ = CreateMap<Domain.PpidFilter, Tea2.PpidFilter>()
         .ForMember(opt => opt.Ppids, opt => opt.MapFrom(src => src.Ppids))
         .ForMember(opt => opt.Msws, opt => opt.MapFrom(src => src.Msws));
      // Like MaximumResetTimes, NodeName is constructed directly, passing family, type and
      // position in that order.
      _ = CreateMap<INodeName, NodeName>()
         .ConstructUsing((src, _) => new NodeName(src.NodeFamily, src.NodeType, src.NodePosition));
      // Only OpType is named for the generic filter expression; its other members rely on the
      // convention.
      _ = CreateMap<Domain.IFilterExpression<Domain.IComponentFilter>, Torronix.ApciPlus.Architecture.FilterExpression<Torronix.ApciPlus.Architecture.IComponentFilter>>()
         .ForMember(dest => dest.OpType, opt => opt.MapFrom(src => src.OpType));
      // The same source maps to two destinations, and the destination type given to Map selects
      // the map. Here ResultLevel is ignored and is not filled from the source.
      _ = CreateMap<IParameterUpdateProperties, Tea2.ParameterUpdateProperties>()
         .ForMember(dest => dest.ResultLevel, opt => opt.Ignore());
      // The Tea2Plus variant copies ResultLevel, which is the only difference from the Tea2 map
      // above.
      _ = CreateMap<IParameterUpdateProperties, Tea2Plus.Commands.ParameterUpdate.Tea2PlusParameterUpdateProperties>()
         .ForMember(dest => dest.ResultLevel, opt => opt.MapFrom(src => src.ResultLevel));
      _ = CreateMap<IExtendedData, ExtendedData>()
         .ForMember(opt => opt.RecordNumber, opt => opt.MapFrom(src => src.RecordNumber));
      _ = CreateMap<Commands.SessionPump.Tea2Plus.Tea2PlusSessionPumpRequest, Commands.SessionPump.Tea2Plus.Tea2PlusApciSessionPumpRequest>()
         .ForMember(dst => dst.Connection, opt => opt.MapFrom(src => src.Connection));
      _ = CreateMap<Commands.Node.Tea2Plus.Tea2PlusResetNodeRequest, Commands.Node.Tea2Plus.Tea2PlusApciResetNodeRequest>()
         .ForMember(dst => dst.ResetType, opt => opt.MapFrom(src => src.ResetType))
         .ForMember(dst => dst.Connection, opt => opt.MapFrom(src => src.Connection));
      // Logger is ignored, so mapping never fills it from the request.
      _ = CreateMap<Commands.ExtendedSession.Tea2Plus.Tea2PlusExtendedSessionRequest, Commands.ExtendedSession.Tea2Plus.Tea2PlusApciExtendedSessionRequest>()
         .ForMember(dst => dst.Connection, opt => opt.MapFrom(src => src.Connection))
         .ForMember(dst => dst.Logger, opt => opt.Ignore());
      _ = CreateMap<IStatusFilter, Tea2Plus.Commands.Fault.StatusFilter>()
         .ForMember(dest => dest.Statuses, opt => opt.MapFrom(src => src.Statuses));
      // The broadcast control receives the request's connection and its node list.
      _ = CreateMap<Commands.BroadcastControl.Tea2.Tea2BroadcastControlRequest, Tea2.BroadcastControl>()
         .ForMember(dst => dst.Connection, opt => opt.MapFrom(src => src.Connection))
         .ForMember(dst => dst.Nodes, opt => opt.MapFrom(src => src.Nodes));
   }
}
