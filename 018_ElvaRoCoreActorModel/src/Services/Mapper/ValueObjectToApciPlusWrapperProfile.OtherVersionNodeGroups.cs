/*
 * Registers AutoMapper maps that turn core node, identifier and request value objects into the
 * wrapper's domain types. The constructor registers two groups of maps. The node maps in the
 * second group rely on the identifier and name maps where source and destination types match; for
 * example, a CAN node's MainSoftware, NodeName and the node itself become nested members.
 * Destination members with no source are ignored explicitly, so AutoMapper's configuration
 * validation does not report them as unmapped.
 */
using AutoMapper;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ValueObjects.AdapterAggregate;
using ElvaRo.Core.ValueObjects.AdapterAggregate.Vocom2;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using System;
using CoreEntityRequestProperty = ElvaRo.Core.ValueObjects.AdapterAggregate.Vocom2.EntityRequestProperty;
using CoreNodeName = ElvaRo.Core.ValueObjects.NodeAggregate.INodeName;
using EntityRequestProperty = ElvaRo.ApciPlusWrapper.Domain.EntityRequestProperty;
using NodeName = ElvaRo.ApciPlusWrapper.Domain.NodeName;

namespace ElvaRo.Core.ActorModel.Services.Mapper;

internal class ValueObjectToApciPlusWrapperProfile: Profile
{
    public ValueObjectToApciPlusWrapperProfile()
    {
        AbstractionToAciPlusInterface();
        ValueObjectToApciPlusWrapper();
    }

    private void AbstractionToAciPlusInterface()
    {
        // Wraps a plain integer as the node id, so any int member mapped to a Tea2PlusNodeId, such
        // as 5, yields Value 5.
        CreateMap<int, Tea2PlusNodeId>()
           .ForMember(dest => dest.Value, opt => opt.MapFrom(src => src));
        // Value comes from string interpolation of the identifier, which uses its ToString. The
        // raw value and error fields keep their defaults.
        CreateMap<IChassisIdentifier, ChassisIdentification>()
            .ForMember(dest => dest.Value, opt => opt.MapFrom(src => $"{src}"))
            .ForMember(dest => dest.RawValue, opt => opt.Ignore())
            .ForMember(dest => dest.Exception, opt => opt.Ignore())
            .ForMember(dest => dest.ErrorMessage, opt => opt.Ignore());
        // A physical-address id carries no name parts, so Family, Type and Position are each set
        // to 0.
        CreateMap<IPhysicalAddressNodeId, NodeName>()
            .ForMember(dest => dest.Family, opt => opt.MapFrom(_ => 0))
            .ForMember(dest => dest.Type, opt => opt.MapFrom(_ => 0))
            .ForMember(dest => dest.Position, opt => opt.MapFrom(_ => 0));
        CreateMap<CoreNodeName, NodeName>()
            .ForMember(dest => dest.Family, opt => opt.MapFrom(src => src.Family))
            .ForMember(dest => dest.Type, opt => opt.MapFrom(src => src.Type))
            .ForMember(dest => dest.Position, opt => opt.MapFrom(src => src.Position));
        // The Vin string is wrapped in a new VehicleIdentificationNumber, and ChassisIdentifier
        // goes through the chassis map above. NodeName and the component collections are left
        // unset.
        CreateMap<IProductIdentifier, Tea2PlusEcuIdentification>()
            .ForMember(dest => dest.ChassisIdentifier, opt => opt.MapFrom(src => src.ChassisIdentifier))
            .ForMember(dest => dest.Vin, opt => opt.MapFrom(src => new VehicleIdentificationNumber { Value = src.Vin }))
            .ForMember(dest => dest.Exceptions, opt => opt.Ignore())
            .ForMember(dest => dest.NodeName, opt => opt.Ignore())
            .ForMember(dest => dest.HardwareComponents, opt => opt.Ignore())
            .ForMember(dest => dest.ApplicationComponents, opt => opt.Ignore())

            .ForMember(dest => dest.BuildComponents, opt => opt.Ignore())
            .ForMember(dest => dest.DataComponents, opt => opt.Ignore());

    }
    private void ValueObjectToApciPlusWrapper()
    {
        // IsNameCorrect is always true. EcuIdentification is mapped from the whole node, so it
        // needs a map from the node's type to Tea2PlusEcuIdentification, such as the
        // IProductIdentifier map when the node implements that interface.
        CreateMap<IIso15765CanNode, Tea2PlusNode>()
            .ForMember(dest => dest.NodeId, opt => opt.MapFrom(src => src.PhysicalAddress))
            .ForMember(dest => dest.Version!, opt => opt.MapFrom(src => src.MainSoftware))
            .ForMember(dest => dest.NodeName, opt => opt.MapFrom(src => src.NodeName))
            .ForMember(dest => dest.IsNameCorrect, opt => opt.MapFrom(_ => true))
            .ForMember(dest => dest.EcuIdentification!, opt => opt.MapFrom(src => src))
            .ForMember(dest => dest.Parameters, opt => opt.Ignore())
            .ForMember(dest => dest.MaximumResetTimes!, opt => opt.MapFrom(src => src.MaximumResetTimes))
            .ForMember(dest => dest.Fingerprints, opt => opt.Ignore())
            .ForMember(dest => dest.Faults, opt => opt.Ignore())
            .ForMember(dest => dest.FunctionalAddress, opt => opt.Ignore())
            .ForMember(dest => dest.ParameterContext, opt => opt.Ignore())
            .ForMember(dest => dest.OnVehicleTests, opt => opt.Ignore())
            .ForMember(dest => dest.Capabilities, opt => opt.Ignore())
            .ForMember(dest => dest.DtcFormat, opt => opt.Ignore())
            .ForMember(dest => dest.DtcStatus, opt => opt.Ignore())
            .ForMember(dest => dest.Assembly, opt => opt.Ignore());

        // Value is ignored, so a node id produced by this map keeps its default Value.
        CreateMap<IIso15765NodeId, Tea2PlusNodeId>()
            .ForMember(dest => dest.Value, opt => opt.Ignore());

        // No member settings are given, so members are matched by name.
        CreateMap<CoreEntityRequestProperty, EntityRequestProperty>();
        CreateMap<IDoipEntityRequestProperties, DoipEntityRequestProperties>()
            .ForMember(dest => dest.Flags, opt => opt.MapFrom(src => src.Flags));

        CreateMap<IMid, Tea2NodeId>()
            .ForMember(dest => dest.Value, opt => opt.MapFrom(src => src.Value));
        // If Value is an integer type wider than a byte, the unchecked cast keeps only the low 8
        // bits; for example, 300 becomes 44.
        CreateMap<IMid, byte>().ConvertUsing((src, dest, ctx) => (byte)src.Value);
        // Section is filled from DataList because their names differ.
        CreateMap<IJ1587Node, Tea2Node>()
            .ForMember(dest => dest.NodeId, opt => opt.MapFrom(src => src.Id))
            .ForMember(dest => dest.Version, opt => opt.MapFrom(src => src.MainSoftware))
            .ForMember(dest => dest.Section, opt => opt.MapFrom(src => src.DataList));
    }
}
