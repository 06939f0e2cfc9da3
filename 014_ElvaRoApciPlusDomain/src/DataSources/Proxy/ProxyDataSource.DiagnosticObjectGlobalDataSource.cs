using ElvaRo.ApciPlus.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2;
using Torronix.ApciPlus.Tea2.DataSource;
using Torronix.ApciPlus.Tea2Plus;

namespace ElvaRo.ApciPlus.Domain.DataSources.Proxy
{

    /// <summary>
    /// Implements all data source interfaces as a proxy which sends data source
    /// function calls to the correct ScriptingHost object.
    /// The host is created on demand when an underlaying data source function
    /// is called.
    /// </summary>
    /// <remarks>
    /// Only typed expressions are supported which means that e.g. properties and method overloading
    /// are not supported. This means that all such exports needs to be hard coded.
    /// This is picked up in testcases by accessing all exports from the data source interfaces.
    /// </remarks>
    internal partial class ProxyDataSource : DataSourceBase, IProdComDataSource, IApciDataSource, IDataSource, IDisposable,
        Torronix.ApciPlus.Tea2.DataSource.IParameterDataSource, IPartnumberCaptionDataSource, IMidCaptionDataSource, IPidDataSource,
        IPpidDataSource, ISidDataSource, IPsidDataSource, IFmiCaptionDataSource, ILanguageData, IUnitConversionDataSource,
        ITestDataSource, ISignalSource, ISignalSourceProvider, IApciPlusDataSource, IParameterMetadataSource, IParameterBindingSource,
        Torronix.ApciPlus.Architecture.ValueRecord.IParameterDataSource, IParameterPresentationSource, IDtcDataSource,
        IFailureComponentDataSource, ISecuritySource, INodeNameCaptionSource, IParameterDidInfoSource, IMinMaxParameterSource,
        IOnVehicleTestDataSource, IComponentCaptionDataSource, IUnitDataSource, ITextDataSource, IDiagnosticObjectGroupDataSource,
        IHardwareInformationSource, ISoftwareInformationSource, IDtcImplementationInfoSource, IParameterCodesSource,
        IDiagnosticObjectGlobalDataSource, IHwSecuritySource, IProdComInternalDataSource
    {
        #region IDiagnosticObjectGlobalDataSource

        /// <inheritdoc/>
        public uint GetUnitCaptionId(string unitGlobalId)
        {
            // Each export forwards one call to the scripting host. The class remarks say only
            // typed expressions are supported, so each export has its own wrapper and the type
            // argument is spelled out to match the member's return type.
            return ExecuteDataSourceExpression<uint>(s => s.GetUnitCaptionId(unitGlobalId));
        }

        /// <inheritdoc/>
        public string GetUnitDefaultCaption(string unitGlobalId)
        {
            return ExecuteDataSourceExpression<string>(s => s.GetUnitDefaultCaption(unitGlobalId));
        }

        /// <inheritdoc/>
        public string GetUnitPhysicalDimension(string unitGlobalId)
        {
            return ExecuteDataSourceExpression<string>(s => s.GetUnitPhysicalDimension(unitGlobalId));
        }

        /// <inheritdoc/>
        public double GetUnitFactorSiToUnit(string unitGlobalId)
        {
            // The factor and the offset are fetched by separate calls. A conversion that needs
            // both makes two host round trips for the same unitGlobalId.
            return ExecuteDataSourceExpression<double>(s => s.GetUnitFactorSiToUnit(unitGlobalId));
        }

        /// <inheritdoc/>
        public double GetUnitOffsetSiToUnit(string unitGlobalId)
        {
            return ExecuteDataSourceExpression<double>(s => s.GetUnitOffsetSiToUnit(unitGlobalId));
        }

        /// <inheritdoc/>
        public int GetUnitDeltaNumberOfDecimals(string unitGlobalId)
        {
            return ExecuteDataSourceExpression<int>(s => s.GetUnitDeltaNumberOfDecimals(unitGlobalId));
        }

        /// <inheritdoc/>
        public bool GetUnitInvertCalculationSIToUnit(string unitGlobalId)
        {
            // This is a separate lookup from the factor and offset, so callers wanting the full
            // conversion rule for a unit make three calls.
            return ExecuteDataSourceExpression<bool>(s => s.GetUnitInvertCalculationSIToUnit(unitGlobalId));
        }

        /// <inheritdoc/>
        public uint GetPhysicalDimensionCaptionId(string pdGlobalId)
        {
            return ExecuteDataSourceExpression<uint>(s => s.GetPhysicalDimensionCaptionId(pdGlobalId));
        }

        /// <inheritdoc/>
        public string GetPhysicalDimensionDefaultCaption(string pdGlobalId)
        {
            return ExecuteDataSourceExpression<string>(s => s.GetPhysicalDimensionDefaultCaption(pdGlobalId));
        }

        /// <inheritdoc/>
        public byte GetEnumDataSize(string enumGlobalId)
        {
            // The type argument is byte to match the member's return type. Widening it here would
            // make the expression type differ from the member it forwards to.
            return ExecuteDataSourceExpression<byte>(s => s.GetEnumDataSize(enumGlobalId));
        }

        /// <inheritdoc/>
        public int GetEnumValuesCount(string enumGlobalId)
        {
            return ExecuteDataSourceExpression<int>(s => s.GetEnumValuesCount(enumGlobalId));
        }

        /// <inheritdoc/>
        public IEnumerable<IEnumValueData> GetEnumValues(string enumGlobalId)
        {
            // The sequence is handed back as the host returns it, with no copying or materialising
            // here.
            return ExecuteDataSourceExpression<IEnumerable<IEnumValueData>>(s => s.GetEnumValues(enumGlobalId));
        }

        /// <inheritdoc/>
        public IEnumName GetEnumName(string enumGlobalId)
        {
            return ExecuteDataSourceExpression<IEnumName>(s => s.GetEnumName(enumGlobalId));
        }

        /// <inheritdoc/>
        public string GetFormulaCategory(string formulaGlobalId)
        {
            return ExecuteDataSourceExpression<string>(s => s.GetFormulaCategory(formulaGlobalId));
        }

        /// <inheritdoc/>
        public string GetFormulaExpression(string formulaGlobalId)
        {
            return ExecuteDataSourceExpression<string>(s => s.GetFormulaExpression(formulaGlobalId));
        }

        /// <inheritdoc/>
        public string GetCaption(uint captionId)
        {
            // This lookup is keyed by a numeric caption id, not a global id. It pairs with the
            // Get*CaptionId members in this region, whose uint results are what it takes.
            return ExecuteDataSourceExpression<string>(s => s.GetCaption(captionId));
        }

        /// <inheritdoc/>
        public uint GetDiagnosticObjectGroupCaptionId(string diagObjectGroupGlobalId)
        {
            return ExecuteDataSourceExpression<uint>(s => s.GetDiagnosticObjectGroupCaptionId(diagObjectGroupGlobalId));
        }

        /// <inheritdoc/>
        public string GetDiagnosticObjectGroupDefaultCaption(string diagObjectGroupGlobalId)
        {
            return ExecuteDataSourceExpression<string>(s => s.GetDiagnosticObjectGroupDefaultCaption(diagObjectGroupGlobalId));
        }

        /// <inheritdoc/>
        public string GetDiagnosticObjectGroupType(string diagObjectGroupGlobalId)
        {
            return ExecuteDataSourceExpression<string>(s => s.GetDiagnosticObjectGroupType(diagObjectGroupGlobalId));
        }
        #endregion

        /// <summary>
        /// Gets the freeze frame related parameters.
        /// </summary>
        /// <returns>A read only dictionary containing all related parameters as a pair of
        /// <see cref="IParameter.Identifier"/> and <see cref="IParameter.InternalName"/></returns>
        public IReadOnlyDictionary<string, string> GetFreezeFrameParameters()
        {
            // This export sits outside the IDiagnosticObjectGlobalDataSource region and takes no
            // argument, so the expression captures no caller value.
            return ExecuteDataSourceExpression<IReadOnlyDictionary<string, string>>(s => s.GetFreezeFrameParameters());
        }
    }
}
