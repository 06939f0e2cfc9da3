/*
 * Configures AutoMapper conversions from SOVD response types to core fault value objects. A
 * nullable ResourceStatus becomes an AggregatedStatus through its Map extension. A Fault becomes a
 * Dtc: the source address is copied, and every identifier field is read from an
 * Iso15765FaultIdentifier mapped from the same Fault through the resolution context. The mapper in
 * use therefore needs a Fault-to-Iso15765FaultIdentifier map at the moment a Dtc is mapped.
 */
using AutoMapper;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate.Iso15765;
using ProdComApiCore.Models.Responses;
using CoreFaultStatus = ElvaRo.Core.ValueObjects.FaultAggregate.FaultStatus;
using Iso15765FaultStatus = ElvaRo.Core.ValueObjects.FaultAggregate.Iso15765.Iso15765FaultStatus;
using ValueAggregate = ElvaRo.Core.ValueObjects.ValueAggregate;
using NodeAgregate = ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using Sovd.Types;
using ProdComApiCore.Models.Extensions;

namespace ElvaRo.Infrastructure.Services.Mapper.Sovd;

internal partial class SovdToValueObjectProfile : Profile
{
    /// <summary>
    /// The maps are registered once, when this profile is added to a mapper configuration.
    /// </summary>
    public SovdToValueObjectProfile()
    {
      
        #region Fault Mappings
        // Mapping from component DTO enum ResourceStatus to AggregatedStatus (handles null)
        CreateMap<ResourceStatus?, AggregatedStatus>()
            .ConvertUsing(str => str.Map());

        // Each of the eight identifier fields maps the Fault to an Iso15765FaultIdentifier
        // separately, so one Dtc causes eight identifier mappings. When that mapping gives null,
        // the pattern test fails and the field becomes zero. For example, High becomes (byte)0 and
        // ConsecutiveNumber becomes (ushort)0.
        CreateMap<Fault, Dtc>()
            .ForMember(dest => dest.SourceAddress, opt => opt.MapFrom(src => src.Source_address))
            .ForMember(dest => dest.High, opt => opt.MapFrom((src, dest, _, ctx) => 
                ctx.Mapper.Map<Iso15765FaultIdentifier>(src) is Iso15765FaultIdentifier id ? id.HighByte : (byte)0))
            .ForMember(dest => dest.Middle, opt => opt.MapFrom((src, dest, _, ctx) => 
                ctx.Mapper.Map<Iso15765FaultIdentifier>(src) is Iso15765FaultIdentifier id ? id.MiddleByte : (byte)0))
            .ForMember(dest => dest.FailureType, opt => opt.MapFrom((src, dest, _, ctx) => 
                ctx.Mapper.Map<Iso15765FaultIdentifier>(src) is Iso15765FaultIdentifier id ? id.FailureTypeByte : (byte)0))
            .ForMember(dest => dest.SystemCategory, opt => opt.MapFrom((src, dest, _, ctx) => 
                ctx.Mapper.Map<Iso15765FaultIdentifier>(src) is Iso15765FaultIdentifier id ? id.SystemCategory : (byte)0))
            .ForMember(dest => dest.ConsecutiveNumber, opt => opt.MapFrom((src, dest, _, ctx) => 
                ctx.Mapper.Map<Iso15765FaultIdentifier>(src) is Iso15765FaultIdentifier id ? id.ConsecutiveNumber : (ushort)0))
            .ForMember(dest => dest.FailureComponentIdentifier, opt => opt.MapFrom((src, dest, _, ctx) => 
                ctx.Mapper.Map<Iso15765FaultIdentifier>(src) is Iso15765FaultIdentifier id ? id.FailureComponentIdentifier : (ushort)0))
            .ForMember(dest => dest.FailureCategory, opt => opt.MapFrom((src, dest, _, ctx) => 
                ctx.Mapper.Map<Iso15765FaultIdentifier>(src) is Iso15765FaultIdentifier id ? id.FailureCategory : (byte)0))
            .ForMember(dest => dest.FailureSubType, opt => opt.MapFrom((src, dest, _, ctx) => 
                ctx.Mapper.Map<Iso15765FaultIdentifier>(src) is Iso15765FaultIdentifier id ? id.FailureSubType : (byte)0))

              ;
        #endregion Fault Mappings
    }
}
