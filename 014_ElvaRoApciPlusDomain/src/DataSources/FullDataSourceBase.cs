/*
 * Provides a default for every query that a data source can answer. It implements many data-source
 * interfaces at once, so a concrete subclass overrides only the queries its backing store
 * supports. The query members shown here are virtual and throw DataSourceQueryException unless
 * overridden. The exceptions are a few defaults: the type name as description, a no-op save, and
 * fixed vehicle-update timings. Several members forward to others: the out-parameter overloads
 * call their tuple-returning twins, and the two GetAllUnits implementations route to the Tea2 or
 * Tea2Plus unit lists. The facet properties return the instance itself, so by default one object
 * serves every role.
 */
using System.Collections.ObjectModel;
using ElvaRo.ApciPlus.Domain.Containers;
using ElvaRo.ApciPlus.Domain.Models.VehicleUpdate;
using ElvaRo.ApciPlus.Exceptions;
using ElvaRo.ApciPlus.Interfaces;
using Torronix.ApciPlus;
using Torronix.ApciPlus.ApciWrapper;
using static Torronix.ApciPlus.ApciWrapper.ApciDb;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Data;
using Torronix.ApciPlus.Tea2;
using Torronix.ApciPlus.Tea2.DataSource;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;
using Torronix.ApciPlus.Tea2Plus.ValueRecord.XmlDefinition;
using Tea2ParameterDataSource = Torronix.ApciPlus.Tea2.DataSource.IParameterDataSource;
using ValueRecordParameterDataSource = Torronix.ApciPlus.Architecture.ValueRecord.IParameterDataSource;
using Assembly = Torronix.ApciPlus.Tea2Plus.Entities.Assembly;

namespace ElvaRo.ApciPlus.Domain.DataSources;

