// The constructor of CoreToFacadeProfile: it registers the core-to-facade maps that the
// facade services ask for (ProdComService.CreateObservable maps every core result to its response),
// through the converters that the other pieces hold.
using AutoMapper;
using Dordera.ProdCom.Types.Model.Connection;
using Dordera.ProdCom.Types.Model.Error;
using Dordera.ProdCom.Types.Model.Fault;
using Dordera.ProdCom.Types.Model.Node;
using Dordera.ProdCom.Types.Model.Parameter;
using Dordera.ProdCom.Types.Services.ProductService;
using ElvaRo.Core.Interfaces.Results;
using CoreNode = ElvaRo.Core.ValueObjects.NodeAggregate;
using CoreParameter = ElvaRo.Core.ValueObjects.ParameterAggregate;
using CoreValue = ElvaRo.Core.ValueObjects.ValueAggregate;
using FacadeValue = Dordera.ProdCom.Types.Model.Value;
using CoreFault = ElvaRo.Core.ValueObjects.FaultAggregate;
using CoreArchitecture = ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ProdComConnectionStatus = ElvaRo.Core.ValueObjects.ProdComAggregate.ConnectionStatus;
using ProdComPackageState = ElvaRo.Core.ValueObjects.PackageAggregate.PackageState;
using PackageState = Dordera.ProdCom.Types.Model.Package.PackageState;
using CorePackage = ElvaRo.Core.ValueObjects.PackageAggregate;
using Package = Dordera.ProdCom.Types.Model.Package;
using VehicleUpdate = Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate;
using CertificateHandler = Dordera.ProdCom.Types.Model.Sovd.CertificateHandler;

namespace ElvaRo.Facade.Services.Mapper;

