/*
 * Registers the AutoMapper rules that turn the core value objects for adapters, protocols, nodes,
 * fault ids, parameters and values into the wrapper domain types. All rules are declared in the
 * constructor, so they exist as soon as the profile is built and the mapper configuration is
 * created from it. Simple pairs rely on same-name member matching and list each destination member
 * that is set by hand or left empty. Polymorphic or wrapped sources go through a ConvertUsing
 * method of this class or an Include that sends a more specific source type to its own map. Many
 * maps feed one another: node, value and record maps resolve their nested members through maps
 * declared elsewhere in this constructor.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Collections.Generic;

using AutoMapper;
using ElvaRo.Core.Domain;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.AdapterAggregate;
using ElvaRo.Core.ValueObjects.AdapterAggregate.Vocom2;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate.J1587;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.RoutineAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;
using ElvaRo.Core.ActorModel.Domain.Adapter;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Domain.ValueRecord;

using DomainFaultType=ElvaRo.Core.ValueObjects.FaultAggregate.J1587.J1587FaultType;
using NodeResetType=ElvaRo.Core.ValueObjects.NodeAggregate.NodeResetType;
using ValueType=ElvaRo.Core.ValueObjects.ValueAggregate.ValueType;
using WrapperFaultType=ElvaRo.ApciPlusWrapper.Domain.FaultType;
using PcmdType=ElvaRo.Core.ValueObjects.RoutineAggregate.PcmdType;
using ParameterAccessType=ElvaRo.Core.Domain.ParameterAccessType;
using IAdapter=ElvaRo.Core.ValueObjects.AdapterAggregate.IAdapter;
using IDoipEntityRequestProperties=ElvaRo.Core.ValueObjects.AdapterAggregate.Vocom2.IDoipEntityRequestProperties;
using IGenericRp1210Adapter=ElvaRo.Core.ValueObjects.AdapterAggregate.GenericRp1210.IGenericRp1210Adapter;
using IIso15765Protocol=ElvaRo.Core.ValueObjects.ArchitectureAggregate.IIso15765Protocol;
using IIso13400Protocol=ElvaRo.Core.ValueObjects.ArchitectureAggregate.IIso13400Protocol;
using IProtocol=ElvaRo.Core.ValueObjects.ArchitectureAggregate.IProtocol;
using INodeName=ElvaRo.Core.ValueObjects.NodeAggregate.INodeName;
using IMaximumResetTimes=ElvaRo.Core.ValueObjects.NodeAggregate.IMaximumResetTimes;
using INodeId=ElvaRo.Core.ValueObjects.NodeAggregate.INodeId;
using INode=ElvaRo.Core.ValueObjects.NodeAggregate.INode;
using IParameterId=ElvaRo.Core.ValueObjects.ParameterAggregate.IParameterId;
using DoipEntityRequestProperties = ElvaRo.ApciPlusWrapper.Domain.DoipEntityRequestProperties;
using Iso13400Protocol = ElvaRo.ApciPlusWrapper.Domain.Iso13400Protocol;
using Iso15765Protocol = ElvaRo.ApciPlusWrapper.Domain.Iso15765Protocol;
using MaximumResetTimes = ElvaRo.ApciPlusWrapper.Domain.MaximumResetTimes;
using NodeName = ElvaRo.ApciPlusWrapper.Domain.NodeName;

namespace ElvaRo.Core.ActorModel.Services.Mapper
{
    partial class ValueObjectToApciPlusWrapperProfile: Profile
    {
        
        /// <summary>
        /// Takes the wrapper domain factory and, before returning, registers every map; a mapper
        /// built from this profile gets all of them together.
        /// </summary>
        public ValueObjectToApciPlusWrapperProfile(ApciPlusWrapper.Domain.IDomainFactory domainFactory)
        {
            // Throws ArgumentNullException before any map is registered, so a profile without a
            // factory is never half configured.
            ArgumentNullException.ThrowIfNull(domainFactory);
            // Keeps the factory in the domainFactory field; the map registrations in this
            // constructor do not read it directly.
            this.domainFactory=domainFactory;
            // AdapterProtocols
            //
           this.CreateMap<IDoipEntityRequestProperties, ApciPlusWrapper.Domain.IDoipEntityRequestProperties, DoipEntityRequestProperties>()
                .ForMember(dest => dest.Flags, opt => opt.MapFrom(src => src.Flags))
            ;

            // Any IAdapter is converted by ConvertAdapter instead of member-by-member copying, and
            // the Include ties the IRp1210Adapter destination map declared further down to this
            // base map.
            CreateMap<IAdapter, ApciPlusWrapper.Domain.IAdapter>()
                .Include<IAdapter, ApciPlusWrapper.Domain.IRp1210Adapter>()
                .ConvertUsing(ConvertAdapter)
            ;
            
            // A Vocom2 adapter is built by ConvertVocom2V3, but the Include sends a source whose
            // runtime type is IVocom2AdapterWrapper to the unwrapping map below, which returns its
            // Wrapped object.
            CreateMap<IVocom2Adapter, ApciPlusWrapper.Domain.IVocom2V3>()
                .Include<IVocom2AdapterWrapper, ApciPlusWrapper.Domain.IVocom2V3>()
                .ConvertUsing(ConvertVocom2V3)
            ;
                            
            // Works the same way as the Vocom2 pair: plain generic RP1210 adapters go through
            // ConvertGenericRp1210, while wrapper sources are routed by the Include to the map
            // that returns Wrapped.
            CreateMap<IGenericRp1210Adapter, ApciPlusWrapper.Domain.IGenericRp1210Adapter>()
                .Include<IGenericRp1210AdapterWrapper, ApciPlusWrapper.Domain.IGenericRp1210Adapter>()
                .ConvertUsing(ConvertGenericRp1210)
            ;

            // Returns the wrapped wrapper-domain adapter itself, so nothing is copied or rebuilt
            // for a wrapper source.
            CreateMap<IVocom2AdapterWrapper, ApciPlusWrapper.Domain.IVocom2V3>()
                .ConvertUsing(ctx => ctx.Wrapped)
            ;

            // Like the Vocom2 wrapper map, hands back ctx.Wrapped unchanged.
            CreateMap<IGenericRp1210AdapterWrapper, ApciPlusWrapper.Domain.IGenericRp1210Adapter>()
                .ConvertUsing(ctx => ctx.Wrapped)
            ;

            // Builds the RP1210 destination from any IAdapter through ConvertRp1210Adapter; it is
            // also the derived map that the Include on the base adapter map points to.
            CreateMap<IAdapter, ApciPlusWrapper.Domain.IRp1210Adapter>()
                .ConvertUsing(ConvertRp1210Adapter)
            ;

            // Protocols
            //
            this.CreateMap<IIso15765Protocol, ApciPlusWrapper.Domain.IIso15765Protocol, Iso15765Protocol>();
            // No members are configured, so the J1587 protocol's members are copied by matching
            // names only.
            this.CreateMap<IJ1587Protocol, ISaeJ1587Protocol, SaeJ1587Protocol>();
            // Works like the J1587 protocol map, with members matched by name.
            this.CreateMap<IJ1939Protocol, ISaeJ1939Protocol, SaeJ1939Protocol>();
            // ISO 13400 protocol members are copied by name onto the wrapper Iso13400Protocol
            // named by the alias at the top.
            this.CreateMap<IIso13400Protocol, ApciPlusWrapper.Domain.IIso13400Protocol, Iso13400Protocol>();
            // An IProtocol of unknown concrete type is converted by ConvertProtocol rather than by
            // name matching.
            CreateMap<IProtocol, ApciPlusWrapper.Domain.IProtocol>()
                .ConvertUsing(ConvertProtocol)
            ;
            
            // ChassisId is the chassis identifier's string form from interpolation; Ignore marks
            // MessageData, Exception and Brand as left unset, so AutoMapper configuration
            // validation does not report them as unmapped.
            this.CreateMap<IChassisIdentifier, IChassisIdentification, ChassisIdentification>()
                .ForMember(dest => dest.ChassisId, opt => opt.MapFrom(src => $"{src}"))
                .ForMember(dest => dest.MessageData, opt => opt.Ignore())
                .ForMember(dest => dest.Exception, opt => opt.Ignore())
                .ForMember(dest => dest.Brand, opt => opt.Ignore());

            // Both ChassisId and Vin are filled from the same ChassisIdentifier, so they always
            // carry the same mapped value; the component lists and exceptions stay empty.
            this.CreateMap<IProductIdentifier, ITea2PlusEcuIdentification, Tea2PlusEcuIdentification>()
                .ForMember(dest => dest.ChassisId, opt => opt.MapFrom(src => src.ChassisIdentifier))
                .ForMember(dest => dest.Vin, opt => opt.MapFrom(src => src.ChassisIdentifier))
                .ForMember(dest => dest.Exceptions, opt => opt.Ignore())
                .ForMember(dest => dest.NodeName, opt => opt.Ignore())
                .ForMember(dest => dest.HardwareComponents, opt => opt.Ignore())
                .ForMember(dest => dest.SoftwareComponents, opt => opt.Ignore())
                .ForMember(dest => dest.BuildComponents, opt => opt.Ignore())
                .ForMember(dest => dest.DataComponents, opt => opt.Ignore());


            // Builds a TEA2+ node from an ISO 15765 CAN node: Id comes from PhysicalAddress,
            // IsTea2PlusEcu is always true, and Identification maps the whole source node through
            // the conversion map registered right after this one; parameters, faults, tests and
            // the other runtime data stay unset.
            this.CreateMap<IIso15765CanNode, ITea2PlusNode, Tea2PlusNode>()
                .ForMember(dest => dest.Id, opt => opt.MapFrom(src => src.PhysicalAddress))
                .ForMember(dest => dest.MswPartnumber, opt => opt.MapFrom(src => src.MainSoftware))
                .ForMember(dest => dest.NodeName, opt => opt.MapFrom(src => src.NodeName))
                .ForMember(dest => dest.IsTea2PlusEcu, opt => opt.MapFrom(_ => true))
                .ForMember(dest => dest.Identification, opt => opt.MapFrom(src => src))
                .ForMember(dest => dest.MaximumResetTimes, opt => opt.MapFrom(src => src.MaximumResetTimes))
                .ForMember(dest => dest.Parameters, opt => opt.Ignore())
                .ForMember(dest => dest.Fingerprints, opt => opt.Ignore())
                .ForMember(dest => dest.Faults, opt => opt.Ignore())
                .ForMember(dest => dest.FaultCount, opt => opt.Ignore())
                .ForMember(dest => dest.ParameterContext, opt => opt.Ignore())
                .ForMember(dest => dest.Tests, opt => opt.Ignore())
                .ForMember(dest => dest.Capabilities, opt => opt.Ignore())
                .ForMember(dest => dest.DtcFormat, opt => opt.Ignore())
                .ForMember(dest => dest.DtcStatusAvailabilityMask, opt => opt.Ignore())
                .ForMember(dest => dest.Assembly, opt => opt.Ignore())
                
            ;
            // Supplies the Identification member of the node map above;
            // ConvertIso15765NodeToTea2PlusEcuIdentification builds it from the whole node.
            this.CreateMap<IIso15765CanNode, ITea2PlusEcuIdentification, Tea2PlusEcuIdentification>()
                .ConvertUsing(ConvertIso15765NodeToTea2PlusEcuIdentification)
            ;

            
            // A ushort address becomes a node id through an object initializer, so for example
            // 0x07E0 yields a Tea2PlusNodeId whose PhysicalAddress is 0x07E0.
            this.CreateMap<ushort, ITea2PlusNodeId, Tea2PlusNodeId>()
                .ConvertUsing(src => new Tea2PlusNodeId(){PhysicalAddress=src})
            ;
            // The int form sets PhysicalAddress through member mapping rather than a converter;
            // callers with either integer type get an id with the same address.
            this.CreateMap<int, ITea2PlusNodeId, Tea2PlusNodeId>()
                .ForMember(dest => dest.PhysicalAddress, opt => opt.MapFrom(src => src))
            ;
            // Physical-address node ids carry over their members by name.
            this.CreateMap<IPhysicalAddressNodeId, ITea2PlusNodeId, Tea2PlusNodeId>();

            // A physical-address id has no name parts, so NodeFamily, NodeType and NodePosition
            // are all set to 0.
            this.CreateMap<IPhysicalAddressNodeId, ApciPlusWrapper.Domain.INodeName, NodeName>()
                .ForMember(dest => dest.NodeFamily, opt => opt.MapFrom(_ => 0))
                .ForMember(dest => dest.NodeType, opt => opt.MapFrom(_ => 0))
                .ForMember(dest => dest.NodePosition, opt => opt.MapFrom(_ => 0))
            ;
            // Maps Family, Type and Position onto NodeFamily, NodeType and NodePosition one for
            // one.
            this.CreateMap<INodeName, ApciPlusWrapper.Domain.INodeName, NodeName>()
                .ForMember(dest => dest.NodeFamily, opt => opt.MapFrom(src => src.Family))
                .ForMember(dest => dest.NodeType, opt => opt.MapFrom(src => src.Type))
                .ForMember(dest => dest.NodePosition, opt => opt.MapFrom(src => src.Position))
            ;
            
            // Reset-time limits are copied member by member by name.
            this.CreateMap<IMaximumResetTimes, ApciPlusWrapper.Domain.IMaximumResetTimes, MaximumResetTimes>();


            // A J1587 MID becomes a TEA2 node id whose Mid is the MID's Value.
            this.CreateMap<IMid, ITea2NodeId, Tea2NodeId>()
                .ForMember(dest => dest.Mid, opt => opt.MapFrom(src => src.Value))
            ;
            
            // Lets a MID be used wherever a byte is expected; if Value is wider than a byte, the
            // cast keeps only its low 8 bits in an unchecked context.
            CreateMap<IMid, byte>()
                .ConvertUsing((src,dest,ctx) => (byte)src.Value)
            ;

            // The Include sends an ISO 15765 node id whose runtime type also implements INodeName
            // to the family/type/position map above.
            CreateMap<IIso15765NodeId, ApciPlusWrapper.Domain.INodeName>()
                .Include<INodeName, ApciPlusWrapper.Domain.INodeName>()
            ;
            
            // Node ids of unknown kind go through ConvertNodeId, which picks the destination type.
            CreateMap<INodeId, ApciPlusWrapper.Domain.INodeId>()
                .ConvertUsing(ConvertNodeId)
            ;             
            // PhysicalAddress is ignored here, so an id produced from this pair keeps that
            // property's default value.
            this.CreateMap<IIso15765NodeId, ITea2PlusNodeId, Tea2PlusNodeId>()
                .ForMember(dest => dest.PhysicalAddress, opt => opt.Ignore())
            ;           
            // Builds a TEA2 node from a J1587 node: both Mid and Id come from src.Id, the part
            // numbers come from MainSoftware and DataList through the software-to-string maps
            // below, and Identification is computed by calling ConvertTea2EcuIdentification
            // directly inside the expression.
            this.CreateMap<IJ1587Node, ITea2Node, Tea2Node>()
                .ForMember(dest => dest.Mid, opt => opt.MapFrom(src => src.Id))
                .ForMember(dest => dest.MswPartnumber, opt => opt.MapFrom(src => src.MainSoftware))
                .ForMember(dest => dest.Ds1Partnumber, opt => opt.MapFrom(src => src.DataList))
                .ForMember(dest => dest.Identification, opt => opt.MapFrom(src => ConvertTea2EcuIdentification(src)))
                .ForMember(dest => dest.Id, opt => opt.MapFrom(src => src.Id))
                .ForMember(dest => dest.MidCaption, opt => opt.Ignore())
                .ForMember(dest => dest.Parameters, opt => opt.Ignore())
                .ForMember(dest => dest.Fingerprints, opt => opt.Ignore())
                .ForMember(dest => dest.Faults, opt => opt.Ignore())
                .ForMember(dest => dest.FaultCount, opt => opt.Ignore())
                .ForMember(dest => dest.ParameterContext, opt => opt.Ignore())
            ;

            // A node of any protocol is converted by ConvertNode instead of by name matching.
            CreateMap<INode, ApciPlusWrapper.Domain.INode>()
                .ConvertUsing(ConvertNode)
            ;
            
            // J1587 fault identifiers are turned into FaultId values by ConvertFaultId.
            this.CreateMap<IJ1587FaultIdentifier, ApciPlusWrapper.Domain.IFaultId, ApciPlusWrapper.Domain.FaultId>()
                .ConvertUsing(ConvertFaultId)
            ;
            // Fault types use AutoMapper's built-in enum conversion with no custom rules.
            CreateMap<DomainFaultType, WrapperFaultType>();

            // VehicleAggregate
            //
            
            CreateMap<IReadOnlyList<INode>, ApciPlusWrapper.Domain.IVehicle>()
                .ConvertUsing(ConvertNodeListToVehicle)
            ;
            // Each node list type has its own registration but uses the same converter name, so a
            // J1587-only or CAN-only list is mapped to a vehicle as directly as a mixed INode
            // list.
            CreateMap<IReadOnlyList<IJ1587Node>, ApciPlusWrapper.Domain.IVehicle>()
                .ConvertUsing(ConvertNodeListToVehicle)
            ;
            // Same as the J1587 list map, for ISO 15765 CAN node lists.
            CreateMap<IReadOnlyList<IIso15765CanNode>, ApciPlusWrapper.Domain.IVehicle>()
                .ConvertUsing(ConvertNodeListToVehicle)
            ;
            
            
            // Collapses a software list into one part-number string with
            // ConvertSoftwareListToPartNumber; the node maps use this for MswPartnumber and
            // Ds1Partnumber.
            CreateMap<IReadOnlyList<ISoftware>, string>()
                .ConvertUsing(ConvertSoftwareListToPartNumber)
            ;
            
            // A single software item becomes its part-number string.
            CreateMap<ISoftware, string>()
                .ConvertUsing(ConvertSoftwareToPartNumber)
            ;

            // Reset types are translated by ConvertECUResetSubFunction rather than by enum name or
            // value.
            CreateMap<NodeResetType, ECUResetSubfunction>()
                .ConvertUsing(ConvertECUResetSubFunction)
            ;



            // Fingerprint Aggregate
            //
            CreateMap<string, ITea2Fingerprint>()
                .ConvertUsing(src => new Tea2Fingerprint(src))
            ;   
            // A fingerprint string is passed to the Tea2PlusFingerprint constructor, mirroring the
            // TEA2 fingerprint map above it.
            CreateMap<string, ITea2PlusFingerprint>()
                .ConvertUsing(src => new Tea2PlusFingerprint(src))
            ;
            
            // Programming
            //
            
            
            this.CreateMap<IIso15765NodeProgrammingPackage, ITea2PlusSoftwarePackage, Tea2PlusSoftwarePackage>()
                .ForMember(dest => dest.ProgrammingSpecificationXml, opt => opt.MapFrom(src => src.SoftwarePackageXml))
                .ForMember(dest => dest.Node, opt => opt.MapFrom(src => src.Node))
            ;
            
            // The package holds no bytes: J1587BusNodeWriterActor sets Data from FidoStorage.
            this.CreateMap<IJ1587NodeProgrammingPackage, ITea2SoftwarePackage, Tea2SoftwarePackage>()
                .ForMember(dest => dest.Data, opt => opt.Ignore())
                .ForMember(dest => dest.Node, opt => opt.MapFrom(src => src.Node))
            ;
            
            

            // ParameterAggregate
            //
            CreateMap<KeyValuePair<IParameterId, IValue>, ITea2Parameter>()
                .ConvertUsing(ConvertTea2Parameter)
            ;
            
            // Parameter ids of unknown kind go through ConvertParameterId, which picks the
            // concrete destination type.
            CreateMap<IParameterId, ApciPlusWrapper.Domain.IParameterId>()
                .ConvertUsing(ConvertParameterId)
            ;
            
            // DOID members are copied by name with no configuration.
            this.CreateMap<IDoid, ITea2PlusParameterId, Tea2PlusParameterId>();

            // The Code of a TEA2 parameter id is taken from the PID Number.
            this.CreateMap<IPid, ITea2ParameterId, Tea2ParameterId>()
                .ForMember(dest => dest.Code, opt => opt.MapFrom(src => src.Number))
            ;
            // PPIDs produce the same Tea2ParameterId type as PIDs, so a PID and a PPID with equal
            // Number end up with equal Code.
            this.CreateMap<IPpid, ITea2ParameterId, Tea2ParameterId>()
                .ForMember(dest => dest.Code, opt => opt.MapFrom(src => src.Number))
            ;

            // ValueRecordAggregate
            //

            CreateMap<IValue, IValueRecord>()
                .ConvertUsing(ConvertValueToValueRecord)
            ;




            // Primitive Values
            //
            
            this.CreateMap<string, IPrimitiveValue, PrimitiveValue>()
                .ForMember(dest => dest.Value, opt => opt.MapFrom(src => src))
                .ForMember(dest => dest.FormatProvider, opt => opt.Ignore())
                .ForMember(dest => dest.IsNumericType, opt => opt.Ignore())
                .ForMember(dest => dest.Type, opt => opt.MapFrom(src => src.GetType()))
            ;

            // Type holds the runtime type of the source, here typeof(bool); FormatProvider and
            // IsNumericType are left unset.
            this.CreateMap<bool, IPrimitiveValue, PrimitiveValue>()
                .ForMember(dest => dest.Value, opt => opt.MapFrom(src => src))
                .ForMember(dest => dest.FormatProvider, opt => opt.Ignore())
                .ForMember(dest => dest.IsNumericType, opt => opt.Ignore())
                .ForMember(dest => dest.Type, opt => opt.MapFrom(src => src.GetType()))
            ;

            // Same pattern for long: Value holds the boxed number and Type is typeof(long).
            this.CreateMap<long, IPrimitiveValue, PrimitiveValue>()
                .ForMember(dest => dest.Value, opt => opt.MapFrom(src => src))
                .ForMember(dest => dest.FormatProvider, opt => opt.Ignore())
                .ForMember(dest => dest.IsNumericType, opt => opt.Ignore())
                .ForMember(dest => dest.Type, opt => opt.MapFrom(src => src.GetType()))
            ;

            // Same pattern for int; for example 42 gives Value 42 and Type typeof(int).
            this.CreateMap<int, IPrimitiveValue, PrimitiveValue>()
                .ForMember(dest => dest.Value, opt => opt.MapFrom(src => src))
                .ForMember(dest => dest.FormatProvider, opt => opt.Ignore())
                .ForMember(dest => dest.IsNumericType, opt => opt.Ignore())
                .ForMember(dest => dest.Type, opt => opt.MapFrom(src => src.GetType()))
            ;

            
            
            // Used by the record maps below wherever PrimitiveDataType is mapped from src.Type. In
            // the string record map that follows, MaxBytes is the character count from LINQ Count,
            // so "abc" gives 3, while null, empty or all-whitespace input such as "   " gives 0.
            CreateMap<ValueType, PrimitiveDataType>()
                .ConvertUsing(ConvertValueTypeToPrimitiveDataType)
            ;

            // ScalarRecords
            //
            this.CreateMap<IStringValue, IStringRecord, StringRecord>()
                .ForMember(dest => dest.MaxBytes, opt => opt.MapFrom(src => (string.IsNullOrWhiteSpace(src.Value)) ? 0 : src.Value.Count()))
                .ForMember(dest => dest.PrimitiveDataType, opt => opt.MapFrom(src => src.Type))
                .ForMember(dest => dest.PrimitiveRecordType, opt => opt.MapFrom(src => PrimitiveRecordType.String))
                .ForMember(dest => dest.Value, opt => opt.MapFrom(src => src.Value))
                .ForMember(dest => dest.DataSize, opt => opt.Ignore())
                .ForMember(dest => dest.InputValidation, opt => opt.Ignore())
            ;
            // Boolean records take Value by name matching; PrimitiveRecordType is always Boolean
            // and DataSize is left unset.
            this.CreateMap<IBoolValue, IBoolRecord, BoolRecord>()
                .ForMember(dest => dest.PrimitiveDataType, opt => opt.MapFrom(src => src.Type))
                .ForMember(dest => dest.PrimitiveRecordType, opt => opt.MapFrom(src => PrimitiveRecordType.Boolean))
                .ForMember(dest => dest.DataSize, opt => opt.Ignore())
            ;

            // Blob bytes come from the value's Value, and RecordType is always Blob.
            this.CreateMap<IBlobValue, IBlobRecord, BlobRecord>()
                .ForMember(dest => dest.Bytes, opt => opt.MapFrom(src => src.Value))
                .ForMember(dest => dest.RecordType, opt => opt.MapFrom(src => RecordType.Blob))
                .ForMember(dest => dest.DataSize, opt => opt.Ignore())
            ;
            
            // Only the value, the data type and the record kind are set; captions, identifiers and
            // lookup tables stay empty.
            this.CreateMap<IEnumValue, IEnumRecord, EnumRecord>()
                .ForMember(dest => dest.PrimitiveDataType, opt => opt.MapFrom(src => src.Type))
                .ForMember(dest => dest.PrimitiveRecordType, opt => opt.MapFrom(src => PrimitiveRecordType.Enum))
                .ForMember(dest => dest.DataSize, opt => opt.Ignore())
                .ForMember(dest => dest.Caption, opt => opt.Ignore())
                .ForMember(dest => dest.Identifier, opt => opt.Ignore())
                .ForMember(dest => dest.EnumIdentifierAndCaptions, opt => opt.Ignore())
                .ForMember(dest => dest.EnumValuesByIdentifier, opt => opt.Ignore())
                .ForMember(dest => dest.Name, opt => opt.Ignore())
            ;
            
            // Axis values are converted by ConvertAxisRecord rather than by member mapping.
            this.CreateMap<IAxisValue, IAxisRecord, AxisRecord>()
                .ConvertUsing(ConvertAxisRecord)
            ;

            // Members come from ValueList and Size is its count, so a list of 4 values gives Size
            // 4; AxisParameterCode and DataSize are left unset.
            this.CreateMap<IArrayValue, IArrayRecord, ArrayRecord>()
                .ForMember(dest => dest.Members, opt => opt.MapFrom(src => src.ValueList))
                .ForMember(dest => dest.RecordType, opt => opt.MapFrom(src => RecordType.Array))
                .ForMember(dest => dest.DataSize, opt => opt.Ignore())
                .ForMember(dest => dest.Size, opt => opt.MapFrom(src => src.ValueList.Count))
                .ForMember(dest => dest.AxisParameterCode, opt => opt.Ignore())
            ;
            // Members and Size both come from ValueMap, so a map with 3 entries gives Size 3;
            // BitField and DataSize stay unset.
            this.CreateMap<IBitfieldValue, IBitFieldRecord, BitFieldRecord>()
                .ForMember(dest => dest.Members, opt => opt.MapFrom(src => src.ValueMap))
                .ForMember(dest => dest.RecordType, opt => opt.MapFrom(src => RecordType.BitField))
                .ForMember(dest => dest.DataSize, opt => opt.Ignore())
                .ForMember(dest => dest.BitField, opt => opt.Ignore())
                .ForMember(dest => dest.Size, opt => opt.MapFrom(src => src.ValueMap.Count))
            ;
            
            // A bit-field member made from an int gets only EnumRecord, built from the same int by
            // the int-to-enum map below; start bit, size, caption and identifier stay unset.
            this.CreateMap<int, IBitFieldMemberRecord, BitFieldMemberRecord>()
                .ForMember(dest => dest.EnumRecord, opt => opt.MapFrom(src => src))
                .ForMember(dest => dest.ValueRecord, opt => opt.Ignore())
                .ForMember(dest => dest.ScalarRecord, opt => opt.Ignore())
                .ForMember(dest => dest.Caption, opt => opt.Ignore())
                .ForMember(dest => dest.Identifier, opt => opt.Ignore())
                .ForMember(dest => dest.Caption, opt => opt.Ignore())
                .ForMember(dest => dest.StartBit, opt => opt.Ignore())
                .ForMember(dest => dest.Size, opt => opt.Ignore())
            ;
            // An int becomes an enum record typed sInt32 with the int as Value; for example 5
            // gives Value 5, PrimitiveDataType sInt32 and PrimitiveRecordType Enum.
            this.CreateMap<int, IEnumRecord, EnumRecord>()
                .ForMember(dest => dest.Value, opt => opt.MapFrom(src => src))
                .ForMember(dest => dest.PrimitiveDataType, opt => opt.MapFrom(_ => PrimitiveDataType.sInt32))
                .ForMember(dest => dest.PrimitiveRecordType, opt => opt.MapFrom(_ => PrimitiveRecordType.Enum))
                .ForMember(dest => dest.DataSize, opt => opt.Ignore())
                .ForMember(dest => dest.Caption, opt => opt.Ignore())
                .ForMember(dest => dest.Identifier, opt => opt.Ignore())
                .ForMember(dest => dest.EnumValuesByIdentifier, opt => opt.Ignore())
                .ForMember(dest => dest.EnumIdentifierAndCaptions, opt => opt.Ignore())
                .ForMember(dest => dest.Name, opt => opt.Ignore())
            ;

            // Matrix values are converted by ConvertMatrixDimension.
            CreateMap<IMatrixValue, IMatrixRecord>()
                .ConvertUsing(ConvertMatrixDimension)
            ;                        

            // Members come from ValueMap through the dictionary map that follows, and Count is
            // ValueMap.Count.
            this.CreateMap<IStructValue, IStructRecord, StructRecord>()
                .ForMember(dest => dest.Members, opt => opt.MapFrom(src => src.ValueMap))
                .ForMember(dest => dest.RecordType, opt => opt.MapFrom(src => RecordType.Struct))
                .ForMember(dest => dest.DataSize, opt => opt.Ignore())
                .ForMember(dest => dest.Count, opt => opt.MapFrom(src => src.ValueMap.Count))
            ;

            // Converts a whole name-to-value dictionary into struct member records in one step,
            // through ConvertValueToStructMemberRecord.
            CreateMap<IReadOnlyDictionary<string, IValue>,IReadOnlyDictionary< string,IStructMemberRecord>>()
                .ConvertUsing(ConvertValueToStructMemberRecord)
            ;
            
            // ValueRecord maps the whole value through the IValue-to-IValueRecord map, which uses
            // ConvertValueToValueRecord, so nested structs and arrays go through the same path.
            this.CreateMap<IValue, IStructMemberRecord, StructMemberRecord>()
                .ForMember(dest => dest.ValueRecord, opt => opt.MapFrom(src => src))
                .ForMember(dest => dest.Caption, opt => opt.Ignore())
                .ForMember(dest => dest.Identifier, opt => opt.Ignore())
            ;

            // VocomRp1210Adapter
            //
            
            CreateMap<PcmdType, ApciPlusWrapper.Domain.PcmdType>();

            // Access types use AutoMapper's built-in enum conversion, like the PcmdType map just
            // above.
            CreateMap<ParameterAccessType, ApciPlusWrapper.Domain.ParameterAccessType>();
            
            // A list-parameters result is turned into the wrapper parameter type by
            // ConvertFromListParametersResultToParameterList.
            CreateMap<IListParametersResult, ApciPlusWrapper.Domain.IParameter>()
                .ConvertUsing(ConvertFromListParametersResultToParameterList)
            ;

        }
    }
}
