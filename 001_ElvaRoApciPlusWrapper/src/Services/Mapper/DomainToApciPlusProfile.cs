/*
 * Registers AutoMapper type maps that turn the wrapper's domain-side objects (adapters,
 * connections, protocols, command requests, filters, parameters, nodes and settings) into the
 * matching library objects the wrapped API expects. The maps cover the Tea2 and Tea2Plus command
 * families and the shared architecture types. Most command requests are handed whole to Convert…
 * methods on this partial class. Simple shapes rely on AutoMapper's name matching plus a few
 * ForMember renames. Polymorphic interfaces use Include so the source's runtime type picks the
 * concrete target, and domain wrappers that already hold a library object are unwrapped through
 * their Wrapped property.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;
using AutoMapper;
using ElvaRo.ApciPlus.Domain.Commands.ParameterRequest;
using ElvaRo.ApciPlusWrapper.Commands.Architecture;
using ElvaRo.ApciPlusWrapper.Commands.BroadcastControl.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.ExtendedSession.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.FaultClearing.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.FaultClearing.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.Fault.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.Node.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.Node.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.OnVehicleTest.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.OnVehicleTest.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.OnVehicleTestRun.Bendix;
using ElvaRo.ApciPlusWrapper.Commands.OnVehicleTestRun.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.ParameterControl.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.ParameterControl.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.ParameterMonitoring.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.ParameterMonitoring.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.Fault.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.ParameterUpdate.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.Parameter.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.Parameter.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.ParameterUpdate.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.SessionPump.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.SetEcuNormalMode.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.SoftwareDownload.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.SoftwareDownload.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.Traffic.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.VehicleFaultClearing.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.VehicleFault.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.VehicleFault.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.VehiclePowerState.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.VehiclePowerState.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.VehicleParameter.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.VehicleParameter.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.VehicleParameterUpdate.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.VehicleParameterUpdate.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Domain.ValueRecord;
using ElvaRo.ApciPlus.Interfaces;
using ElvaRo.ApciPlusWrapper.Commands.FileTransfer.Tea2Plus;
using IDataSource = ElvaRo.ApciPlusWrapper.Domain.IDataSource;
using IVehicle = ElvaRo.ApciPlusWrapper.Domain.IVehicle;
using Torronix.ApciPlus.Architecture.Commands.FileTransfer;
using Torronix.ApciPlus.MixedArchitectures;
using Torronix.ApciPlus.Tea2Plus.Commands.Fault;
using ECUResetSubfunction = ElvaRo.ApciPlusWrapper.Domain.ECUResetSubfunction;
using Torronix.ApciPlus.Vocom2Rp1210Client;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.GenericRp1210;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Tea2Plus.Commands.DoipEntityRequest;
using Torronix.ApciPlus.Tea2Plus.Commands.NodeRequest;
using Torronix.ApciPlus.Tea2Plus.Commands.ParameterRequest;
using NodeProperties = Torronix.ApciPlus.Tea2Plus.Commands.NodeRequest.NodeProperties;
using ProdComGenericRp1210Adapter = ElvaRo.ApciPlus.Domain.GenericRp1210.ElvaRoGenericRp1210Adapter;
using ProdComVocom2V3 = Torronix.ApciPlus.Vocom2Rp1210Client.Vocom2V3;
using Vocom2V3 = ElvaRo.ApciPlusWrapper.Domain.Vocom2V3;
using ITea2PlusParameterFilter = ElvaRo.ApciPlusWrapper.Domain.ITea2PlusParameterFilter;
using MixedParameter = Torronix.ApciPlus.MixedArchitectures.MixedParameter;
using NodeNameFilter = Torronix.ApciPlus.Tea2Plus.Commands.NodeRequest.NodeNameFilter;
using NodeRequestProperties = Torronix.ApciPlus.Tea2Plus.Commands.NodeRequest.NodeRequestProperties;

namespace ElvaRo.ApciPlusWrapper.Services.Mapper
{
    public partial class DomainToApciPlusProfile : Profile
    {
        /// <summary>
        /// The constructor only declares maps. AutoMapper builds the mapping plans when a
        /// configuration that includes this profile is created, and a later Map call finds its map
        /// by the pair of source and destination types, not by the order of the calls below.
        /// </summary>
        public DomainToApciPlusProfile()
        {
            // ConvertUsing replaces AutoMapper's member matching entirely for this pair. Whatever
            // ConvertAdapter returns is the result, and no properties are copied onto it
            // afterwards; the same holds for every ConvertUsing map in this profile.
            CreateMap<IAdapter, Torronix.ApciPlus.Communication.IAdapter>().ConvertUsing(ConvertAdapter);

            // Adapter variants get their own pair with a separate converter. A caller asking for
            // the aliased adapter type reaches ConvertGenericRp1210Adapter rather than the general
            // ConvertAdapter above.
            CreateMap<IGenericRp1210Adapter, ProdComGenericRp1210Adapter>().ConvertUsing(ConvertGenericRp1210Adapter) ;

            // The aliased domain type already carries the library object, so the map hands back
            // src.Wrapped unchanged instead of building a new one. The lambda compiles only
            // because Wrapped is assignable to the aliased library type.
            CreateMap<Vocom2V3, ProdComVocom2V3>().ConvertUsing((src, ctx) => src.Wrapped);

            // The same class name exists on both sides, so the library type is written fully
            // qualified; the converter decides how the request's contents are carried over.
            CreateMap<ArchitectureRequest, Torronix.ApciPlus.Tools.ArchitectureRequest>().ConvertUsing(ConvertArchitectureRequest);

            // With no rules given, AutoMapper copies each ITimingParameters member to the
            // TimingParameters member of the same name. Destination members without a same-named
            // source keep their default values.
            CreateMap<ITimingParameters, Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer.TimingParameters>();

            // Each command request below has its own converter, and Tea2 and Tea2Plus requests
            // target different library namespaces. The request's own type therefore decides which
            // command family is built.
            CreateMap<Tea2PlusNodeRequest, Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusNodeRequest>().ConvertUsing(ConvertTea2PlusNodeRequest);

            CreateMap<Tea2NodeRequest, Torronix.ApciPlus.Tea2.Tea2NodeRequest>().ConvertUsing(ConvertTea2NodeRequest);

            CreateMap<Tea2PlusParameterRequest, Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusParameterRequest>().ConvertUsing(ConvertTea2PlusParameterRequest);

            CreateMap<Tea2PlusSoftwareDownloadRequest, Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusSoftwareDownload>().ConvertUsing(ConvertTea2PlusSoftwareDownloadRequest);

            CreateMap<Tea2SoftwareDownloadRequest, Torronix.ApciPlus.Tea2.SoftwareDownload>().ConvertUsing(ConvertTea2SoftwareDownloadRequest);

            CreateMap<Tea2ParameterRequest, Torronix.ApciPlus.Tea2.ParameterRequest>().ConvertUsing(ConvertTea2ParameterRequest);

            // The vehicle-wide variants map separately from the per-node requests above, each with
            // its own converter, even when their library destinations have similar names.
            CreateMap<Tea2PlusVehicleParameterRequest, Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusVehicleParameterRequest>().ConvertUsing(ConvertTea2PlusVehicleParameterRequest);

            CreateMap<Tea2VehicleParameterRequest, Torronix.ApciPlus.Tea2.VehicleParameterRequest>().ConvertUsing(ConvertTea2VehicleParameterRequest);

            CreateMap<Tea2PlusParameterUpdateRequest, Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusParameterUpdate>().ConvertUsing(ConvertTea2PlusParameterUpdateRequest);

            CreateMap<Tea2PlusVehicleParameterUpdateRequest, Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusVehicleParameterUpdate>().ConvertUsing(ConvertTea2PlusVehicleParameterUpdateRequest);

            CreateMap<Tea2ParameterUpdateRequest, Torronix.ApciPlus.Tea2.ParameterUpdate>().ConvertUsing(ConvertTea2ParameterUpdateRequest);

            CreateMap<Tea2VehicleParameterUpdateRequest, Torronix.ApciPlus.Tea2.VehicleParameterUpdate>().ConvertUsing(ConvertTea2VehicleParameterUpdateRequest);

            // Request and DataResetRequest are both mapped from the whole source object.
            // AutoMapper then looks for a map from Tea2OnVehicleTestRequest to each member's
            // declared type, such as the Tea2Test and Tea2DataReset maps registered further down.
            // Without those maps the two members could not be filled.
            CreateMap<Tea2OnVehicleTestRequest, Tea2ApciOnVehicleTestRequest>()
                .ForMember(dest => dest.InData, opt => opt.MapFrom(src => src.Value))
                .ForMember(dest => dest.Request, opt => opt.MapFrom(src => src))
                .ForMember(dest => dest.DataResetRequest, opt => opt.MapFrom(src => src))
                .ForMember(dest => dest.Fingerprint, opt => opt.MapFrom(src => src.Fingerprint))
                .ForMember(dest => dest.RequiresManualStop, opt => opt.MapFrom(src => src.RequiresManualStop));

            CreateMap<ISaeJ1587Timing, Torronix.ApciPlus.ApciWrapper.Apci.SaeJ1587Timing>();

            CreateMap<INodeRequestCustomTimeouts, Torronix.ApciPlus.Tea2.NodeRequestCustomTimeouts>();

            // IValueRecord has two maps, this one to raw bytes and a later one to the library
            // IValueRecord. AutoMapper chooses between them by the requested destination type, so
            // a byte[] member gets ConvertValueRecordToByteArray's output.
            CreateMap<IValueRecord, byte[]>().ConvertUsing(ConvertValueRecordToByteArray);

            // This map and the next share the same source type and differ only in destination.
            // They are the maps used to fill Request and DataResetRequest in the on-vehicle test
            // map above.
            CreateMap<Tea2OnVehicleTestRequest, Torronix.ApciPlus.Tea2.Tea2Test>().ConvertUsing(ConvertTea2Test);

            CreateMap<Tea2OnVehicleTestRequest, Torronix.ApciPlus.Tea2.Tea2DataReset>().ConvertUsing(ConvertTea2DataReset);

            // A test code filter becomes a whole filter expression object, built by the converter
            // rather than by member matching.
            CreateMap<TestCodeFilter, Torronix.ApciPlus.Architecture.FilterExpression<Torronix.ApciPlus.Architecture.ITestFilter>>().ConvertUsing(ConvertTestCodeFilter);

            CreateMap<Tea2PlusOnVehicleTestRequest, Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusOnVehicleTestRequest>().ConvertUsing(ConvertTea2PlusOnVehicleTestRequest);

            CreateMap<Tea2PlusParameterMonitoringRequest, Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusParameterMonitoring>().ConvertUsing(ConvertTea2PlusParameterMonitoringRequest);

            CreateMap<Tea2ParameterMonitoringRequest, Torronix.ApciPlus.Tea2.ParameterMonitoring>().ConvertUsing(ConvertTea2ParameterMonitoringRequest);

            CreateMap<TestProperty, Torronix.ApciPlus.Architecture.Commands.OnVehicleTestRequest.ITestProperties>().ConvertUsing(ConvertTestProperties);

            // The protocol maps that follow are not linked to this one by Include. They apply when
            // a caller or converter asks for those concrete library protocol types directly, while
            // an IProtocol-typed destination goes through ConvertProtocol.
            CreateMap<IProtocol, Torronix.ApciPlus.Communication.IProtocol>().ConvertUsing(ConvertProtocol);

            CreateMap<IIso15765Protocol, Iso15765NetworkLayer>();

            CreateMap<ISaeJ1587Protocol, Torronix.ApciPlus.Communication.SaeJ1587>();

            CreateMap<ISaeJ1939Protocol, Torronix.ApciPlus.Communication.SaeJ1939>();

            CreateMap<IIso13400Protocol, Torronix.ApciPlus.DoIP.Iso13400NetworkLayer>();

            // Include makes a source whose runtime type is Connection, mapped as IConnection, use
            // the Connection map below instead of this one.
            CreateMap<IConnection, Torronix.ApciPlus.Communication.IConnection>()
                .Include<Connection, Torronix.ApciPlus.Communication.IConnection>();

            // The domain Connection carries the library connection, so mapping returns that
            // wrapped object rather than a copy.
            CreateMap<Connection, Torronix.ApciPlus.Communication.IConnection>()
                .ConvertUsing((src, ctx) => src.Wrapped);

            // General adapter settings go through one converter, while each settings variant that
            // follows has a map of its own keyed on its interface.
            CreateMap<IAdapterSettings, Torronix.ApciPlus.Communication.IAdapterSettings>().ConvertUsing(ConvertAdapterSettings);

            CreateMap<IVocom2Rp1210ClientAdapterSettings, Vocom2Rp1210ClienAdapterSettings>().ConvertUsing(ConvertVocom2Rp1210ClientAdapterSettings);

            CreateMap<IGenericRP1210AAdapterSettings, GenericRP1210AAdapterSettings>().ConvertUsing(ConvertGenericRP1210AAdapterSettings);

            CreateMap<IGenericRP1210BAdapterSettings, GenericRp1210BAdapterSettings>().ConvertUsing(ConvertGenericRP1210BAdapterSettings);

            // The runtime type of the properties object picks the target. Tea2Plus properties
            // become NodeRequestProperties and Tea2 properties become the Tea2 class, through the
            // two maps registered a few lines below.
            CreateMap<INodeRequestProperties, Torronix.ApciPlus.Architecture.Commands.NodeRequest.INodeRequestProperties>()
                .Include<ITea2PlusNodeRequestProperties, NodeRequestProperties>()
                .Include<ITea2NodeRequestProperties, Torronix.ApciPlus.Tea2.NodeRequestProperties>();

            // Node request filters dispatch the same way: a name filter becomes NodeNameFilter and
            // an id filter becomes NodeIdFilter.
            CreateMap<INodeRequestFilter, Torronix.ApciPlus.Architecture.Commands.NodeRequest.INodeRequestFilter>()
                .Include<INodeNameFilter, NodeNameFilter>()
                .Include<INodeIdFilter, Torronix.ApciPlus.Tea2Plus.Commands.NodeRequest.NodeIdFilter>();

            CreateMap<INodeNameFilter, NodeNameFilter>()
                .ForMember(dest => dest.NodeNames, opt => opt.MapFrom(src => src.NodeNames));

            // The source list is named NodeIdList but the destination member is Nodes, so name
            // matching alone would leave Nodes unfilled; this rule connects them.
            CreateMap<INodeIdFilter, Torronix.ApciPlus.Tea2Plus.Commands.NodeRequest.NodeIdFilter>()
                .ForMember(dest => dest.Nodes, opt => opt.MapFrom(src => src.NodeIdList));

            CreateMap<ITea2PlusNodeRequestProperties, NodeRequestProperties>()
                .ForMember(dest => dest.Flags, opt => opt.MapFrom(src => src.Flags));

            // SubAssemblyTypes is mapped explicitly. If its types are the module type list and
            // collection, the list converter registered next builds the destination value.
            CreateMap<ITea2NodeRequestProperties, Torronix.ApciPlus.Tea2.NodeRequestProperties>()
                .ForMember(dest => dest.Flags, opt => opt.MapFrom(src => src.Flags))
                .ForMember(dest => dest.SubAssemblyTypes, opt => opt.MapFrom(src => src.SubAssemblyTypes));

            // The whole list is converted in one step by ConvertTea2ModuleTypeList instead of
            // AutoMapper mapping element by element into a new collection.
            CreateMap<IReadOnlyList<Tea2ModuleType>, IReadOnlyCollection<Torronix.ApciPlus.Tea2.Entities.ModuleType>>()
                .ConvertUsing(ConvertTea2ModuleTypeList);

            CreateMap<Tea2PlusFaultRequest, Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusFaultRequest>().ConvertUsing(ConvertTea2PlusFaultRequest);

            // Fault properties typed by the interface reach the Tea2PlusFaultProperties converter
            // whenever their runtime type is the domain Tea2PlusFaultProperties.
            CreateMap< IFaultProperties, Torronix.ApciPlus.Architecture.Commands.Fault.IFaultProperties >()
                .Include <ElvaRo.ApciPlusWrapper.Domain.Tea2PlusFaultProperties, Torronix.ApciPlus.Tea2Plus.Commands.Fault.Tea2PlusFaultProperties>();

            CreateMap<ElvaRo.ApciPlusWrapper.Domain.Tea2PlusFaultProperties, Torronix.ApciPlus.Tea2Plus.Commands.Fault.Tea2PlusFaultProperties>().ConvertUsing(ConvertTea2PlusFaultProperties);

            CreateMap< ElvaRo.ApciPlusWrapper.Domain.FaultProperty, Torronix.ApciPlus.Tea2Plus.Commands.Fault.FaultProperty>();

            CreateMap<ITea2PlusNode, Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusNode>().ConvertUsing(ConvertTea2PlusNode);

            // Node ids dispatch by runtime type. Tea2 ids use the plain map registered a little
            // further down, and Tea2Plus ids use the struct map created on the next line.
            CreateMap<INodeId, Torronix.ApciPlus.Architecture.Entities.INodeId>()
                .Include<ITea2PlusNodeId, Torronix.ApciPlus.Tea2Plus.Entities.ITea2PlusNodeId>()
                .Include<ITea2NodeId, Torronix.ApciPlus.Tea2.Tea2NodeId>();


            // The helper is given three types, the domain interface, the library interface and the
            // concrete library Tea2PlusNodeId, so that the Include above has a registered target
            // for Tea2Plus ids.
            AutoMapperExtensions.CreateStructMap<ITea2PlusNodeId, Torronix.ApciPlus.Tea2Plus.Entities.ITea2PlusNodeId, Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusNodeId>(this);

            // The constructor takes the hard reset time first and the key-off-on reset time
            // second. Swapping the lambda's arguments would silently swap the two limits if they
            // share a type.
            CreateMap<IMaximumResetTimes, Torronix.ApciPlus.Tea2Plus.MaximumResetTimes>()
                .ConvertUsing((src, dest) => new Torronix.ApciPlus.Tea2Plus.MaximumResetTimes(src.MaximumHardResetTime, src.MaximumKeyOffOnResetTime));

            CreateMap<Tea2FaultProperties, Torronix.ApciPlus.Tea2.FaultProperties>()
                .ForMember(dest => dest.Flags, opt => opt.MapFrom(src => src.Flags));


            CreateMap<Tea2PlusVehicleFaultRequest, Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusVehicleFaultRequest>()
                .ConvertUsing(ConvertTea2PlusVehicleFaultRequest);

            CreateMap<Tea2VehicleFaultRequest, Torronix.ApciPlus.Tea2.VehicleFaultRequest>()
                .ConvertUsing(ConvertTea2VehicleFaultRequest);

            // Tea2 nodes are produced by ConstructTea2Node, which is registered as a full
            // converter, so it returns the finished node.
            CreateMap<ITea2Node, Torronix.ApciPlus.Tea2.Tea2Node>().ConvertUsing(ConstructTea2Node);

            CreateMap<ITea2NodeId, Torronix.ApciPlus.Tea2.Tea2NodeId>();

            // This base map lets a filter of any of the eleven listed domain kinds, Tea2 or
            // Tea2Plus, be mapped through the shared IParameterFilter interface. Each included
            // pair has its own map below, and the runtime type of the filter selects it.
            CreateMap<IParameterFilter, Torronix.ApciPlus.Architecture.Commands.ParameterRequest.IParameterFilter>()
                .Include<ElvaRo.ApciPlusWrapper.Domain.DiagnosticObjectGroupFilter, Torronix.ApciPlus.Tea2Plus.DiagnosticObjectGroupFilter>()
                .Include<ElvaRo.ApciPlusWrapper.Domain.ParameterAccessModeFilter, Torronix.ApciPlus.Architecture.Commands.ParameterRequest.ParameterAccessModeFilter>()
                .Include<ElvaRo.ApciPlusWrapper.Domain.ParameterCodeFilter, Torronix.ApciPlus.Architecture.Commands.ParameterRequest.ParameterCodeFilter>()
                .Include<ElvaRo.ApciPlusWrapper.Domain.ParameterControllableFilter, Torronix.ApciPlus.Architecture.Commands.ParameterRequest.ParameterControllableFilter>()
                .Include<ElvaRo.ApciPlusWrapper.Domain.Tea2ParameterCodeFilter, Torronix.ApciPlus.Tea2.ParameterFilter>()
                .Include<ElvaRo.ApciPlusWrapper.Domain.ParameterMswNodeFamilyFilter, ElvaRo.ApciPlus.Domain.Commands.ParameterRequest.ParameterMswNodeFamilyFilter>()
                .Include<ElvaRo.ApciPlusWrapper.Domain.ParameterPolicyFilter, Torronix.ApciPlus.Tea2Plus.Commands.ParameterRequest.ParameterPolicyFilter>()
                .Include<ElvaRo.ApciPlusWrapper.Domain.ParameterPresentationFilter, Torronix.ApciPlus.Tea2Plus.Commands.ParameterRequest.ParameterPresentationFilter>()
                .Include<ElvaRo.ApciPlusWrapper.Domain.ParameterRequestAccessTypeFilter, Torronix.ApciPlus.Tea2Plus.Commands.ParameterRequest.ParameterRequestAccessTypeFilter>()
                .Include<ElvaRo.ApciPlusWrapper.Domain.PidFilter, Torronix.ApciPlus.Tea2.PidFilter>()
                .Include<ElvaRo.ApciPlusWrapper.Domain.PpidFilter, Torronix.ApciPlus.Tea2.PpidFilter > ();

            CreateMap<ElvaRo.ApciPlusWrapper.Domain.DiagnosticObjectGroupFilter, Torronix.ApciPlus.Tea2Plus.DiagnosticObjectGroupFilter>()
                .ForMember(dest => dest.Inclusive, opt => opt.MapFrom(src => src.Inclusive))
                .ForMember(dest => dest.Exclusive, opt => opt.MapFrom(src => src.Exclusive));

            CreateMap<ElvaRo.ApciPlusWrapper.Domain.ParameterAccessModeFilter, Torronix.ApciPlus.Architecture.Commands.ParameterRequest.ParameterAccessModeFilter>()
                .ForMember(dest => dest.ParameterAccessModes, opt => opt.MapFrom(src => src.ParameterAccessModes));

            CreateMap<ElvaRo.ApciPlusWrapper.Domain.ParameterCodeFilter, Torronix.ApciPlus.Architecture.Commands.ParameterRequest.ParameterCodeFilter>()
                .ForMember(dest => dest.ParameterCodes, opt => opt.MapFrom(src => src.ParameterCodes));

            CreateMap<ElvaRo.ApciPlusWrapper.Domain.ParameterControllableFilter, Torronix.ApciPlus.Architecture.Commands.ParameterRequest.ParameterControllableFilter>();

            // All five Tea2 parameter code filter lists are mapped explicitly: Msws,
            // ParameterCodes, Levels and the inclusive and exclusive filter ids.
            CreateMap<ElvaRo.ApciPlusWrapper.Domain.Tea2ParameterCodeFilter, Torronix.ApciPlus.Tea2.ParameterFilter>()
                .ForMember(dest => dest.Msws, opt => opt.MapFrom(src => src.Msws))
                .ForMember(dest => dest.ParameterCodes, opt => opt.MapFrom(src => src.ParameterCodes))
                .ForMember(dest => dest.Levels, opt => opt.MapFrom(src => src.Levels))
                .ForMember(dest => dest.InclusiveFilterIds, opt => opt.MapFrom(src => src.InclusiveFilterIds))
                .ForMember(dest => dest.ExclusiveFilterIds, opt => opt.MapFrom(src => src.ExclusiveFilterIds));

            // This target type lives in a domain namespace outside the library, but it still has
            // to be listed in the base filter map's Include to be reached from IParameterFilter.
            CreateMap<ElvaRo.ApciPlusWrapper.Domain.ParameterMswNodeFamilyFilter, ElvaRo.ApciPlus.Domain.Commands.ParameterRequest.ParameterMswNodeFamilyFilter>()
                .ConvertUsing(ConvertParameterMswNodeFamilyFilter);

            CreateMap<ElvaRo.ApciPlusWrapper.Domain.ParameterPolicyFilter, Torronix.ApciPlus.Tea2Plus.Commands.ParameterRequest.ParameterPolicyFilter>()
                .ConvertUsing(ConvertParameterPolicyFilter);

            // Policies used inside the policy filter map their Flags explicitly; any other members
            // rely on name matching.
            CreateMap<IParameterPolicy, Torronix.ApciPlus.Tea2Plus.Entities.ParameterPolicy>()
                .ForMember(dest => dest.Flags, opt => opt.MapFrom(src => src.Flags));


            CreateMap<ElvaRo.ApciPlusWrapper.Domain.ParameterPresentationFilter, Torronix.ApciPlus.Tea2Plus.Commands.ParameterRequest.ParameterPresentationFilter>()
                .ConvertUsing(ConvertParameterPresentationFilter);

            // Flags, Caption and Description are named explicitly, and any remaining members match
            // by name.
            CreateMap<IParameterPresentation, Torronix.ApciPlus.Tea2Plus.Entities.ParameterPresentation>()
                .ForMember(dest => dest.Flags, opt => opt.MapFrom(src => src.Flags))
                .ForMember(dest => dest.Caption, opt => opt.MapFrom(src => src.Caption))
                .ForMember(dest => dest.Description, opt => opt.MapFrom(src => src.Description));

            CreateMap<ElvaRo.ApciPlusWrapper.Domain.ParameterRequestAccessTypeFilter, Torronix.ApciPlus.Tea2Plus.Commands.ParameterRequest.ParameterRequestAccessTypeFilter>();

            CreateMap<ElvaRo.ApciPlusWrapper.Domain.PidFilter, Torronix.ApciPlus.Tea2.PidFilter>()
                .ForMember(dest => dest.Pids, opt => opt.MapFrom(src => src.Pids))
                .ForMember(dest => dest.Mids, opt => opt.MapFrom(src => src.Mids));

            CreateMap<ElvaRo.ApciPlusWrapper.Domain.PpidFilter, Torronix.ApciPlus.Tea2.PpidFilter>()
                .ForMember(dest => dest.Ppids, opt => opt.MapFrom(src => src.Ppids))
                .ForMember(dest => dest.Msws, opt => opt.MapFrom(src => src.Msws));

            CreateMap<ITextPropertyValue, Torronix.ApciPlus.Tea2Plus.ValueRecord.TextPropertyValue>();

            CreateMap<IComponentFilter, Torronix.ApciPlus.Architecture.IComponentFilter>();

            CreateMap<ParameterAccessType, Torronix.ApciPlus.Architecture.ValueRecord.ParameterAccessType>();

            // Both the interface and the domain's concrete Dtc have maps to the library Dtc, so a
            // source typed either way finds a registered pair.
            CreateMap<IDtc, Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.Dtc>();

            CreateMap<ElvaRo.ApciPlusWrapper.Domain.Dtc, Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.Dtc>();

            // The library NodeName is built through its constructor with family, type and position
            // in that order. For example, a source with NodeFamily 3, NodeType 1 and NodePosition
            // 0 yields NodeName(3, 1, 0).
            CreateMap<INodeName, Torronix.ApciPlus.Tea2Plus.Entities.NodeName>().ConvertUsing((src, ctx) => new Torronix.ApciPlus.Tea2Plus.Entities.NodeName(src.NodeFamily, src.NodeType, src.NodePosition));

            CreateMap<IDoidFilter, Torronix.ApciPlus.Tea2Plus.DoidFilter>();

            CreateMap<INode, Torronix.ApciPlus.Architecture.Entities.INode>().ConvertUsing(ConvertNode);


            CreateMap<IPhysicalDimension, Torronix.ApciPlus.Architecture.ValueRecord.PhysicalDimension>();

            CreateMap<IDiagnosticObjectGroup, Torronix.ApciPlus.Tea2Plus.DiagnosticObjectGroup>();

            // A read-only list of diagnostic object groups becomes one library collection object,
            // built by ConvertDiagnosticObjectGroupCollection; single groups use the plain map
            // above it.
            CreateMap<IReadOnlyList<IDiagnosticObjectGroup>, Torronix.ApciPlus.Tea2Plus.DiagnosticObjectGroupCollection>().ConvertUsing(ConvertDiagnosticObjectGroupCollection);

            CreateMap<IFault, Torronix.ApciPlus.Architecture.Entities.IFault>();

            // This map and the next produce the same library filter expression type and differ
            // only in the source's generic argument. A Tea2 expression and a Tea2Plus expression
            // therefore each reach their own converter.
            CreateMap<IFilterExpression<ITea2ParameterFilter>, Torronix.ApciPlus.Architecture.FilterExpression<Torronix.ApciPlus.Architecture.Commands.ParameterRequest.IParameterFilter>>()
                .ConvertUsing(ConvertTea2ParameterFilterExpression);

            CreateMap<IFilterExpression<ITea2PlusParameterFilter>, Torronix.ApciPlus.Architecture.FilterExpression<Torronix.ApciPlus.Architecture.Commands.ParameterRequest.IParameterFilter>>()
                .ConvertUsing(ConvertTea2PlusParameterFilterExpression);

            // OpType is named explicitly, and the other members of the component filter expression
            // are left to name matching.
            CreateMap<IFilterExpression<IComponentFilter>, Torronix.ApciPlus.Architecture.FilterExpression<Torronix.ApciPlus.Architecture.IComponentFilter>>()
                .ForMember(dest => dest.OpType, opt => opt.MapFrom(src => src.OpType));

            CreateMap<IMidMswDst1Tuple, Torronix.ApciPlus.Tea2.MidMswDst1Tuple>();

            // Parameter contexts are built by a converter, while the scope and type enums nested
            // in the library context have their own maps just below.
            CreateMap<IParameterContext, Torronix.ApciPlus.Architecture.Entities.ParameterContext>().ConvertUsing(ConvertParameterContext);

            CreateMap<ParameterContextScope, Torronix.ApciPlus.Architecture.Entities.ParameterContext.ParameterContextScope>();

            CreateMap<ParameterContextType, Torronix.ApciPlus.Architecture.Entities.ParameterContext.ParameterContextType>();

            CreateMap<ParameterProperty, Torronix.ApciPlus.Architecture.Commands.ParameterRequest.ParameterProperties>().ConvertUsing(ConvertParameterProperty);

            // The Tea2 update properties skip ResultLevel, which stays at whatever the library
            // object sets by default. Ignore also keeps that member out of AutoMapper's
            // unmapped-member check when the configuration is validated.
            CreateMap<IParameterUpdateProperties, Torronix.ApciPlus.Tea2.ParameterUpdateProperties>().ForMember(dest => dest.ResultLevel, opt => opt.Ignore());

            // The same source interface maps to the Tea2Plus update properties too. Here
            // ResultLevel is carried over, and the destination type requested decides which of the
            // two maps runs.
            CreateMap<IParameterUpdateProperties, Torronix.ApciPlus.Tea2Plus.Commands.ParameterUpdate.Tea2PlusParameterUpdateProperties>()
                .ForMember(dest => dest.ResultLevel,
                           opt => opt.MapFrom(src => src.ResultLevel));

            // IDataSource also maps to the library IDataSource further down, and both maps return
            // src.Wrapped. The code compiles only because that property is assignable to both
            // destination types.
            CreateMap<IDataSource, IProdComDataSource>().ConvertUsing(src => src.Wrapped);

            // The vehicle map names the library interface and the concrete Vehicle class, and
            // ConvertVehicle builds the result.
            this.CreateMap<IVehicle, Torronix.ApciPlus.Architecture.Entities.IVehicle, Torronix.ApciPlus.Architecture.Entities.Vehicle>().ConvertUsing(ConvertVehicle);
            // Each tuple becomes a library Pair with the string first and the ushort second. For
            // example, Tuple("A", 7) yields Pair("A", 7).
            CreateMap<Tuple<string, ushort>, Torronix.ApciPlus.Utilities.Pair<string, ushort>>().ConvertUsing(src => new Torronix.ApciPlus.Utilities.Pair<string, ushort>(src.Item1, src.Item2));

            CreateMap<IRelation, Torronix.ApciPlus.Architecture.Entities.Relation>();

            CreateMap<Tea2PlusFaultClearingRequest, Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusFaultClearing>().ConvertUsing(ConvertTea2PlusFaultClearingRequest);

            CreateMap<Tea2FaultClearingRequest, Torronix.ApciPlus.Tea2.FaultClearing>().ConvertUsing(ConvertTea2FaultClearingRequest);

            CreateMap<Tea2PlusVehicleFaultClearingRequest, Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusVehicleFaultClearing>().ConvertUsing(ConvertVehicleFaultClearingRequest);

            CreateMap<ITestFilter, Torronix.ApciPlus.Architecture.ITestFilter>();

            // RecordNumber is mapped explicitly. Its domain type has the separate
            // ExtendedDataRecordNumber map on the next line to produce the library value.
            CreateMap<IExtendedData, Torronix.ApciPlus.Tea2Plus.Entities.ExtendedData>()
                .ForMember(dest => dest.RecordNumber, opt => opt.MapFrom(src=>src.RecordNumber));

            CreateMap<ElvaRo.ApciPlusWrapper.Domain.ExtendedDataRecordNumber, Torronix.ApciPlus.Tea2Plus.Entities.ExtendedDataRecordNumber>();

            CreateMap<IValueRecord, Torronix.ApciPlus.Architecture.ValueRecord.IValueRecord>();

            // IFingerprint maps two ways: to the library interface through ConvertFingerprint, and
            // to the concrete Tea2Plus Fingerprint by name matching on the next line. The
            // destination asked for picks the map.
            CreateMap<IFingerprint, Torronix.ApciPlus.Architecture.Entities.IFingerprint>().ConvertUsing(ConvertFingerprint);

            CreateMap<IFingerprint, Torronix.ApciPlus.Tea2Plus.Entities.Fingerprint>();

            // ConstructUsing only supplies the starting destination object, here the wrapped
            // library fingerprint. Unlike ConvertUsing, AutoMapper then still maps the source's
            // matching members onto that object.
            CreateMap<Tea2PlusFingerprint, Torronix.ApciPlus.Tea2Plus.Entities.Fingerprint>().ConstructUsing(src => src.Wrapped);

            CreateMap<Tea2Fingerprint, Torronix.ApciPlus.Tea2.Fingerprint>().ConstructUsing(src => src.Wrapped);

            // The domain reset subfunction is translated by its own converter rather than by name
            // or value matching.
            CreateMap<ECUResetSubfunction, Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ECUResetSubfunction>().ConvertUsing(ConvertECUResetSubFunction);

            CreateMap<Tea2PlusSessionPumpRequest, Tea2PlusApciSessionPumpRequest>()
                .ForMember(dest => dest.Connection, opt => opt.MapFrom(src => src.Connection));

            // ResetType is renamed to ECUResetSubfunction. When its type is the domain reset
            // subfunction, the converter map just above performs the translation.
            CreateMap<Tea2PlusResetNodeRequest, Tea2PlusApciResetNodeRequest>()
                .ForMember(dest => dest.ECUResetSubfunction, opt => opt.MapFrom(src => src.ResetType))
                .ForMember(dest => dest.Connection, opt => opt.MapFrom(src => src.Connection));

            // Logger is ignored, so the mapped extended session request gets no logger from the
            // domain request.
            CreateMap<Tea2PlusExtendedSessionRequest, Tea2PlusApciExtendedSessionRequest>()
                .ForMember(dest => dest.Connection, opt => opt.MapFrom(src => src.Connection))
                .ForMember(dest => dest.Logger, opt => opt.Ignore());

            CreateMap<Tea2PlusVehiclePowerStateRequest, Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusVehiclePowerStateRequest>().ConvertUsing(ConvertTea2PlusVehiclePowerStateRequest);

            CreateMap<Tea2VehiclePowerStateRequest, Torronix.ApciPlus.Tea2.Tea2VehiclePowerStateRequest>().ConvertUsing(ConvertTea2VehiclePowerStateRequest);

            // The status filter maps domain to library here, and a later map goes the other way,
            // from the library StatusFilter back to the domain StatusFilter. Both copy Statuses
            // explicitly.
            this.CreateMap<IStatusFilter, Torronix.ApciPlus.Architecture.Commands.Fault.IFaultFilter, Torronix.ApciPlus.Tea2Plus.Commands.Fault.StatusFilter>()
                .ForMember(dest => dest.Statuses, opt => opt.MapFrom(src => src.Statuses));

            CreateMap<IDtcFilter, Torronix.ApciPlus.Tea2Plus.DtcFilter>().ConvertUsing(ConvertDtcFilter);
            // Fault ids map to the Tea2 FaultId through ConvertJ1587FaultId rather than by member
            // matching.
            CreateMap<IFaultId, Torronix.ApciPlus.Tea2.FaultId>().ConvertUsing(ConvertJ1587FaultId);

            // Connection and Nodes are named explicitly. Their element types go through the
            // connection and node maps registered earlier.
            CreateMap<Tea2BroadcastControlRequest, Torronix.ApciPlus.Tea2.BroadcastControl>()
                .ForMember(dest => dest.Connection, opt => opt.MapFrom(src => src.Connection))
                .ForMember(dest => dest.Nodes, opt => opt.MapFrom(src => src.Nodes));

            this.CreateMap<Torronix.ApciPlus.Tea2Plus.Commands.Fault.StatusFilter, IStatusFilter, ElvaRo.ApciPlusWrapper.Domain.StatusFilter>()
                .ForMember(dest => dest.Statuses, opt => opt.MapFrom(src => src.Statuses));

            CreateMap<Tea2TrafficRequest, Torronix.ApciPlus.Tea2.TrafficRequest>().ForMember(dest => dest.Connection, opt => opt.MapFrom(src => src.Connection));

            CreateMap<SecurityData, Torronix.ApciPlus.Tea2Plus.ISecurityData>().ConvertUsing(ConvertSecurityData);

            

            // Parameters typed by the domain IParameter dispatch by runtime type. Address, pid and
            // ppid parameters all land on the Tea2 parameter base type, mixed ones on
            // MixedParameter, and Tea2Plus ones on Tea2PlusParameter. PrimitiveValue is left out
            // of the mapping.
            CreateMap<IParameter, Torronix.ApciPlus.Architecture.Entities.IParameter>()
                .Include<IMixedParameter, MixedParameter>()
                .Include<IAddressParameter, Torronix.ApciPlus.Tea2.Tea2Parameter>()
                .Include<IPidParameter, Torronix.ApciPlus.Tea2.Tea2Parameter>()
                .Include<IPpidParameter, Torronix.ApciPlus.Tea2.Tea2Parameter>()
                .Include<ITea2PlusParameter, Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusParameter>()
                .ForMember(dest => dest.PrimitiveValue, opt => opt.Ignore())
                .ForMember(dest => dest.SourceNodes, opt => opt.MapFrom(src => src.SourceNodes))
                .ForMember(dest => dest.Value, opt => opt.MapFrom(src => src.Value));

            // Each parameter kind below is registered with the library base type it must satisfy
            // and the concrete class it becomes, and its converter produces the result.
            this.CreateMap<IMixedParameter, Torronix.ApciPlus.Architecture.Entities.IParameter, MixedParameter>()
                .ForMember(dest => dest.SourceNodes, opt => opt.MapFrom(src => src.SourceNodes))
                .ConvertUsing(ConvertMixedParameter);

            // The address, pid and ppid maps share Tea2Parameter as their middle type, which
            // matches the Include targets on the base parameter map above.
            this.CreateMap<IAddressParameter, Torronix.ApciPlus.Tea2.Tea2Parameter, Torronix.ApciPlus.Tea2.AddressParameter>()
                .ForMember(dest => dest.SourceNodes, opt => opt.MapFrom(src => src.SourceNodes))
                .ConvertUsing(ConvertAddressParameter);

            this.CreateMap< IPidParameter, Torronix.ApciPlus.Tea2.Tea2Parameter, Torronix.ApciPlus.Tea2.PidParameter>()
                .ForMember(dest => dest.SourceNodes, opt => opt.MapFrom(src => src.SourceNodes))
                .ConvertUsing(ConvertPidParameter);

            this.CreateMap<IPpidParameter, Torronix.ApciPlus.Tea2.Tea2Parameter, Torronix.ApciPlus.Tea2.PpidParameter>()
                .ForMember(dest => dest.SourceNodes, opt => opt.MapFrom(src => src.SourceNodes))
                .ConvertUsing(ConvertPpidParameter);

            this.CreateMap<ITea2PlusParameter, Torronix.ApciPlus.Architecture.Entities.IParameter, Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusParameter>()
                .ForMember(dest => dest.SourceNodes, opt => opt.MapFrom(src => src.SourceNodes))
                .ConvertUsing(ConvertTea2PlusParameter);

            // The parameter id is constructed from the source's Code. Because this is
            // ConstructUsing, any further same-named members are then mapped onto it.
            CreateMap<ITea2PlusParameterId, Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusParameterId>()
                .ConstructUsing(src => new Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusParameterId(src.Code));

            // Builds a library Tea2Plus parameter from a library parameter definition (its value
            // record and flags), typed as the library IParameter.
            this.CreateMap<Torronix.ApciPlus.Architecture.ValueRecord.IParameterDefinition, Torronix.ApciPlus.Architecture.Entities.IParameter, Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusParameter>().ConvertUsing(ConvertParameterDefinitionToTea2PlusParameter);

            CreateMap<Tea2PlusParameterControlRequest, Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusParameterControl>().ConvertUsing(ConvertTea2PlusParameterControlRequest);

            CreateMap<Tea2PlusOnVehicleTestRunRequest, Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusOnVehicleTestRun>().ConvertUsing(ConvertTea2PlusOnVehicleTestRunRequest);

            // The vendor test run request maps into a domain namespace type rather than a library
            // one, through its own converter.
            CreateMap<BendixOnVehicleTestRunRequest, ElvaRo.ApciPlus.Domain.Vendors.Bendix.Requests.BendixOnVehicleTestRunRequest>().ConvertUsing(ConvertBendixOnVehicleTestRunRequest);

            CreateMap<IDataSource, Torronix.ApciPlus.Architecture.IDataSource>().ConvertUsing(src => src.Wrapped);

            CreateMap<IOnVehicleTest, Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusOnVehicleTest>().ConvertUsing(ConvertTea2PlusOnVehicleTest);

            // A test definition already carries the library test, so it is returned unwrapped.
            // Other IOnVehicleTest sources go through ConvertTea2PlusOnVehicleTest on the line
            // above.
            CreateMap<OnVehicleTestDefinition, Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusOnVehicleTest>().ConvertUsing((src, ctx) => src.Wrapped);

            // Executor is ignored, so the mapped command gets no executor from the domain request,
            // while Connection and Node use their registered maps.
            CreateMap<Tea2SetEcuNormalModeRequest, Torronix.ApciPlus.Tea2.SetEcuNormalMode>()
                .ForMember(dest => dest.Executor, opt => opt.Ignore())
                .ForMember(dest => dest.Connection, opt => opt.MapFrom(src => src.Connection))
                .ForMember(dest => dest.Node, opt => opt.MapFrom(src => src.Node));

            CreateMap<Tea2PlusFileTransferRequest, Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusFileTransfer>().ConvertUsing(ConvertTea2PlusFileTransferRequest);
            
            // The file transfer specification maps its Files explicitly. Each file entity then
            // goes through the IFileTransferEntity map a few lines below.
            this.CreateMap<ElvaRo.ApciPlusWrapper.Domain.IFileTransferSpecification, Torronix.ApciPlus.Architecture.Commands.FileTransfer.IFileTransferSpecification,
                    Torronix.ApciPlus.Tea2Plus.Commands.FileTransfer.FileTransferSpecification>()
                .ForMember(dest => dest.Files, opt => opt.MapFrom(src => src.Files));
            
            this.CreateMap<ElvaRo.ApciPlusWrapper.Domain.IFileTransferControl, Torronix.ApciPlus.Architecture.Commands.FileTransfer.IFileTransferControl,
                Torronix.ApciPlus.Tea2Plus.Commands.FileTransfer.FileTransferControl>();
            
            this.CreateMap<ElvaRo.ApciPlusWrapper.Domain.IFileTransferEntity, Torronix.ApciPlus.Architecture.Commands.FileTransfer.IFileTransferEntity,
                Torronix.ApciPlus.Tea2Plus.Commands.FileTransfer.FileTransferEntity>();

            // The DoIP entity request is built by a converter, while its properties and their
            // property values use the plain maps that follow.
            CreateMap<Tea2PlusDoipEntityRequest, Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusDoipEntityRequest>()
                .ConvertUsing(ConvertTea2PlusDoipEntityRequest);

            CreateMap<IDoipEntityRequestProperties, Torronix.ApciPlus.Tea2Plus.Commands.DoipEntityRequest.DoipEntityRequestProperties>()
                .ForMember(dest=>dest.Flags, opt=>opt.MapFrom(src=>src.Flags));
            
            CreateMap<ElvaRo.ApciPlusWrapper.Domain.EntityRequestProperty, Torronix.ApciPlus.Tea2Plus.Commands.DoipEntityRequest.EntityRequestProperty>();

            // Communication settings of the direct DoIP kind are sent by Include to the next map,
            // which builds them with ConvertDoipDirectCommunicationSetting.
            CreateMap<ICommunicationSettings, Torronix.ApciPlus.Communication.ICommunicationSettings>() .Include<IDoipDirectCommunicationSetting, Torronix.ApciPlus.DoIP.DoipDirectCommunicationSetting>();

            this.CreateMap<IDoipDirectCommunicationSetting, Torronix.ApciPlus.Communication.ICommunicationSettings, Torronix.ApciPlus.DoIP.DoipDirectCommunicationSetting>()
                .ConvertUsing(ConvertDoipDirectCommunicationSetting);

            // Connection settings are registered against the library interface and its concrete
            // ConnectionSettings class, and ConvertConnectionSettings builds the result.
            this.CreateMap<IConnectionSettings, Torronix.ApciPlus.Communication.IConnectionSettings, Torronix.ApciPlus.Communication.ConnectionSettings>().ConvertUsing(ConvertConnectionSettings);
        }
    }
}