internal partial class CoreToFacadeProfile
{
    /// <summary>
    /// AutoMapper profiles register their maps in the constructor. Each map here serves a facade
    /// Map call or a nested member, and a type pair with no map fails when it is mapped.
    /// </summary>
    public CoreToFacadeProfile()
    {
        #region Results that carry progress only

        // Connect, Disconnect, ExecuteSessionPump, ClearFaults, ResetNodes, SetNodeNormalMode,
        // SetBroadcast, TransferFiles and ForceCsr answer with their progress alone.
        CreateMap<IResult, IResponse>()
            .ConvertUsing(src => new ProgressResponse { Progress = src.Progress });

        #endregion

        #region Connection

        CreateMap<ProdComConnectionStatus, ConnectionStatus>()
            .ConvertUsing(ConvertConnectionStatus);

        // ConnectionStatus goes through ctx.Mapper, so it depends on the ProdComConnectionStatus
        // map above.
        CreateMap<IMonitorConnectionResult, IMonitorConnectionResponse>()
            .ConvertUsing((src, dest, ctx) => new MonitorConnectionResponse
            {
                Progress = src.Progress,
                MonitorConnectionReadout = new MonitorConnectionReadout
                {
                    ConnectionStatus = ctx.Mapper.Map<ConnectionStatus>(src.ConnectionStatus)
                }
            });

        // The base interface goes through ConvertConnectionInformation. The four maps below cover
        // the CAN, SOVD, J1587 and J1939 kinds.
        CreateMap<CoreArchitecture.IConnectionInformation, IConnectionSpeed>()
            .ConvertUsing(ConvertConnectionInformation);

        // CAN and SOVD both become the ISO 14229 speed type. Only the CAN source has CanIds; the
        // SOVD map leaves CanIdList unset.
        this.CreateMap<CoreArchitecture.IIso15765CanConnectionInformation, IIso14229ConnectionSpeed, Iso14229ConnectionSpeed>()
            .ForMember(dest => dest.CanIdList, opt => opt.MapFrom(src => src.CanIds));

        this.CreateMap<CoreArchitecture.ISovdConnectionInformation, IIso14229ConnectionSpeed, Iso14229ConnectionSpeed>()
            .ForMember(dest => dest.CanIdList, opt => opt.Ignore());

        this.CreateMap<CoreArchitecture.IJ1587ConnectionInformation, IJ1587ConnectionSpeed, J1587ConnectionSpeed>();

        this.CreateMap<CoreArchitecture.IJ1939ConnectionInformation, IJ1939ConnectionSpeed, J1939ConnectionSpeed>();

        #endregion

        #region Product and nodes

        // ProductInformation becomes the readout through the next map, where ChassisId fills
        // ChassisIdentifier.
        this.CreateMap<IIdentifyProductResult, IIdentifyProductResponse, IdentifyProductResponse>()
            .ForMember(dest => dest.IdentifyProductReadout, opt => opt.MapFrom(src => src.ProductInformation));

        this.CreateMap<ElvaRo.Core.ValueObjects.ProductAggregate.IProductInformation, Dordera.ProdCom.Types.Model.Product.IIdentifyProductReadout, Dordera.ProdCom.Types.Model.Product.IdentifyProductReadout>()
            .ForMember(dest => dest.ChassisIdentifier, opt => opt.MapFrom(src => src.ChassisId));

        this.CreateMap<ElvaRo.Core.ValueObjects.ProductAggregate.IInconsistentProductInformation, Dordera.ProdCom.Types.Model.Product.IInconsistentProductInformation, Dordera.ProdCom.Types.Model.Product.InconsistentProductInformation>();

        this.CreateMap<CoreNode.IChassisIdentifier, IChassisIdentifier, ChassisIdentifier>();

        this.CreateMap<CoreNode.IProductIdentifier, IProductIdentifier, ProductIdentifier>();

        this.CreateMap<IListNodesResult, INodeResponse, NodeResponse>()
            .ConvertUsing(ConvertListNodesResult);

        // A node list is sent as separate NodeResponse items. A node fills Node with no progress.
        CreateMap<CoreNode.INode, NodeResponse>()
            .ForMember(dest => dest.Node, opt => opt.MapFrom(src => src))
            .ForMember(dest => dest.Progress, opt => opt.Ignore());

        // A bare uint fills Progress with no node.
        CreateMap<uint, NodeResponse>()
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(src => src))
            .ForMember(dest => dest.Node, opt => opt.Ignore());

        CreateMap<CoreNode.INode, INode>()
            .ConvertUsing(ConvertNode);

        // CAN and SOVD nodes both become Iso14229Node. In all four node maps, Id fills
        // NodeIdentifier.
        CreateMap<CoreNode.IIso15765CanNode, Iso14229Node>()
            .ForMember(dest => dest.NodeIdentifier, opt => opt.MapFrom(src => src.Id));

        CreateMap<CoreNode.IIso15765SovdNode, Iso14229Node>()
            .ForMember(dest => dest.NodeIdentifier, opt => opt.MapFrom(src => src.Id));

        CreateMap<CoreNode.IJ1587Node, J1587Node>()
            .ForMember(dest => dest.NodeIdentifier, opt => opt.MapFrom(src => src.Id));

        CreateMap<CoreNode.IJ1939Node, J1939Node>()
            .ForMember(dest => dest.NodeIdentifier, opt => opt.MapFrom(src => src.Id));

        CreateMap<CoreNode.INodeId, INodeIdentifier>()
            .ConvertUsing(ConvertToNodeIdentifier);

        this.CreateMap<CoreNode.IIso15765NodeId, IIso14229NodeIdentifier, Iso14229NodeIdentifier>()
            .ConvertUsing(ConvertIso15765NodeIdToIso14229NodeIdentifier);

        this.CreateMap<CoreNode.INodeName, INodeName, NodeName>();

        // A J1587 node id is a MID; its Value fills Mid.
        this.CreateMap<CoreNode.IMid, IJ1587NodeIdentifier, J1587NodeIdentifier>()
            .ForMember(dest => dest.Mid, opt => opt.MapFrom(src => src.Value));

