/*
 * Registers AutoMapper rules that turn the core value objects (plain, primitive, scalar, enum,
 * array, bitfield and struct values) into the record types of the ApciPlusWrapper domain.
 * Container maps fix each record's type to the matching RecordType and fill their count fields
 * from the source ValueList or ValueMap. Elements of those collections are converted through the
 * element maps declared alongside, including the int-to-record maps. The Include calls let a value
 * typed as IPrimitiveValue be mapped by its runtime scalar or enum map.
 */
using AutoMapper;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Domain.ValueRecord;
using ElvaRo.Core.ValueObjects.ValueAggregate;

namespace ElvaRo.Core.ActorModel.Services.Mapper;

/// <summary>
/// AutoMapper profile holding every value-to-record rule; it takes effect only once it is added to
/// a mapper configuration.
/// </summary>
internal class ValueObjectToApciPlusWrapperProfile : Profile
{
    /// <summary>
    /// All rules are declared here; each member marked Ignore keeps the destination's default and
    /// is not reported as unmapped by AutoMapper configuration validation.
    /// </summary>
    internal ValueObjectToApciPlusWrapperProfile()
    {
        // Value Base class
        CreateMap<IValue, IValueRecord>();

        //  Primitive Value Base class
        CreateMap<IPrimitiveValue, IPrimitiveRecord>()
            .Include<IScalarValue, IScalarRecord>()
            .Include<IEnumValue, EnumRecord>()
            .ForMember(dest => dest.StaticText, opt => opt.Ignore());

        // Text property value
        CreateMap<ITextPropertyValue, ITextPropertyValue>();

        // Scalar Value base class
        CreateMap<IScalarValue, IScalarRecord>();

        // Enum value
        CreateMap<IEnumValue, EnumRecord>()
            .ForMember(dest=>dest.RecordType, opt=>opt.Ignore())
            .ForMember(dest => dest.RecordDataType, opt => opt.Ignore())
            .ForMember(dest => dest.StaticText, opt => opt.Ignore());

        // Array value
        CreateMap<IArrayValue, ArrayRecord>()
            .ForMember(dest => dest.ValueList, opt => opt.MapFrom(src => src.ValueList))
            .ForMember(dest => dest.RecordType, opt => opt.MapFrom(src => RecordType.Array))
            .ForMember(dest => dest.Count, opt => opt.Ignore())
            .ForMember(dest => dest.Count, opt => opt.MapFrom(src=>src.ValueList.Count))
            .ForMember(dest => dest.StaticText, opt => opt.Ignore());

        // Bitfield value
        CreateMap<IBitfieldValue, BitFieldRecord>()
            .ForMember(dest => dest.ValueMap, opt => opt.MapFrom(src => src.ValueMap))
            .ForMember(dest => dest.RecordType, opt => opt.MapFrom(src => RecordType.BitField))
            .ForMember(dest => dest.Value, opt => opt.Ignore())
            .ForMember(dest=>dest.EnabledBits, opt=>opt.Ignore())
            .ForMember(dest=>dest.Bits, opt=>opt.MapFrom(src=> src.ValueMap.Count));

        // Bitmember value
        CreateMap<int, BitFieldMemberRecord>()
            .ForMember(dest => dest.Value, opt=>opt.MapFrom(src => src))
            .ForMember(dest => dest.PrimitiveRecord, opt => opt.Ignore())
            .ForMember(dest => dest.ScalarRecord, opt => opt.Ignore())
            .ForMember(dest => dest.Name, opt => opt.Ignore())
            .ForMember(dest => dest.ValueTitle, opt => opt.Ignore())
            .ForMember(dest => dest.StaticText, opt => opt.Ignore())
            .ForMember(dest => dest.BitPosition, opt => opt.Ignore())
            .ForMember(dest => dest.BitPositionInString, opt => opt.Ignore());

        // Builds a bare enum record from an int, used separately from the IEnumValue map, which
        // ignores both record type fields. Only Value and the two type fields are set; for
        // example, 4 yields an EnumRecord with Value 4, data type Int and record type Enum, while
        // position, name and the text maps stay unset.
        CreateMap<int, EnumRecord>()
            .ForMember(dest => dest.Value, opt => opt.MapFrom(src => src))
            .ForMember(dest => dest.RecordDataType, opt => opt.MapFrom(src => PrimitiveDataType.Int))
            .ForMember(dest=>dest.RecordType, opt=>opt.MapFrom(src => PrimitiveRecordType.Enum))
            .ForMember(dest => dest.Position, opt => opt.Ignore())
            .ForMember(dest=>dest.Name, opt=>opt.Ignore())
            .ForMember(dest=>dest.HelpTextMap, opt=>opt.Ignore())
            .ForMember(dest=>dest.NameMap, opt=>opt.Ignore())
            .ForMember(dest=>dest.CaptionMap, opt=>opt.Ignore())
            .ForMember(dest => dest.StaticText, opt => opt.Ignore());

        // Struct value
        CreateMap<IStructValue, StructRecord>()
            .ForMember(dest => dest.ValueMap, opt => opt.MapFrom(src => src.ValueMap))
            .ForMember(dest => dest.RecordType, opt => opt.MapFrom(src => RecordType.Struct))
            .ForMember(dest => dest.Value, opt => opt.Ignore())
            .ForMember(dest => dest.MemberCount, opt => opt.MapFrom(src => src.ValueMap.Count));


        // IValue to StructMemberRecord
        CreateMap<IValue, StructMemberRecord>()
            .ForMember(dest => dest.Value, opt => opt.MapFrom(src => src))
            .ForMember(dest => dest.ValueTitle, opt => opt.Ignore())
            .ForMember(dest => dest.StaticText, opt => opt.Ignore());
    }
}
