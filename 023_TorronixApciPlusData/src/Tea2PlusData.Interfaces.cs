using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2Plus;

namespace Torronix.ApciPlus.Data;

public partial class Tea2PlusData : IDataSource, IDisposable, IParameterMetadataSource, IWantCaptions, IParameterBindingSource,
 IParameterDataSource, IParameterPresentationSource, ILanguageData, IDtcDataSource, IFailureComponentDataSource,
 ISecuritySource, INodeNameCaptionSource, IParameterDidInfoSource, IMinMaxParameterSource, IOnVehicleTestDataSource,
 IComponentCaptionDataSource, IUnitDataSource, ITextDataSource, IDiagnosticObjectGroupDataSource,
 IHardwareInformationSource, ISoftwareInformationSource, IDtcImplementationInfoSource, IParameterCodesSource,IT3DataSource,IAuthorizedUsageGroupSource
{
}