        this.CreateMap<CoreNode.IJ1939NodeId, IJ1939NodeIdentifier, J1939NodeIdentifier>();

        this.CreateMap<CoreNode.ISoftware, ISoftware, Software>()
            .ConvertUsing(ConvertSoftware);

        this.CreateMap<CoreNode.IHardware, IHardware, Hardware>()
            .ConvertUsing(ConvertHardware);

        #endregion

        #region Parameters

        this.CreateMap<IListParametersResult, IParameterResponse, ParameterResponse>()
            .ConvertUsing(ConvertListParametersResultToParameterResponse);

        this.CreateMap<IMonitorParametersResult, IParameterResponse, ParameterResponse>()
            .ConvertUsing(ConvertMonitorParameterResultToParameterResponse);

        // Id and ParameterValues fill the identifier and value list. This map leaves ReadoutError
        // unset.
        this.CreateMap<CoreParameter.IParameter, IParameterReadout, ParameterReadout>()
            .ForMember(dest => dest.ParameterIdentifier, opt => opt.MapFrom(src => src.Id))
            .ForMember(dest => dest.ValueList, opt => opt.MapFrom(src => src.ParameterValues))
            .ForMember(dest => dest.ReadoutError, opt => opt.Ignore());

        this.CreateMap<CoreParameter.IListParameterOutput, INodeValueParameterReadout, NodeValueParameterReadout>()
            .ConvertUsing(ConvertListParameterOutputToNodeValueParameterReadout);

        CreateMap<CoreParameter.IParameterId, IParameterIdentifier>()
            .ConvertUsing(ConvertParameterIdToParameterIdentifier);

        this.CreateMap<CoreParameter.IDoid, ICodeParameterIdentifier, CodeParameterIdentifier>();

        this.CreateMap<CoreParameter.IPid, IPidParameterIdentifier, PidParameterIdentifier>();

        this.CreateMap<CoreParameter.IPpid, IPpidParameterIdentifier, PpidParameterIdentifier>();

        // A PGN's Number fills Pgn. The other identifier kinds map by matching member names.
        this.CreateMap<CoreParameter.IPgn, IPgnParameterIdentifier, PgnParameterIdentifier>()
            .ForMember(dest => dest.Pgn, opt => opt.MapFrom(src => src.Number));

        this.CreateMap<IWriteParametersResult, IWriteParameterResponse, WriteParameterResponse>()
            .ConvertUsing(ConvertWriteParametersResultToWriteParameterResponse);

        this.CreateMap<IControlParametersResult, IControlParameterResponse, ControlParameterResponse>()
            .ConvertUsing(ConvertControlParametersResultToControlParameterResponse);

        this.CreateMap<IControlParametersResult, IControlParameterReadout, ControlParameterReadout>()
            .ConvertUsing(ConvertControlParametersResultToControlParameterReadout);

        CreateMap<CoreValue.IValue, FacadeValue.IValue>()
            .ConvertUsing(ConvertValueToValue);

        // String values go through their own converter rather than member matching.
        this.CreateMap<CoreValue.IStringValue, FacadeValue.IStringValue, FacadeValue.StringValue>()
            .ConvertUsing(ConvertStringValue);

        // Each value kind has its own map, which ConvertValueToValue picks by the runtime kind.
        this.CreateMap<CoreValue.IBoolValue, FacadeValue.IBoolValue, FacadeValue.BoolValue>();

        this.CreateMap<CoreValue.IBlobValue, FacadeValue.IBlobValue, FacadeValue.BlobValue>();

        this.CreateMap<CoreValue.IEnumValue, FacadeValue.IEnumValue, FacadeValue.EnumValue>();

        this.CreateMap<CoreValue.IAxisValue, FacadeValue.IAxisValue, FacadeValue.AxisValue>();

        this.CreateMap<CoreValue.IArrayValue, FacadeValue.IArrayValue, FacadeValue.ArrayValue>();

