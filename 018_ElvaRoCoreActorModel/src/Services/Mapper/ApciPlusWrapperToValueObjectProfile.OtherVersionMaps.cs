/*
 * Registers AutoMapper maps that turn wrapper results (connection architectures, Tea2 and Tea2Plus
 * nodes and identifications, parameters, value records and command responses) into core value
 * objects and result types. The connect map at the top splits an architecture result into
 * per-protocol connection lists, and each element goes through its own per-protocol map; those
 * maps nest into one another, so a J1939 entry carries an ISO 15765 entry, which carries an ISO
 * 13400 entry. Maps find each other by source and destination type when a mapping runs, so their
 * order in the constructor does not matter. Most response maps carry ExceptionBase across.
 */
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using ElvaRo.ApciPlusWrapper.Commands.FaultClearing;
using ElvaRo.ApciPlusWrapper.Commands.FaultClearing.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.FaultClearing.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.OnVehicleTest.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.OnVehicleTestRun.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.SessionPump.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.SoftwareDownload.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.SoftwareDownload.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.Traffic.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.VehicleFaultClearing.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Domain.ValueRecord;
using ElvaRo.ApciPlusWrapper.Exceptions;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Services.Mapper;

internal partial class ApciPlusWrapperToValueObjectProfile : Profile
{
    /// <summary>
    /// AutoMapper runs this constructor when the profile is added to a mapper configuration; each
    /// CreateMap call only records a rule, and no mapping happens here.
    /// </summary>
    public ApciPlusWrapperToValueObjectProfile()
    {
        // AllConnectionInformations joins the protocol lists in a fixed order: ISO 15765, then
        // J1587, then J1939, then ISO 13400. Wrapping Iso13400Architecture in an array and
        // applying OfType drops it when it is null, so it adds zero or one entry. Cast, by
        // contrast, requires every list element to be an IConnectionInformation. For example, two
        // ISO 15765 entries, one J1587 entry, no J1939 entries and a null ISO 13400 architecture
        // give a list of three.
        CreateMap<IArchitectureResults, ConnectResult>()
            .ForMember(x => x.Iso15765ConnectionInformations, opt =>
                opt.MapFrom<IReadOnlyList<IIso15765ConnectionInformation>>(x => x.Iso15765CanArchitectures))
            .ForMember(x => x.J1587ConnectionInformations, opt =>
                opt.MapFrom<IReadOnlyList<IJ1587ConnectionInformation>>(x => x.J1587Architectures))
            .ForMember(x => x.J1939ConnectionInformations, opt =>
                opt.MapFrom<IReadOnlyList<IJ1939ConnectionInformation>>(x => x.J1939Architectures))
            .ForMember(x => x.Iso13400ConnectionInformations, opt =>
                opt.MapFrom<IIso13400ConnectionInformation>(x => x.Iso13400Architecture))
            .ForMember(x => x.VariantCode, opt => opt.MapFrom(r => r.VariantCode))
            .ForMember(x => x.AllConnectionInformations, opt =>
                opt.MapFrom<IReadOnlyList<IConnectionInformation>>(x => x.Iso15765CanArchitectures.Cast<IConnectionInformation>()
                    .Concat(x.J1587Architectures.Cast<IConnectionInformation>())
                    .Concat(x.J1939Architectures.Cast<IConnectionInformation>())
                    .Concat(new object[] { x.Iso13400Architecture }.OfType<IConnectionInformation>())
                    .ToList()))
            .ForMember(x => x.ExceptionBase, opt =>
                opt.MapFrom<ExceptionBase>(r => r.ExceptionBase));

        // Iso13400ConnectionInformation is filled through the IIso13400Result map below, so one
        // ISO 15765 entry may carry a nested ISO 13400 entry.
        CreateMap<IIso15765Result, Iso15765CanConnectionInformation>()
            .ForMember(x => x.ChannelNumbers, opt => opt.MapFrom<IReadOnlyList<uint>>(x => x.ChannelNumbers))
            .ForMember(x => x.ConnectionMode, opt => opt.MapFrom<IConnectionMode>(r => r.ConnectionMode))
            .ForMember(x => x.ConnectionParameter, opt => opt.MapFrom(r => r.ConnectionParameter))
            .ForMember(x => x.Protocol, opt => opt.MapFrom<IProtocol>(r => r.Protocol))
            .ForMember(x => x.Enabled, opt => opt.MapFrom(r => r.Enabled))
            .ForMember(x => x.InternetConnectivityType, opt =>
                opt.MapFrom<InternetConnectivityType>(x => x.InternetConnectivityType))
            .ForMember(x => x.Iso13400ConnectionInformation, opt => opt.MapFrom<IIso13400ConnectionInformation>(r => r.Iso13400Result));

        // ConvertUsing replaces member matching with this one choice. When InPhase is true,
        // Physical becomes the uint; otherwise Functional does. Each goes through context.Mapper,
        // so its type needs its own route to uint.
        CreateMap<ICanIdResult, uint>()
            .ConvertUsing((sourceMember, _, context) =>
                sourceMember.InPhase
                    ? context.Mapper.Map<uint>(sourceMember.Physical)
                    : context.Mapper.Map<uint>(sourceMember.Functional));

        // Only these members are set explicitly; any other J1587ConnectionInformation member is
        // left to AutoMapper's name matching.
        CreateMap<IJ1587Result, J1587ConnectionInformation>()
            .ForMember(x => x.ConnectionMode, opt => opt.MapFrom<IConnectionMode>(r => r.ConnectionMode))
            .ForMember(x => x.Protocol, opt => opt.MapFrom<IProtocol>(r => r.Protocol))
            .ForMember(x => x.InternetConnectivityType, opt => opt.MapFrom<InternetConnectivityType>(
                x => x.InternetConnectivityType))
            .ForMember(x => x.Enabled, opt => opt.MapFrom(r => r.Enabled));

        // Iso15765ConnectionInformation comes from the member named Iso15675Result, mapped through
        // the IIso15765Result map above, which also fills its own ISO 13400 part.
        CreateMap<IJ1939Result, J1939ConnectionInformation>()
            .ForMember(x => x.ConnectionInformation, opt => opt.MapFrom(r => r.ConnectionInformation))
            .ForMember(x => x.ConnectionMode, opt => opt.MapFrom<IConnectionMode>(r => r.ConnectionMode))
            .ForMember(x => x.Iso15765ConnectionInformation, opt => opt.MapFrom<IIso15765CanConnectionInformation>(x => x.Iso15675Result))
            .ForMember(x => x.Protocol, opt => opt.MapFrom<IProtocol>(r => r.Protocol))
            .ForMember(x => x.InternetConnectivityType, opt =>
                opt.MapFrom<InternetConnectivityType>(x => x.InternetConnectivityType));

        // The innermost connection map; it is reached from both the connect map and the ISO 15765
        // map.
        CreateMap<IIso13400Result, Iso13400ConnectionInformation>()
            .ForMember(x => x.EthernetType, opt => opt.MapFrom<EthernetType>(r => r.EthernetType))
            .ForMember(x => x.Protocol, opt => opt.MapFrom<IProtocol>(r => r.Protocol))
            .ForMember(x => x.ConnectionMode, opt => opt.MapFrom<IConnectionMode>(r => r.ConnectionMode))
            .ForMember(x => x.InternetConnectivityType, opt => opt.MapFrom<InternetConnectivityType>(x => x.InternetConnectivityType))
            .ForMember(x => x.ConnectionParameter, opt => opt.MapFrom(r => r.ConnectionParameter));

        // Software feeds both Software and InstalledSoftware, and Softwares feeds both Softwares
        // and InstalledSoftwares, so a mapped node reports the same data as known and installed.
        // ServerNodeId also goes through the ITea2PlusNodeId-style conversion only if its type
        // matches that map.
        CreateMap<ITea2PlusNode, Iso15765CanNode>()
            .ForMember(x => x.Iso15765NodeId, opt => opt.MapFrom<IIso15765NodeId>(r => r.ServerNodeId))
            .ForMember(x => x.NodeName, opt => opt.MapFrom<ElvaRo.Core.ValueObjects.NodeAggregate.INodeName>(r => r.NodeName))
            .ForMember(x => x.MaximumResetTimes, opt => opt.MapFrom(r => r.MaximumResetTimes))
            .ForMember(x => x.MaximumDiagnosticTryout, opt => opt.MapFrom(r => r.MaximumDiagnosticTryout))
            .ForMember(x => x.Software, opt => opt.MapFrom(r => r.Software))
            .ForMember(x => x.Hardware, opt => opt.MapFrom(r => r.Hardware))
            .ForMember(x => x.Softwares, opt => opt.MapFrom<IReadOnlyList<ISoftware>>(r => r.Softwares))
            .ForMember(x => x.Hardwares, opt => opt.MapFrom<IReadOnlyList<IHardware>>(r => r.Hardwares))
            .ForMember(x => x.ProductIdentifier, opt => opt.MapFrom<IProductIdentifier>(r => r.Iso15765EcuIdentification))
            .ForMember(x => x.InstalledSoftware, opt => opt.MapFrom<ISoftware>(r => r.Software))
            .ForMember(x => x.InstalledSoftwares, opt => opt.MapFrom<IReadOnlyList<ISoftware>>(r => r.Softwares))
            .ForMember(x => x.IsDiagnosisPossible, opt => opt.MapFrom(r => r.IsDiagnosisPossible))
            .ForMember(x => x.IsIdentificationPossible, opt => opt.MapFrom(r => r.IsIdentificationPossible))
            .ForMember(x => x.ConnectionInformation, opt => opt.MapFrom<IIso15765CanConnectionInformation>(r => r.CanConnectionInformation));
        
        // Renames the wrapper's RX and TX message ids to the core's Receive and Transfer names;
        // FunctionalMessageId keeps its name.
        CreateMap<ElvaRo.ApciPlusWrapper.Domain.INodeName, NodeName>()
            .ForMember(x => x.ReceiveMessageId, opt => opt.MapFrom(r => r.RXMessageId))
            .ForMember(x => x.TransferMessageId, opt => opt.MapFrom(r => r.TXMessageId))
            .ForMember(x => x.FunctionalMessageId, opt => opt.MapFrom(r => r.FunctionalMessageId));

        // Unlike the Tea2 identification map below, this map copies VariantCode.
        CreateMap<ITea2PlusEcuIdentification, ProductIdentifier>()
            .ForMember(x => x.Name, opt => opt.MapFrom(r => r.Name))
            .ForMember(x => x.VariantCode, opt => opt.MapFrom(r => r.VariantCode))
            .ForMember(x => x.ChassisIdentifier, opt => opt.MapFrom<IChassisIdentifier>(r => r.ChassisIdentifier));

        // The node id becomes a Mid by choice: when IsIso15765 is true, the result is
        // ClientNodeId; otherwise it is ReferenceNodeId. The chosen value is returned directly,
        // with no further mapping.
        CreateMap<ITea2NodeId, Mid>()
            .ConvertUsing((sourceMember, _, _) => sourceMember.IsIso15765
                ? sourceMember.ClientNodeId
                : sourceMember.ReferenceNodeId);

        // Returns ServerNodeId unchanged as the ISO 15765 node id and ignores any other member of
        // the source.
        CreateMap<ITea2PlusNodeId, IIso15765NodeId>()
            .ConvertUsing((sourceMember, _, _) => sourceMember.ServerNodeId);

        // As in the Tea2Plus node map, the installed software members repeat the plain software
        // members. Mid is filled from ReferenceNodeId, never from ClientNodeId; the IsIso15765
        // choice applies only where an ITea2NodeId is mapped to Mid.
        CreateMap<ITea2Node, J1587Node>()
            .ForMember(x => x.Software, opt => opt.MapFrom(r => r.Software))
            .ForMember(x => x.Softwares, opt => opt.MapFrom<IReadOnlyList<ISoftware>>(r => r.Softwares))
            .ForMember(x => x.InstalledSoftwares, opt => opt.MapFrom<IReadOnlyList<ISoftware>>(r => r.Softwares))
            .ForMember(x => x.InstalledSoftware, opt => opt.MapFrom<ISoftware>(r => r.Software))
            .ForMember(x => x.Hardwares, opt => opt.MapFrom<IReadOnlyList<IHardware>>(r => r.Hardwares))
            .ForMember(x => x.Hardware, opt => opt.MapFrom(r => r.Hardware))
            .ForMember(x => x.Mid, opt => opt.MapFrom<IMid>(r => r.ReferenceNodeId))
            .ForMember(x => x.ProductIdentifier, opt => opt.MapFrom<IProductIdentifier>(r => r.Iso15765EcuIdentification))
            .ForMember(x => x.ConnectionInformation, opt => opt.MapFrom<IJ1587ConnectionInformation>(r => r.J1587Result));

        // VariantCode is ignored, so a ProductIdentifier built from a Tea2 identification keeps
        // whatever value the destination gets on construction.
        CreateMap<ITea2EcuIdentification, ProductIdentifier>()
            .ForMember(x => x.VariantCode, opt => opt.Ignore())
            .ForMember(x => x.Name, opt => opt.MapFrom(r => r.Name))
            .ForMember(x => x.ChassisIdentifier, opt => opt.MapFrom<IChassisIdentifier>(r => r.ChassisIdentifier));

        // A bare byte becomes a Mid whose NumericalIdentifier equals it; a byte of 42, for
        // example, gives NumericalIdentifier 42.
        CreateMap<byte, Mid>()
            .ForMember(x => x.NumericalIdentifier, opt => opt.MapFrom((sourceMember, _) => sourceMember));

        // Copies the component's two identifiers into Hardware.
        CreateMap<IComponent, Hardware>()
            .ForMember(x => x.Identifier, opt => opt.MapFrom(r => r.Identifier))
            .ForMember(x => x.TargetIdentifier, opt => opt.MapFrom(r => r.TargetIdentifier));

        // The Tea2 routine response sets only ExceptionBase and B1SignalValue; B7SignalValue is
        // left to name matching.
        CreateMap<ITea2OnVehicleTestResponse, ExecuteRoutineResult>()
            .ForMember(x => x.ExceptionBase, opt => opt.MapFrom<ExceptionBase>(r => r.ExceptionBase))
            .ForMember(x => x.B1SignalValue, opt => opt.MapFrom<IValue>(x => x.B1SignalValue));
        // The Tea2Plus run response targets the same ExecuteRoutineResult and also sets
        // B7SignalValue as a nullable byte, so an absent B7 value stays null.
        CreateMap<Tea2PlusOnVehicleTestRunResponse, ExecuteRoutineResult>()
            .ForMember(x => x.B1SignalValue, opt => opt.MapFrom<IValue>(x => x.B1SignalValue))
            .ForMember(x => x.B7SignalValue, opt => opt.MapFrom<byte?>(x => x.B7SignalValue))
            .ForMember(x => x.ExceptionBase, opt => opt.MapFrom<ExceptionBase>(r => r.ExceptionBase));

        // Carries across only the exception of a session-pump response.
        CreateMap<ITea2PlusSessionPumpResponse, ExecuteSessionPumpResult>()
            .ForMember(x => x.ExceptionBase, opt => opt.MapFrom<ExceptionBase>(r => r.ExceptionBase));

        // Id comes from ParameterId, and each list output is mapped element by element into the
        // core list type.
        CreateMap<ElvaRo.ApciPlusWrapper.Domain.IParameter, Parameter>()
            .ForMember(x => x.ListParameterOutput, opt => opt.MapFrom<IReadOnlyList<IListParameterOutput>>(r => r.ListParameterOutput))
            .ForMember(x => x.Id, opt => opt.MapFrom<ElvaRo.Core.ValueObjects.ParameterAggregate.IParameterId>(r => r.ParameterId));

        // The same source object is mapped twice: once as a whole into the Parameter member, and
        // once for NodeId, which reads ParameterId.NodeId.ClientNodeId.
        CreateMap<ElvaRo.ApciPlusWrapper.Domain.IParameter, ListParametersResult>()
            .ForMember(x => x.Parameter, opt => opt.MapFrom<ElvaRo.Core.ValueObjects.ParameterAggregate.IParameter>(r => r))
            .ForMember(x => x.NodeId, opt => opt.MapFrom<uint>(r => r.ParameterId.NodeId.ClientNodeId))
            .ForMember(x => x.ExceptionBase, opt => opt.MapFrom<ExceptionBase>(r => r.ExceptionBase));

        // Each scalar record map moves the record's typed payload into the value object's Value
        // member.
        CreateMap<IBoolRecord, BoolValue>()
            .ForMember(x => x.Value, opt => opt.MapFrom(item => item.BoolValue));

        CreateMap<IBlobRecord, BlobValue>()
            .ForMember(x => x.Value, opt => opt.MapFrom(r => r.BlobValue));

        CreateMap<IEnumRecord, EnumValue>()
            .ForMember(x => x.Value, opt => opt.MapFrom(r => r.EnumValue));

        // Axis and array records map each element of Values to an IValue, so their element records
        // go through these same value maps.
        CreateMap<IAxisRecord, AxisValue>()
            .ForMember(x => x.Values, opt => opt.MapFrom<IReadOnlyList<IValue>>(r => r.Values));

        CreateMap<IArrayRecord, ArrayValue>()
            .ForMember(x => x.Values, opt => opt.MapFrom<IReadOnlyList<IValue>>(r => r.Values));

        // Carries the bitfield's name-to-int dictionary over as a read-only dictionary.
        CreateMap<IBitFieldRecord, BitfieldValue>()
            .ForMember(x => x.Value, opt => opt.MapFrom<IReadOnlyDictionary<string, int>>(r => r.BitfieldValue));

        // Leaf matrix dimensions and the dimension records in the next map both produce
        // MatrixValue, so every level of a matrix uses one destination type.
        CreateMap<IMatrixDimensionLeafRecord, MatrixValue>()
            .ForMember(x => x.Values, opt => opt.MapFrom<IReadOnlyList<IValue>>(r => r.Values));
        
        CreateMap<IMatrixDimensionRecord, MatrixValue>()
            .ForMember(x => x.Values, opt => opt.MapFrom<IReadOnlyList<IValue>>(r => r.Values));

        // Each struct member record is unwrapped to its inner Value before mapping, so Members
        // holds values rather than member records. ToDictionary throws ArgumentException if a key
        // repeats.
        CreateMap<IStructRecord, StructValue>()
            .ForMember(x => x.Members, opt =>
                opt.MapFrom<IReadOnlyDictionary<string, IValue>>(r =>
                    r.StructMembers.ToDictionary(item => item.Key, item => item.Value.Value)));
        
        // Keeps the key and maps the member record's inner Value to an IValue through
        // context.Mapper. For example, the pair ("Speed", member holding a bool record) becomes
        // ("Speed", BoolValue).
        CreateMap<KeyValuePair<string, IStructMemberRecord>, KeyValuePair<string, IValue>>()
            .ConvertUsing((sourceMember, _, context) =>
                new KeyValuePair<string, IValue>(sourceMember.Key, context.Mapper.Map<IValue>(sourceMember.Value.Value)));
        
        // Result comes from ProgrammingResult; the J1587 counterpart below has no such member
        // mapping.
        CreateMap<ITea2PlusSoftwareDownloadResponse, Iso15765WriteNodeResult>()
            .ForMember(x => x.ExceptionBase, opt => opt.MapFrom<ExceptionBase>(r => r.ExceptionBase))
            .ForMember(x => x.Result, opt => opt.MapFrom<IProgrammingResult>(r => r.ProgrammingResult));

        // A Tea2 download response carries only its exception into the J1587 write result.
        CreateMap<ITea2SoftwareDownloadResponse, J1587WriteNodeResult>()
            .ForMember(x => x.ExceptionBase, opt => opt.MapFrom<ExceptionBase>(r => r.ExceptionBase));
        
        // Carries only the exception of a traffic request response.
        CreateMap<ITea2TrafficRequestResponse, TrafficRequestResult>()
            .ForMember(x => x.ExceptionBase, opt => opt.MapFrom<ExceptionBase>(r => r.ExceptionBase));

        // This map targets the IClearFaultResult interface, while the three versioned maps below
        // all target the concrete ClearFaultResult.
        CreateMap<IFaultClearingResponse, IClearFaultResult>()
            .ForMember(x => x.ExceptionBase, opt => opt.MapFrom<ExceptionBase>(r => r.ExceptionBase));

        // Tea2, Tea2Plus and vehicle fault-clearing responses all reduce to one ClearFaultResult
        // that carries only ExceptionBase explicitly.
        CreateMap<ITea2FaultClearingResponse, ClearFaultResult>()
            .ForMember(x => x.ExceptionBase, opt => opt.MapFrom<ExceptionBase>(r => r.ExceptionBase));

        CreateMap<ITea2PlusFaultClearingResponse, ClearFaultResult>()
            .ForMember(x => x.ExceptionBase, opt => opt.MapFrom<ExceptionBase>(r => r.ExceptionBase));

        CreateMap<ITea2PlusVehicleFaultClearingResponse, ClearFaultResult>()
            .ForMember(x => x.ExceptionBase, opt => opt.MapFrom<ExceptionBase>(r => r.ExceptionBase));
    }
}