internal abstract partial class FullDataSourceBase : DataSourceBase,
    IProdComDataSource,
    IApciDataSource,
    IDataSource,
    IDisposable,
    Tea2ParameterDataSource,
    IUnitConversionDataSource,
    IPartnumberCaptionDataSource,
    IMidCaptionDataSource,
    IPidDataSource,
    IPpidDataSource,
    ISidDataSource,
    IPsidDataSource,
    IFmiCaptionDataSource,
    ITestDataSource,
    ISignalSource,
    ISignalSourceProvider,
    IApciPlusDataSource,
    ILanguageData,
    IUnitDataSource,
    IDtcDataSource,
    ISecuritySource,
    IHwSecuritySource,
    IFailureComponentDataSource,
    INodeNameCaptionSource,
    IProdComInternalDataSource,
    IParameterCodesSource,
    IDiagnosticObjectGroupDataSource,
    IParameterMetadataSource,
    IParameterBindingSource,
    ValueRecordParameterDataSource,
    IParameterPresentationSource,
    IParameterDidInfoSource,
    IMinMaxParameterSource,
    ITextDataSource,
    IOnVehicleTestDataSource,
    IComponentCaptionDataSource,
    IHardwareInformationSource,
    ISoftwareInformationSource,
    IDtcImplementationInfoSource,
    IDiagnosticObjectGlobalDataSource
{
    /// <summary>
    /// Set once in the constructor and readonly afterwards, so every instance keeps the one builder
    /// it was created with.
    /// </summary>
    private readonly IDataDefinitionBuilder dataDefinitionBuilder;

    /// <summary>
    /// The builder receives this while the base constructor is still running. Derived constructor
    /// bodies have not run yet at that moment, so any virtual member the builder calls during its
    /// own construction sees derived fields at their default values.
    /// </summary>
    protected FullDataSourceBase()
    {
        dataDefinitionBuilder = new DataDefinitionBuilder1_2(null, this);
    }

    /// <summary>
    /// The explicit getter and setter forward to the inherited Name, so a name set through
    /// IElvaRoDataSource and one set through the base class are the same value.
    /// </summary>
    string IElvaRoDataSource.Name
    {
        get => Name;
        set => Name = value;
    }

    /// <summary>
    /// An explicit auto-property with its own backing field, reachable only through ILanguageData.
    /// It stays null until a caller sets it. SetDefaultLanguage in this class throws instead of
    /// assigning it.
    /// </summary>
    string ILanguageData.Language { get; set; }

    /// <summary>
    /// Each facet property returns this by default, so a caller asking for the metadata, binding,
    /// presentation, DID or min/max source gets the same object. A subclass can override one
    /// property to hand that single role to a separate object and leave the other roles here.
    /// </summary>
    public virtual IParameterMetadataSource MetadataSource => this;

    public virtual IParameterBindingSource BindingSource => this;

    public virtual IParameterPresentationSource PresentationSource => this;

    public virtual IParameterDidInfoSource DidInfoSource => this;

    public virtual IMinMaxParameterSource MinMaxParameterSource => this;

    /// <summary>
    /// Same pattern as the parameter facets: unless overridden, signal lookups go back to this
    /// object's PID/PPID members, which throw until a subclass overrides them.
    /// </summary>
    public virtual ISignalSource SignalSource => this;

    /// <summary>
    /// GetType resolves the runtime type, so a subclass named ExampleSource returns
    /// "ExampleSource", not the name of this base class. The empty-string fallback means callers
    /// never receive null.
    /// </summary>
    public virtual string GetDescription() => GetType().Name ?? "";

    /// <summary>
    /// Unlike the query members, the default does nothing and raises nothing. A data source that
    /// cannot persist a container therefore ignores the call silently.
    /// </summary>
    public virtual void SaveDataSourceContainer(IDataSourceContainer dataSourceContainer)
    {
    }

    /// <summary>
    /// Both unit lists throw by default. Each serves a different interface below, so overriding one
    /// lights up only that interface.
    /// </summary>
    public virtual List<Unit> GetAllTea2Units() => throw new DataSourceQueryException();

    public virtual List<Unit> GetAllTea2PlusUnits() => throw new DataSourceQueryException();

    /// <summary>
    /// IUnitDataSource is answered from the Tea2Plus list. Overriding GetAllTea2PlusUnits is enough
    /// to serve this interface.
    /// </summary>
    List<Unit> IUnitDataSource.GetAllUnits() => GetAllTea2PlusUnits();

    /// <summary>
    /// IUnitConversionDataSource is answered from the Tea2 list instead. The two GetAllUnits calls
    /// can therefore return different sets from the same object.
    /// </summary>
    List<Unit> IUnitConversionDataSource.GetAllUnits() => GetAllTea2Units();

    /// <summary>
    /// An explicit interface implementation is not virtual, so a subclass cannot override it. To
    /// answer this Tea2 query, a subclass has to list Tea2ParameterDataSource again and
    /// re-implement the member.
    /// </summary>
    List<string> Tea2ParameterDataSource.GetParameterCodes(FilterExpression<IParameterFilter> filter) => throw new DataSourceQueryException();

    public virtual IEnumerable<string> GetSupportedLanguages() => throw new DataSourceQueryException();

    public virtual void SetDefaultLanguage() => throw new DataSourceQueryException();

    /// <summary>
    /// This tuple-returning overload is the one to override. The out-parameter overload calls it,
    /// so both signatures follow one implementation.
    /// </summary>
    public virtual (double outValue, short deltaNumberOfDecimals) ConvertToUnit(double value, byte quantityCode, byte unitCode,
        byte unitToCode)
        => throw new DataSourceQueryException();

    /// <summary>
    /// Unpacks the tuple into the out parameters. For example, an override returning (32.0, 1)
    /// yields outValue 32.0 and deltaNumberOfDecimals 1. Without an override, the inner call throws
    /// before either out value is assigned.
    /// </summary>
    public virtual void ConvertToUnit(double value, byte quantityCode, byte unitCode, byte unitToCode,
        out double outValue, out short deltaNumberOfDecimals)
    {
        var result = ConvertToUnit(value, quantityCode, unitCode, unitToCode);
        outValue = result.outValue;
        deltaNumberOfDecimals = result.deltaNumberOfDecimals;
    }

    public virtual List<Unit> GetAlternativeUnitsByMeasurementSystem(byte unitCode, byte quantityCode, string measurementLocaleCode) =>
        throw new DataSourceQueryException();

    public virtual List<Tea2ParameterPresentation> GetCaptionsAndDescriptions(List<string> parameterCodes) => throw new DataSourceQueryException();

    public virtual string GetDisplayCondition(byte mid, string msw, string parameterCode) => throw new DataSourceQueryException();

    public virtual Dictionary<string, string> GetDisplayConditions(byte mid, string msw, List<string> parameterCodes) =>
        throw new DataSourceQueryException();

    public virtual Dictionary<string, string> GetDisplayConditions(List<MidMswDst1Tuple> midMswTuples, List<string> parameterCodes) =>
        throw new DataSourceQueryException();

    /// <summary>
    /// The params array lets callers pass enum codes inline. An empty call passes a zero-length
    /// array, which the default still rejects with the exception.
    /// </summary>
    public virtual Dictionary<int, string> GetEnumCaptions(params int[] enums) => throw new DataSourceQueryException();

    public virtual string GetEnumValueCaption(byte enumValueCode, int enumCode) => throw new DataSourceQueryException();

    public virtual Dictionary<int, string> GetEnumValueCaptions(List<byte> enumValueCodess, int enumCode) =>
        throw new DataSourceQueryException();

    public virtual Dictionary<byte, double> GetEnumValues(int enumCode) => throw new DataSourceQueryException();

    public virtual FmiCaptionResults GetFmiCaptions(params byte[] fmis)
        => throw new DataSourceQueryException();

    public virtual IMidCaptionResults GetMidCaptions(IList<MidProductIdCaptionArgument> mids) => throw new DataSourceQueryException();

    /// <summary>
    /// Overriding this tuple form also serves the out-parameter overload below. That overload
    /// deconstructs the tuple straight into minParam and maxParam.
    /// </summary>
    public virtual (string minParam, string maxParam) GetMinAndMaxParameterCodesForParameterCode(string paramCode, byte mid,
        string partNumber) => throw new DataSourceQueryException();

    public virtual void GetMinAndMaxParameterCodesForParameterCode(string paramCode, byte mid, string partNumber, out string minParam,
        out string maxParam)
    {
        (minParam, maxParam) = GetMinAndMaxParameterCodesForParameterCode(paramCode, mid, partNumber);
    }

    /// <summary>
    /// The overloads differ only by parameter list. Each must be overridden separately, because
    /// none of them forwards to another.
    /// </summary>
    public virtual List<string> GetParameterCodes(byte mid, string msw, byte level, int groupCode)
        => throw new DataSourceQueryException();

    public virtual ReadOnlyCollection<string> GetParameterCodes(FilterExpression<IParameterFilter> filter, IVehicle vehicle)
        => throw new DataSourceQueryException();

    public virtual Dictionary<int, string> GetParameterGroups(MidMswDst1Tuple midMswDst1Tuple) => throw new DataSourceQueryException();

    public virtual ParameterStruct GetParameterProperties(string parameterCode, byte mid, string partNumber, string ds1PartNumber) =>
        throw new DataSourceQueryException();

    public virtual ParameterPropertiesData GetParameterPropertiesData(SearchProperties searchProperties, byte mid, string mswPartNumber,
        string ds1PartNumber, byte level, int group, int inclusiveFilterIds, int exclusiveFilterIds, int productId)
        => throw new DataSourceQueryException();

    public virtual ParameterPropertiesData GetParameterPropertiesData(SearchProperties properties, IParameterFilter filter) =>
        throw new DataSourceQueryException();

    public virtual IReadOnlyDictionary<string, string> GetFreezeFrameParameters() => throw new DataSourceQueryException();

    /// <summary>
    /// Not a throwing default: it returns a new settings object on every call, so a caller that
    /// changes it does not affect later calls. The disconnection timeout of 600 seconds equals 120
    /// polling intervals of 5 seconds.
    /// </summary>
    public virtual IVehicleUpdateExecutionSettings GetVehicleUpdateExecutionSettings() => new VehicleUpdateExecutionSettings
    {
        SseDisconnectionTimeoutSeconds = 600,
        SsePollingIntervalSeconds = 5
    };

    public virtual string GetPartCaption(string partNumber) => throw new DataSourceQueryException();

    public virtual IPartCaptionResults GetPartCaptions(IList<string> partNumbers) => throw new DataSourceQueryException();

    /// <summary>
    /// The PID, PPID, PSID and SID caption and detail lookups share one rule: the params arrays
    /// accept any count, including none, and every one of them throws until a subclass overrides
    /// it.
    /// </summary>
    public virtual PidCaptionResults GetPidCaptions(params short[] pidNumbers) => throw new DataSourceQueryException();

    public virtual ISignalDetails GetPidDetails(short pid) => throw new DataSourceQueryException();

    public virtual PpidCaptionResults GetPpidCaptions(params short[] ppidNumbers) => throw new DataSourceQueryException();

    public virtual ISignalDetails GetPpidDetails(short ppid) => throw new DataSourceQueryException();

    public virtual PsidCaptionResults GetPsidCaptionsForMid(byte Mid, params short[] psidNumbers) => throw new DataSourceQueryException();

    public virtual PsidFmiCaptionsResult GetPsidFmiCaptions(byte Mid, params PsidFmiTuple[] psidFmi) =>
        throw new DataSourceQueryException();

    public virtual string GetSidCaption(byte mid, short sid) => throw new DataSourceQueryException();

    public virtual SidCaptionResults GetSidCaptionsForMid(byte mid, params short[] sidNumbers) => throw new DataSourceQueryException();

    public virtual TestInfo GetTestInfo(Tea2Node node) => throw new DataSourceQueryException();

    public virtual Unit GetUnit(byte unitIdentifier, byte quantityId) => throw new DataSourceQueryException();

    public virtual List<Unit> GetUnitsForPhysicalDimension(byte quantityCode) => throw new DataSourceQueryException();

    /// <summary>
    /// The list and single forms of the DTC support checks, the list forms here and
    /// IsDtcSupportedByMsw further down, are independent virtuals. Overriding IsDtcSupportedByMsw
    /// does not change what AreDtcsSupportedByMsw returns.
    /// </summary>
    public virtual bool AreDtcsSupportedByMsw(List<Dtc> dtcs, string msw) => throw new DataSourceQueryException();

    public virtual bool AreDtcsSupportedByMsw(List<ushort> faultCodes, string msw) => throw new DataSourceQueryException();

    public virtual Dictionary<uint, string> FillWithTranslatedCaptions(IEnumerable<TextPropertyValue> ids) =>
        throw new DataSourceQueryException();

    public virtual List<Unit> GetAlternativeUnitsByMeasurementSystem(string globalId, string measurmentSystemGlobalId) =>
        throw new DataSourceQueryException();

    public virtual Assembly GetAssembly(string hardwarePartnumber) => throw new DataSourceQueryException();

    public virtual IDictionary<string, ITestBinding> GetBindings(FilterExpression<ITestFilter> filter, INode node) =>
        throw new DataSourceQueryException();

    /// <summary>
    /// The GetCaptions overloads are told apart by argument type: NodeName values, test filters
    /// with a node, or component filters. Each serves a different interface and must be overridden
    /// on its own.
    /// </summary>
    public virtual Dictionary<NodeName, NodeNameCaptions> GetCaptions(IEnumerable<NodeName> nodeNames) =>
        throw new DataSourceQueryException();

    public virtual NodeNameCaptions GetCaptions(NodeName nodeName) => throw new DataSourceQueryException();

    public virtual IDictionary<string, ITestCaption> GetCaptions(FilterExpression<ITestFilter> filter, INode node) =>
        throw new DataSourceQueryException();

    public virtual IDictionary<string, IComponentCaption> GetCaptions(FilterExpression<IComponentFilter> filter) =>
        throw new DataSourceQueryException();

    /// <summary>
    /// The three GetComponents overloads select components by node name plus identifiers, by node
    /// name alone, or by node family. The first returns a dictionary keyed by component identifier;
    /// the other two return lists.
    /// </summary>
    public virtual IDictionary<ushort, FailureComponentData> GetComponents(string msw, NodeName nodeName,
        IEnumerable<ushort> failureComponentIdentifiers, bool translatedTexts) => throw new DataSourceQueryException();

    public virtual List<FailureComponentData> GetComponents(string msw, NodeName nodeName, bool translatedTexts) =>
        throw new DataSourceQueryException();

    public virtual List<FailureComponentData> GetComponents(string msw, ushort nodeFamily, bool translatedTexts) =>
        throw new DataSourceQueryException();

    public virtual string GetComponentsXml(string msw, ushort nodeFamily) => throw new DataSourceQueryException();

    public virtual IDictionary<string, ITestDefinition> GetDefinitions(FilterExpression<ITestFilter> filter) =>
        throw new DataSourceQueryException();

    public virtual IDictionary<string, ITestDefinition> GetDefinitions(FilterExpression<ITestFilter> filter, INode node) =>
        throw new DataSourceQueryException();

    /// <summary>
    /// The five GetDiagnosticObjectGroups variants accept no argument, parameter objects, MSW
    /// names, a single parameter code, or a type string. None forwards to another, so each throws
    /// until overridden.
    /// </summary>
    public virtual DiagnosticObjectGroupCollection GetDiagnosticObjectGroups() => throw new DataSourceQueryException();

    public virtual DiagnosticObjectGroupCollection GetDiagnosticObjectGroups(IList<IParameter> parameters) =>
        throw new DataSourceQueryException();

    public virtual DiagnosticObjectGroupCollection GetDiagnosticObjectGroups(IList<string> MSWs) => throw new DataSourceQueryException();

    public virtual DiagnosticObjectGroupCollection GetDiagnosticObjectGroups(string parameterCode) => throw new DataSourceQueryException();

    public virtual DiagnosticObjectGroupCollection GetDiagnosticObjectGroupsByType(string type) => throw new DataSourceQueryException();

    public virtual ReadOnlyCollection<string> GetDiagnosticObjectGroupTypes() => throw new DataSourceQueryException();

    public virtual IList<IParameterDidInfo> GetDidInfo(IParameterFilter filter, IVehicle vehicle) => throw new DataSourceQueryException();

    public virtual IDictionary<byte, string> GetDtcFailureTypeCaptions(Dtc[] dtc) => throw new DataSourceQueryException();

    public virtual IDtcImplementationInfo GetDtcImplementationInfo(string msw, string failureComponentDoid, byte ftb) =>
        throw new DataSourceQueryException();

    public virtual IDtcImplementationInfo GetDtcImplementationInfo(INode node, IFault fault) => throw new DataSourceQueryException();

    public virtual IDictionary<DtcStatusByte, string> GetDtcStatusCaptions() => throw new DataSourceQueryException();

    public virtual Dictionary<byte, Dtc> GetFailureComponentDictionary(DoidFilter doidFilter, List<Tea2PlusNode> nodes) =>
        throw new DataSourceQueryException();

    public virtual HardwareInformation GetHardwareOrPblInformation(string partnumber) => throw new DataSourceQueryException();

    public virtual List<MeasurementSystem> GetMeasurementSystems() => throw new DataSourceQueryException();

    /// <summary>
    /// The node and vehicle overloads of GetParameterBindings are separate virtuals. A subclass
    /// supporting both scopes overrides both.
    /// </summary>
    public virtual IList<IParameterBinding> GetParameterBindings(FilterExpression<IParameterFilter> filter, INode node,
        ParameterAccessType preferredReadAccess)
        => throw new DataSourceQueryException();

    public virtual IList<IParameterBinding> GetParameterBindings(FilterExpression<IParameterFilter> filter, IVehicle vehicle, ParameterAccessType preferredReadAccess) => throw new DataSourceQueryException();

    public virtual ReadOnlyCollection<string> GetParameterCodes(DiagnosticObjectGroupCollection groups) =>
        throw new DataSourceQueryException();

    /// <summary>
    /// The four-argument overload adds flags for group and translated-text inclusion. The
    /// two-argument overload below does not call it, so overriding one leaves the other throwing.
    /// </summary>
    public virtual IList<IParameterMetadata> GetParameterMetadata(FilterExpression<IParameterFilter> filter,
        bool includeDiagnosticObjectGroups, bool includeTranslatedTexts, IVehicle vehicle)
        => throw new DataSourceQueryException();

    public virtual IList<IParameterMetadata> GetParameterMetadata(FilterExpression<IParameterFilter> filter, IVehicle vehicle) => throw new DataSourceQueryException();

    public virtual IList<IParameterPresentation> GetParameterPresentations(FilterExpression<IParameterFilter> filter, IVehicle vehicle) =>
        throw new DataSourceQueryException();

    public virtual PhysicalDimension GetPhysicalDimension(string glogbalId) => throw new DataSourceQueryException();

    public virtual IRelationsResult GetRelations(FilterExpression<IParameterFilter> filter, IVehicle vehicle) =>
        throw new DataSourceQueryException();

    /// <summary>
    /// The security queries cover several lookups: MSW level data, hardware and PBL key data, DoIP
    /// support and reset times. Each throws by default and is overridden per data source.
    /// </summary>
    public virtual IDictionary<string, LevelSecurityData> GetSecurityData(IEnumerable<string> msws) => throw new DataSourceQueryException();

    public virtual ISecurityData GetMhwSecurityData(string hwPartNumber) => throw new DataSourceQueryException();

    public virtual ISecurityData GetPblSecurityData(string pblPartNumber, string chassisId, NodeName nodeName, string programmingScriptId) =>
        throw new DataSourceQueryException();

    public virtual bool IsDoipSupported(string pblPartnumber, string hwPartNumber) => throw new DataSourceQueryException();

    public virtual MaximumResetTimes GetMaximumResetTimes(string pblPartnumber, string hwPartnumber) => throw new DataSourceQueryException();

    public virtual SoftwareInformation GetSoftwareInformation(string softwarePartnumber) => throw new DataSourceQueryException();

    /// <summary>
    /// The string overloads of GetUnit and GetUnitsFromPhysicalDimension look units up by global
    /// identifier. The byte overload earlier uses unit and quantity codes; it is a separate member
    /// with its own default.
    /// </summary>
    public virtual Unit GetUnit(string globalId) => throw new DataSourceQueryException();

    public virtual List<Unit> GetUnitsFromPhysicalDimension(PhysicalDimension pd) => throw new DataSourceQueryException();

    public virtual List<Unit> GetUnitsFromPhysicalDimension(string globalId) => throw new DataSourceQueryException();

    public virtual bool IsDtcSupportedByMsw(Dtc dtc, string msw) => throw new DataSourceQueryException();

    public virtual bool IsDtcSupportedByMsw(ushort faultCode, string msw) => throw new DataSourceQueryException();

    public virtual uint GetUnitCaptionId(string unitGlobalId) => throw new DataSourceQueryException();

    /// <summary>
    /// Declared abstract, so every concrete subclass must implement it. It receives the key
    /// calculator together with the name, main software and access level for the security data it
    /// builds.
    /// </summary>
    protected abstract ISecurityData CreateMswSecurityData(IKeyCalculator keyCalculator, string name, string mainSoftware,
        byte accessLevel);
}