        this.CreateMap<CoreValue.IBitfieldValue, FacadeValue.IBitfieldValue, FacadeValue.BitfieldValue>();

        this.CreateMap<CoreValue.IMatrixValue, FacadeValue.IMatrixValue, FacadeValue.MatrixValue>();

        this.CreateMap<CoreValue.ISByteValue, FacadeValue.ISByteValue, FacadeValue.SByteValue>();

        this.CreateMap<CoreValue.IByteValue, FacadeValue.IByteValue, FacadeValue.ByteValue>();

        this.CreateMap<CoreValue.IShortValue, FacadeValue.IShortValue, FacadeValue.ShortValue>();

        this.CreateMap<CoreValue.IUShortValue, FacadeValue.IUShortValue, FacadeValue.UShortValue>();

        this.CreateMap<CoreValue.IIntegerValue, FacadeValue.IIntegerValue, FacadeValue.IntegerValue>();

        this.CreateMap<CoreValue.IUIntegerValue, FacadeValue.IUIntegerValue, FacadeValue.UIntegerValue>();

        this.CreateMap<CoreValue.ILongValue, FacadeValue.ILongValue, FacadeValue.LongValue>();

        this.CreateMap<CoreValue.IULongValue, FacadeValue.IULongValue, FacadeValue.ULongValue>();

        this.CreateMap<CoreValue.IFloatValue, FacadeValue.IFloatValue, FacadeValue.FloatValue>();

        this.CreateMap<CoreValue.IDoubleValue, FacadeValue.IDoubleValue, FacadeValue.DoubleValue>();

        this.CreateMap<CoreValue.IStructValue, FacadeValue.IStructValue, FacadeValue.StructValue>();

        #endregion

        #region Faults and lamps

        // A J1939 result also carries the DM1 lamps.
        this.CreateMap<IFaultResult, IFaultResponse, FaultResponse>()
            .ConvertUsing((src, dest, ctx) => src is CoreFault.J1939.IJ1939FaultResult j1939FaultResult
                ? ConvertJ1939FaultResult(j1939FaultResult, dest, ctx)
                : ConvertFaultResult(src, dest, ctx));

        // A single fault is wrapped in FaultsReadout. Its Fault is built through the IFault map
        // below.
        CreateMap<ElvaRo.Core.ValueObjects.FaultAggregate.IFault, IFaultsReadout>()
            .ConvertUsing((src, dest, ctx) => new FaultsReadout { Fault = ctx.Mapper.Map<IFault>(src) });

        CreateMap<ElvaRo.Core.ValueObjects.FaultAggregate.IFault, IFault>()
            .ConvertUsing(ConvertFault);

        CreateMap<ElvaRo.Core.ValueObjects.FaultAggregate.IFaultStatus, TorronixFaultStatus>()
            .ConvertUsing(ConvertFaultStatus);

        CreateMap<ElvaRo.Core.ValueObjects.FaultAggregate.IFaultIdentifier, IFaultIdentifier>()
            .ConvertUsing(ConvertFaultIdentifier);

        // The ISO 14229 fault's status byte is the one its fault status holds (the byte the unit sent). The J1587 and
        // J1939 faults' status bytes, extended data and freeze frames have no facade map and stay unset.
        this.CreateMap<CoreFault.Iso15765.IIso15765Fault, IIso14229Fault, Iso14229Fault>()
            .ForMember(dest => dest.NodeIdentifier, opt => opt.MapFrom(src => src.NodeId))
            .ForMember(dest => dest.TorronixFaultStatus, opt => opt.MapFrom(src => src.FaultStatus))
            .ForMember(dest => dest.StatusByte, opt => opt.MapFrom(src => src.FaultStatus))
            .ForMember(dest => dest.ExtendedData, opt => opt.Ignore());

