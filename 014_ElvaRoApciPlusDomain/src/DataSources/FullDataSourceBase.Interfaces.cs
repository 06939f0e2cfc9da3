using System;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2;
using Torronix.ApciPlus.Tea2.DataSource;
using Torronix.ApciPlus.Tea2Plus;

namespace ElvaRo.ApciPlus.Domain.DataSources
{

    /// <summary>
    /// Data source that is capable of supplying all information
    /// </summary>
    internal abstract partial class FullDataSourceBase : DataSourceBase,
        Interfaces.IProdComDataSource,
        Interfaces.IApciDataSource,
        IDataSource,
        IDisposable,
        Torronix.ApciPlus.Tea2.DataSource.IParameterDataSource,
        IPartnumberCaptionDataSource,
        IMidCaptionDataSource,
        IPidDataSource,
        IPpidDataSource,
        ISidDataSource,
        IPsidDataSource,
        IFmiCaptionDataSource,
        ILanguageData,
        IUnitConversionDataSource,
        ITestDataSource,
        ISignalSource,
        ISignalSourceProvider,
        Interfaces.IApciPlusDataSource,
        IParameterMetadataSource,
        IParameterBindingSource,
        Torronix.ApciPlus.Architecture.ValueRecord.IParameterDataSource,
        IParameterPresentationSource,
        IDtcDataSource,
        IFailureComponentDataSource,
        ISecuritySource,
        INodeNameCaptionSource,
        IParameterDidInfoSource,
        IMinMaxParameterSource,
        IOnVehicleTestDataSource,
        IComponentCaptionDataSource,
        IUnitDataSource,
        ITextDataSource,
        IDiagnosticObjectGroupDataSource,
        IHardwareInformationSource,
        ISoftwareInformationSource,
        IDtcImplementationInfoSource,
        IParameterCodesSource,
        IDiagnosticObjectGlobalDataSource,
        Interfaces.IHwSecuritySource,
        Interfaces.IProdComInternalDataSource
    {
    }
}
