/*
 * Registers AutoMapper maps from the core's node, identifier, programming-package and value
 * interfaces onto the wrapper's concrete domain types. The maps depend on one another: when a
 * member such as a node's Id, EcuIdentification or a struct's Members is mapped, AutoMapper looks
 * up whichever registered map matches that member's source and destination types. Node maps
 * therefore reach identifier and package maps, and value maps reach the record maps. Many maps
 * build the destination with ConstructUsing and then assign some members again through MapFrom.
 * The later assignment is the value the caller sees.
 */
using AutoMapper;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Domain.ValueRecord;
using ElvaRo.Core.ValueObjects.AdapterAggregate.Vocom2;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;
using DtcFormat = ElvaRo.Core.ValueObjects.NodeAggregate.DtcFormat;
using DtcStatusByte = ElvaRo.Core.ValueObjects.NodeAggregate.DtcStatusByte;

namespace ElvaRo.Core.ActorModel.Services.Mapper;

/// <summary>
/// Profile mapping the tool's node, identifier, package and value descriptions onto the wrapper's
/// domain types; AutoMapper picks it up through the profile scan, so it needs only a parameterless
/// constructor.
/// </summary>
internal class ValueObjectToApciPlusWrapperProfile : Profile
{
    public ValueObjectToApciPlusWrapperProfile()
    {
        // Each DoIP request member is wrapped in an EntityRequestProperty of its own type, and the
        // source's ProgrammingTimeoutInSeconds feeds the destination's ProgrammingTimeoutSeconds.
        CreateMap<IDoipEntityRequestProperties, DoipEntityRequestProperties>()
            .ForMember(x => x.LogicalAddress, o => o.MapFrom(s => new EntityRequestProperty<ushort>(s.LogicalAddress)))
            .ForMember(x => x.DoipGatewayMacAddress, o => o.MapFrom(s => new EntityRequestProperty<string>(s.DoipGatewayMacAddress)))
            .ForMember(x => x.ProgrammingTimeoutSeconds, o => o.MapFrom(s => new EntityRequestProperty<int>(s.ProgrammingTimeoutInSeconds)))
            .ForMember(x => x.DoipGatewayIpV4Address, o =>
            {
                // A missing gateway address stays null rather than being wrapped, so the wrapper
                // can tell a missing value from an empty one; the other three members are always
                // wrapped.
                o.MapFrom(s => s.DoipGatewayIpV4Address == null
                    ? null
                    : new EntityRequestProperty<string>(s.DoipGatewayIpV4Address));
            });


        // This map is used whenever a ChassisIdentification member is mapped, such as from the
        // product identifier map below. It sends Vin to VIN and Zcs to ZCS.
        CreateMap<IChassisIdentifier, ChassisIdentification>()
            .ForMember(x => x.VIN, o => o.MapFrom(s => s.Vin))
            .ForMember(x => x.ZCS, o => o.MapFrom(s => s.Zcs));

        // Every member is named explicitly; ChassisIdentification is resolved through the chassis
        // map above.
        CreateMap<IProductIdentifier, Tea2PlusEcuIdentification>()
            .ForMember(x => x.ChassisIdentification, o => o.MapFrom(s => s.ChassisIdentifier))
            .ForMember(x => x.VehicleIdentificationNumber, o => o.MapFrom(s => s.VehicleIdentificationNumber))
            .ForMember(x => x.AddressingExceptions, o => o.MapFrom(s => s.AddressingExceptions))
            .ForMember(x => x.HardwarePartNumber, o => o.MapFrom(s => s.HardwarePartNumber))
            .ForMember(x => x.HardwarePartVersion, o => o.MapFrom(s => s.HardwarePartVersion))
            .ForMember(x => x.HardwareReleaseVersion, o => o.MapFrom(s => s.HardwareReleaseVersion))
            .ForMember(x => x.HardwareSerialNumber, o => o.MapFrom(s => s.HardwareSerialNumber))
            .ForMember(x => x.SoftwarePartNumber, o => o.MapFrom(s => s.SoftwarePartNumber))
            .ForMember(x => x.SoftwareVersion, o => o.MapFrom(s => s.SoftwareVersion))
            .ForMember(x => x.SoftwareVersionFingerprint, o => o.MapFrom(s => s.SoftwareVersionFingerprint));

        // The node's nested members (Id, EcuIdentification, Parameters, Faults and so on) are
        // mapped through whatever maps match their types. A missing map for any of them fails when
        // this map runs.
        CreateMap<IIso15765CanNode, Tea2PlusNode>()
            .ForMember(x => x.Id, o => o.MapFrom(s => s.Id))
            .ForMember(x => x.PersistentIdentifier, o => o.MapFrom(s => s.PersistentIdentifier))
            .ForMember(x => x.Name, o => o.MapFrom(s => s.Name))
            .ForMember(x => x.IsSupported, o => o.MapFrom(s => s.IsSupported))
            .ForMember(x => x.EcuIdentification, o => o.MapFrom(s => s.EcuIdentification))
            .ForMember(x => x.MaximumResetTimes, o => o.MapFrom(s => s.MaximumResetTimes))
            .ForMember(x => x.Parameters, o => o.MapFrom(s => s.Parameters))
            .ForMember(x => x.Fingerprints, o => o.MapFrom(s => s.Fingerprints))
            .ForMember(x => x.Faults, o => o.MapFrom(s => s.Faults))
            .ForMember(x => x.LastKeepAliveResponse, o => o.MapFrom(s => s.LastKeepAliveResponse))
            .ForMember(x => x.Context, o => o.MapFrom(s => s.Context))
            .ForMember(x => x.OnVehicleTests, o => o.MapFrom(s => s.OnVehicleTests))
            .ForMember(x => x.Capabilities, o => o.MapFrom(s => s.Capabilities))
            .ForMember(x => x.DtcFormat, o => o.MapFrom(s => s.DtcFormat))
            .ForMember(x => x.DtcStatusByte, o => o.MapFrom(s => s.DtcStatusByte))
            .ForMember(x => x.Assembly, o => o.MapFrom(s => s.Assembly));


        // A bare int becomes a node id by casting to ushort, first in the constructor and then
        // again for LogicalAddress. The cast keeps only the low 16 bits in an unchecked context,
        // so 65537 becomes 1.
        CreateMap<int, Tea2PlusNodeId>()
            .ConstructUsing(i => new Tea2PlusNodeId((ushort)i))
            .ForMember(x => x.LogicalAddress, o => o.MapFrom(s => (ushort)s));

        // Named nodes keep their LogicalAddress as is.
        CreateMap<INodeName, NodeName>()
            .ForMember(x => x.LogicalAddress, o => o.MapFrom(s => s.LogicalAddress));

        // For nodes identified by physical address, that address is written into
        // NodeName.LogicalAddress, so both kinds of id end up in the same NodeName field.
        CreateMap<IPhysicalAddressNodeId, NodeName>()
            .ForMember(x => x.LogicalAddress, o => o.MapFrom(s => s.PhysicalAddress));

        // PhysicalAddress is built from Id cast to byte, which keeps only the low eight bits of an
        // integer Id; an Id of 300 would give 44. Mid keeps the uncast Id.
        CreateMap<IMid, Tea2NodeId>()
            .ForMember(x => x.Mid, o => o.MapFrom(s => s.Id))
            .ForMember(x => x.PhysicalAddress, o => o.MapFrom((s, d, m, t) => new PhysicalAddress((byte)s.Id)));

        CreateMap<IIso15765NodeId, Tea2PlusNodeId>()
            .ForMember(x => x.LogicalAddress, o => o.MapFrom(s => s.LogicalAddress));

        // FriendlyName is read from the ECU identification's Name instead of a member of the node
        // itself. Unlike the ISO 15765 node map, this one sets no MaximumResetTimes, Capabilities
        // or DTC members.
        CreateMap<IJ1587Node, Tea2Node>()
            .ForMember(x => x.PersistentIdentifier, o => o.MapFrom(s => s.PersistentIdentifier))
            .ForMember(x => x.Name, o => o.MapFrom(s => s.Name))
            .ForMember(x => x.FriendlyName, o => o.MapFrom(s => s.EcuIdentification.Name))
            .ForMember(x => x.Id, o => o.MapFrom(s => s.Id))
            .ForMember(x => x.EcuIdentification, o => o.MapFrom(s => s.EcuIdentification))
            .ForMember(x => x.Parameters, o => o.MapFrom(s => s.Parameters))
            .ForMember(x => x.Fingerprints, o => o.MapFrom(s => s.Fingerprints))
            .ForMember(x => x.Faults, o => o.MapFrom(s => s.Faults))
            .ForMember(x => x.LastKeepAliveResponse, o => o.MapFrom(s => s.LastKeepAliveResponse))
            .ForMember(x => x.Context, o => o.MapFrom(s => s.Context));

        // The constructor receives the source's Data, Node and part number. The part number and
        // Node are then set again, so Node ends up as the result of the node map rather than what
        // the constructor stored.
        CreateMap<IIso15765NodeProgrammingPackage, Tea2PlusSoftwarePackage>()
            .ConstructUsing((i, j) => new Tea2PlusSoftwarePackage(i.Data, i.Node, i.VehicleManufacturerEcuSoftwarePartNumber))
            .ForMember(x => x.VehicleManufacturerEcuSoftwarePartNumber, o => o.MapFrom(s => s.VehicleManufacturerEcuSoftwarePartNumber))
            .ForMember(x => x.Node, o => o.MapFrom(s => s.Node));


        // Same pattern as the ISO 15765 package, but here Data and Node are reassigned after
        // construction, while the part number is set only by the constructor.
        CreateMap<IJ1587NodeProgrammingPackage, Tea2SoftwarePackage>()
            .ConstructUsing((i, j) => new Tea2SoftwarePackage(i.Data, i.Node, i.VehicleManufacturerEcuSoftwarePartNumber))
            .ForMember(x => x.Data, o => o.MapFrom(s => s.Data))
            .ForMember(x => x.Node, o => o.MapFrom(s => s.Node));


        // Both parameter-id kinds fill Pid from their Name.
        CreateMap<IPid, Tea2ParameterId>()
            .ForMember(x => x.Pid, o => o.MapFrom(s => s.Name));
        // Kept separate from the IPid map because AutoMapper selects a map by the source type.
        CreateMap<IPpid, Tea2ParameterId>()
            .ForMember(x => x.Pid, o => o.MapFrom(s => s.Name));

        // The primitive maps build PrimitiveValue through its constructor only and ignore every
        // member, so nothing is copied onto the value after construction.
        CreateMap<string, PrimitiveValue>()
            .ConstructUsing(s => new PrimitiveValue(s))
            .ForAllMembers(x => x.Ignore());

        // Each PrimitiveValue map calls the constructor overload for its own source type.
        CreateMap<bool, PrimitiveValue>()
            .ConstructUsing(s => new PrimitiveValue(s))
            .ForAllMembers(x => x.Ignore());

        CreateMap<long, PrimitiveValue>()
            .ConstructUsing(s => new PrimitiveValue(s))
            .ForAllMembers(x => x.Ignore());

        // Int and long need separate maps because AutoMapper does not convert one into the other's
        // map.
        CreateMap<int, PrimitiveValue>()
            .ConstructUsing(s => new PrimitiveValue(s))
            .ForAllMembers(x => x.Ignore());

        // The string record carries the value twice: wrapped as a PrimitiveValue in
        // PrimitiveRecord, and raw in FixedValue. The constructor receives the source Length
        // uncast, while the Length member is then set to it cast to int.
        CreateMap<IStringValue, StringRecord>()
            .ConstructUsing(s => new StringRecord(s.IsUnusedValue, s.Length))
            .ForMember(x => x.Length, o => o.MapFrom((s, d, m, t) => (int)s.Length))
            .ForMember(x => x.RecordDataType, o => o.MapFrom((m, s) => PrimitiveDataType.String))
            .ForMember(x => x.RecordType, o => o.MapFrom((m, s) => PrimitiveRecordType.PrimitiveFixed))
            .ForMember(x => x.PrimitiveRecord, o => o.MapFrom((m, s) => new PrimitiveValue(m.Value)))
            .ForMember(x => x.FixedValue, o => o.MapFrom(s => s.Value));

        // A bool record always reports Length 1 whatever the source says; the value itself is not
        // copied by this map.
        CreateMap<IBoolValue, BoolRecord>()
            .ConstructUsing(i => new BoolRecord(i.IsUnusedValue))
            .ForMember(x => x.RecordDataType, o => o.MapFrom(m => PrimitiveDataType.Boolean))
            .ForMember(x => x.RecordType, o => o.MapFrom(m => PrimitiveRecordType.PrimitiveFixed))
            .ForMember(x => x.Length, o => o.MapFrom(m => (int)1));


        // Blob records set RecordType and no RecordDataType. Length is given to the constructor
        // and then assigned again with the same int cast.
        CreateMap<IBlobValue, BlobRecord>()
            .ConstructUsing((i, j) => new BlobRecord((int)i.Length))
            .ForMember(x => x.RecordType, o => o.MapFrom(m => RecordType.BlobFixed))
            .ForMember(x => x.Length, o => o.MapFrom((i, m, k) => (int)i.Length))
            .ForMember(x => x.FixedValue, o => o.MapFrom(i => i.Value));

        // The mask is cast to ushort for the constructor, so only its low 16 bits reach the
        // record. Choices keys each entry by a PrimitiveValue of its Id and pairs that Id with its
        // Caption.
        CreateMap<IEnumValue, EnumRecord>()
            .ConstructUsing(i => new EnumRecord(i.IsUnusedValue, i.Length, (ushort)i.Mask, i.ValueEnumeration, i.FixedValue))
            .ForMember(x => x.RecordDataType, o => o.MapFrom(m => PrimitiveDataType.Enum))
            .ForMember(x => x.RecordType, o => o.MapFrom(m => PrimitiveRecordType.PrimitiveFixed))
            .ForMember(x => x.Length, o => o.MapFrom((s, d, m, t) => (int)s.Length))
            .ForMember(x => x.Choices, o => o.MapFrom((s, d, m, t) => s.ValueEnumeration.ToDictionary(e => (IPrimitiveValue)new PrimitiveValue(e.IdAndMask.Id), e => (IIdentifierAndCaption)new IdentifierAndCaption(e.IdAndMask.Id, e.IdAndMask.Caption))))
            .ForMember(x => x.FixedValue, o => o.MapFrom(s => new PrimitiveValue(s.FixedValue)))
            .ForMember(x => x.ValueEnumeration, o =>
            {
                // ToDictionary throws on a repeated Id, so every entry in ValueEnumeration must
                // carry a distinct IdAndMask.Id; the Choices mapping above has the same
                // requirement.
                o.MapFrom((s, d, m, t) => s.ValueEnumeration.ToDictionary(e => e.IdAndMask.Id, e => new PrimitiveValue(e.IdAndMask.Id) as IPrimitiveValue));
            });

        // Length, MaxSize and Size are each cast to int after construction. The constructor only
        // receives the choices and the unused flag.
        CreateMap<IArrayValue, ArrayRecord>()
            .ConstructUsing(s => new ArrayRecord(s.Choices, s.IsUnusedValue))
            .ForMember(x => x.RecordType, o => o.MapFrom(x => RecordType.ArrayFixed))
            .ForMember(x => x.Choices, o => o.MapFrom(s => s.Choices))
            .ForMember(x => x.Length, o => o.MapFrom((i, j, t, z) => (int)i.Length))
            .ForMember(x => x.MaxSize, o => o.MapFrom((i, j, t, z) => (int)i.MaxSize))
            .ForMember(x => x.Size, o => o.MapFrom((i, j, t, z) => (int)i.Size))
            .ForMember(x => x.Value, o => o.MapFrom((i, j, t, z) => i.Value));

        // Length and Mask are passed to the constructor and then assigned again with the same
        // casts. The source Value becomes FixedValue.
        CreateMap<IBitfieldValue, BitFieldRecord>()
            .ConstructUsing(
                (i, j) => new BitFieldRecord(i.Choices, i.IsSigned, i.IsUnusedValue, (int)i.Length,
                    (ulong)i.Mask))
            .ForMember(x => x.RecordType, o => o.MapFrom(m => RecordType.BitFieldFixed))
            .ForMember(x => x.FixedValue, o => o.MapFrom(i => i.Value))
            .ForMember(x => x.Length, o => o.MapFrom((i, j, t, k) => (int)i.Length))
            .ForMember(x => x.Mask, o => o.MapFrom(i => (ulong)i.Mask));


        // An int becomes a bit-field member only through the constructor. Length, ValueEnumeration
        // and Mask are ignored, so they keep whatever the constructor gave them.
        CreateMap<int, BitFieldMemberRecord>()
            .ConstructUsing((m, s) => new BitFieldMemberRecord(m))
            .ForMember(x => x.Length, o => o.Ignore())
            .ForMember(x => x.ValueEnumeration, o => o.Ignore())
            .ForMember(x => x.Mask, o => o.Ignore());

        // With no ConstructUsing, AutoMapper must be able to create EnumRecord itself. The int
        // becomes FixedValue, and ValueEnumeration is left to the constructor.
        CreateMap<int, EnumRecord>()
            .ForMember(x => x.RecordDataType, o => o.MapFrom(_ => PrimitiveDataType.Enum))
            .ForMember(x => x.RecordType, o => o.MapFrom(_ => PrimitiveRecordType.PrimitiveFixed))
            .ForMember(x => x.FixedValue, o => o.MapFrom(s => new PrimitiveValue(s)))
            .ForMember(x => x.ValueEnumeration, o => o.Ignore());



        // The constructor gets Count twice, and Length mirrors it, but the Count member is
        // overwritten with Members.Length. A source with Count 3 and two members yields Length 3
        // and Count 2. A null Members throws ArgumentNullException from either of the last two
        // mappings.
        CreateMap<IStructValue, StructRecord>()
            .ConstructUsing((s, i) => new StructRecord(s.Count, s.Count))
            .ForMember(x => x.RecordType, o => o.MapFrom(x => RecordType.StructFixed))
            .ForMember(x => x.Length, o => o.MapFrom((i, j, k, t) => i.Count))
            .ForMember(x => x.Members, o => o.MapFrom((i, j, k, z) => i.Members ?? throw new ArgumentNullException(nameof(i.Members))))
            .ForMember(x => x.Count, o => o.MapFrom((i, j, k, z) => i.Members?.Length ?? throw new ArgumentNullException(nameof(i.Members))));


        // Each value becomes a struct member that wraps its own Record; the source itself is then
        // mapped into Record, so the matching record map is used for its concrete type.
        CreateMap<IValue, StructMemberRecord>()
            .ConstructUsing((i, j) => new StructMemberRecord(i.Record))
            .ForMember(x => x.Record, o => o.MapFrom(x => x))
            .ForMember(x => x.Caption, o => o.MapFrom((i, j, k, z) => i.Caption))
            .ForMember(x => x.Name, o => o.MapFrom((i, j, k, z) => i.Name))
            .ForMember(x => x.IsArrayMember, o => o.MapFrom((i, j, k, s) => false));
    }
}