        // A null status maps to null rather than a blank byte. RawValue is StatusByte cast to
        // byte. The eight flags are copied from the status's own properties, not derived from
        // RawValue here.
        CreateMap<CoreFault.Iso15765.IIso15765FaultStatus, IFaultStatusByte>()
            .ConvertUsing((src, dest) => src == null ? null : new FaultStatusByte
            {
                RawValue = (byte)src.StatusByte,
                TestFailed = src.IsTestFailed,
                TestFailedThisOperationCycle = src.IsTestFailedThisOperationCycle,
                PendingDtc = src.IsPendingDtc,
                ConfirmedDtc = src.IsConfirmedDtc,
                TestNotCompletedSinceLastClear = src.IsTestNotCompletedSinceLastClear,
                TestFailedSinceLastClear = src.IsTestFailedSinceLastClear,
                TestNotCompletedThisOperationCycle = src.IsTestNotCompletedThisOperationCycle,
                WarningIndicatorRequested = src.IsWarningIndicatorRequested
            });

        // RecordNumber becomes SnapshotRecordType through ConvertSnapshotRecordNumber, registered
        // next.
        this.CreateMap<CoreFault.Iso15765.IIso15765FaultSnapshotData, IIso14229FaultSnapshotData, Iso14229FaultSnapshotData>()
            .ForMember(dest => dest.ParameterIdentifier, opt => opt.MapFrom(src => src.ParameterId))
            .ForMember(dest => dest.SnapshotRecordType, opt => opt.MapFrom(src => src.RecordNumber));

        this.CreateMap<CoreFault.Iso15765.SnapshotRecordNumber, SnapshotRecordType>()
            .ConvertUsing(ConvertSnapshotRecordNumber);

        // Unlike the J1939 map, this one also leaves FreezeFrame unset.
        this.CreateMap<CoreFault.J1587.IJ1587Fault, IJ1587Fault, J1587Fault>()
            .ForMember(dest => dest.NodeIdentifier, opt => opt.MapFrom(src => src.NodeId))
            .ForMember(dest => dest.TorronixFaultStatus, opt => opt.MapFrom(src => src.FaultStatus))
            .ForMember(dest => dest.StatusByte, opt => opt.Ignore())
            .ForMember(dest => dest.ExtendedData, opt => opt.Ignore())
            .ForMember(dest => dest.FreezeFrame, opt => opt.Ignore());

        this.CreateMap<CoreFault.J1939.IJ1939Fault, IJ1939Fault, J1939Fault>()
            .ForMember(dest => dest.NodeIdentifier, opt => opt.MapFrom(src => src.NodeId))
            .ForMember(dest => dest.TorronixFaultStatus, opt => opt.MapFrom(src => src.FaultStatus))
            .ForMember(dest => dest.StatusByte, opt => opt.Ignore())
            .ForMember(dest => dest.ExtendedData, opt => opt.Ignore());

        this.CreateMap<CoreFault.Iso15765.IIso15765FaultIdentifier, IIso14229FaultIdentifier, Iso14229FaultIdentifier>();

        this.CreateMap<CoreFault.J1587.IJ1587FaultIdentifier, IJ1587FaultIdentifier, J1587FaultIdentifier>()
            .ForMember(dest => dest.FailureModeIdentifier, opt => opt.MapFrom(src => src.Fmi));

        // The J1939 Identifier fills SuspectParameterNumber. Fmi fills FailureModeIdentifier, as
        // for J1587.
        this.CreateMap<CoreFault.J1939.IJ1939FaultIdentifier, IJ1939FaultIdentifier, J1939FaultIdentifier>()
            .ForMember(dest => dest.SuspectParameterNumber, opt => opt.MapFrom(src => src.Identifier))
            .ForMember(dest => dest.FailureModeIdentifier, opt => opt.MapFrom(src => src.Fmi));

        this.CreateMap<IListLampsResult, IListLampsResponse, ListLampsResponse>();

        // Lamps carry no node, so NodeIdentifier stays unset here.
        this.CreateMap<ElvaRo.Core.ValueObjects.FaultAggregate.ILamps, IJ1939Lamps, J1939Lamps>()
            .ForMember(dest => dest.NodeIdentifier, opt => opt.Ignore());

