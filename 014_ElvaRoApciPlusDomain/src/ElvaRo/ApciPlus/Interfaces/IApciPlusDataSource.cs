using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2Plus;

namespace ElvaRo.ApciPlus.Interfaces;

/// <summary>
/// The APCI+ (TEA2+) side of a data source: every source the stack reads TEA2+ data from,
/// as IApciDataSource gathers the TEA2 ones.
/// </summary>
public interface IApciPlusDataSource : IDataSource, IParameterMetadataSource, IParameterBindingSource, IParameterDataSource,
    IParameterPresentationSource, IDtcDataSource, IFailureComponentDataSource, ISecuritySource, INodeNameCaptionSource,
    IParameterDidInfoSource, IMinMaxParameterSource, IOnVehicleTestDataSource, IComponentCaptionDataSource, IUnitDataSource,
    ITextDataSource, IDiagnosticObjectGroupDataSource, IHardwareInformationSource, ISoftwareInformationSource,
    IDtcImplementationInfoSource, IParameterCodesSource, IDiagnosticObjectGlobalDataSource
{
}