        this.CreateMap<ElvaRo.Core.ValueObjects.FaultAggregate.ILamp, IJ1939Lamp, J1939Lamp>();

        #endregion

        #region Routines, writing nodes, power state

        // The routine's ResponseCode is reported as StatusByte.
        this.CreateMap<IExecuteRoutineResult, IExecuteRoutineResponse, RunRoutineResponse>()
            .ForMember(dest => dest.StatusByte, opt => opt.MapFrom(src => src.ResponseCode));

        CreateMap<IWriteNodeResult, IWriteNodeResponse>()
            .ConvertUsing(ConvertWriteNodeResult);

        // BootloaderResult stays unset here. The J1587 map below leaves ProgrammingResult unset
        // and maps UnpatchedParameters.
        this.CreateMap<IIso15765WriteNodeResult, IIso14229WriteNodeResponse, Iso14229WriteNodeResponse>()
            .ForMember(dest => dest.BootloaderResult, opt => opt.Ignore());

        this.CreateMap<IJ1587WriteNodeResult, IJ1587WriteNodeResponse, J1587WriteNodeResponse>()
            .ForMember(dest => dest.UnpatchedParameters, opt => opt.MapFrom(src => src.UnpatchedParameters))
            .ForMember(dest => dest.ProgrammingResult, opt => opt.Ignore());

        // The converter gets a null destination. It must build a new list rather than fill the one
        // passed.
        CreateMap<IReadOnlyList<CoreParameter.IWriteParameterInput>, IReadOnlyList<IWriteParameterInput>>()
            .ConvertUsing((src, dest, ctx) => ConvertWriteParameterInputList(src, null!, ctx));

        // ProductPowerState fills VehiclePowerState.
        this.CreateMap<IProductPowerStateResult, IVehiclePowerStateResponse, VehiclePowerStateResponse>()
            .ForMember(dest => dest.VehiclePowerState, opt => opt.MapFrom(src => src.ProductPowerState));

        #endregion

        #region SOVD

        // The SOVD converters' results are declared nullable. The ! only removes the compiler
        // warning and leaves the returned value as it is.
        CreateMap<IVehicleUpdateListResult, VehicleUpdate.IUpdatePackageInfo>()
            .ConvertUsing(src => ConvertVehicleUpdateListResult(src)!);

        CreateMap<IVehicleUpdateExecuteResult, VehicleUpdate.IExecuteStatus>()
            .ConvertUsing(src => ConvertVehicleUpdateExecuteResult(src)!);

        CreateMap<IVehicleReportResult, VehicleUpdate.IVehicleReport>()
            .ConvertUsing(src => ConvertVehicleReportResult(src)!);

        CreateMap<IFilePushResult, VehicleUpdate.IFilePushStatus>()
            .ConvertUsing(src => ConvertFilePushResult(src)!);

        CreateMap<ICertificateStatusResult, CertificateHandler.ICertificateStatus>()
            .ConvertUsing(src => ConvertCertificateStatusResult(src)!);

        #endregion

        #region Packages

        CreateMap<ProdComPackageState, PackageState>()
            .ConvertUsing(ConvertPackageState);

        // The package types map member by member, by matching names.
        this.CreateMap<CorePackage.IPrepareOfflineOutput, Package.IPrepareOfflineProgress, Package.PrepareOfflineProgress>();

        this.CreateMap<CorePackage.IOfflinePackage, Package.IOfflinePackage, Package.OfflinePackage>();

        this.CreateMap<CorePackage.IOperationPackage, Package.IOperationPackage, Package.OperationPackage>();

        this.CreateMap<CorePackage.IResource, Package.IResource, Package.Resource>();

        this.CreateMap<CorePackage.IPackageManagerOutput, Package.IPackageManagerResponse, Package.PackageManagerResponse>();

        #endregion
    }
}
