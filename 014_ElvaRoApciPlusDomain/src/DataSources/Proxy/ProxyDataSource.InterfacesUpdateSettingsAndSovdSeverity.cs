/*
 * Supplies two members of the proxy data source that serves the many data-source interfaces it
 * declares. Vehicle-update execution settings are obtained by handing ExecuteDataSourceExpression
 * a lambda that calls the same-named method on whatever source object that helper passes in. SOVD
 * severity lookup is not served through this proxy and throws instead. Neither method reads or
 * writes any fields here, and neither needs calls in any particular order.
 */
using AutoMapper;
using ElvaRo.ApciPlus.Interfaces;
using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2;
using Torronix.ApciPlus.Tea2.DataSource;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Entities.Enums;
using IParameterDataSource = Torronix.ApciPlus.Tea2.DataSource.IParameterDataSource;
using Dtc = Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.Dtc;

namespace ElvaRo.ApciPlus.Domain.DataSources.Proxy
{
    internal partial class ProxyDataSource : DataSourceBase,
        IElvaRoDataSource,
        IApciDataSource,
        Torronix.ApciPlus.Architecture.IDataSource,
        IDisposable,
        Torronix.ApciPlus.Tea2.DataSource.IParameterDataSource,
        Torronix.ApciPlus.Tea2.IPartnumberCaptionDataSource,
        Torronix.ApciPlus.Tea2.DataSource.IMidCaptionDataSource,
        Torronix.ApciPlus.Tea2.DataSource.IPidDataSource,
        Torronix.ApciPlus.Tea2.DataSource.IPpidDataSource,
        Torronix.ApciPlus.Tea2.DataSource.ISidDataSource,
        Torronix.ApciPlus.Tea2.DataSource.IPsidDataSource,
        Torronix.ApciPlus.Tea2.DataSource.IFmiCaptionDataSource,
        Torronix.ApciPlus.Architecture.ILanguageData,
        Torronix.ApciPlus.Tea2.DataSource.IUnitConversionDataSource,
        Torronix.ApciPlus.Tea2.DataSource.ITestDataSource,
        Torronix.ApciPlus.Tea2.DataSource.ISignalSource,
        Torronix.ApciPlus.Tea2.DataSource.ISignalSourceProvider,
        IApciPlusDataSource,
        Torronix.ApciPlus.Architecture.ValueRecord.IParameterMetadataSource,
        Torronix.ApciPlus.Architecture.ValueRecord.IParameterBindingSource,
        Torronix.ApciPlus.Architecture.ValueRecord.IParameterDataSource,
        Torronix.ApciPlus.Architecture.ValueRecord.IParameterPresentationSource,
        Torronix.ApciPlus.Tea2Plus.IDtcDataSource,
        Torronix.ApciPlus.Tea2Plus.IFailureComponentDataSource,
        Torronix.ApciPlus.Tea2Plus.ISecuritySource,
        Torronix.ApciPlus.Tea2Plus.INodeNameCaptionSource,
        Torronix.ApciPlus.Architecture.ValueRecord.IParameterDidInfoSource,
        Torronix.ApciPlus.Architecture.ValueRecord.IMinMaxParameterSource,
        Torronix.ApciPlus.Architecture.IOnVehicleTestDataSource,
        Torronix.ApciPlus.Architecture.IComponentCaptionDataSource,
        Torronix.ApciPlus.Tea2Plus.IUnitDataSource,
        Torronix.ApciPlus.Architecture.ITextDataSource,
        Torronix.ApciPlus.Tea2Plus.IDiagnosticObjectGroupDataSource,
        Torronix.ApciPlus.Tea2Plus.IHardwareInformationSource,
        Torronix.ApciPlus.Tea2Plus.ISoftwareInformationSource,
        Torronix.ApciPlus.Architecture.IDtcImplementationInfoSource,
        Torronix.ApciPlus.Tea2Plus.IParameterCodesSource,
        Torronix.ApciPlus.Architecture.ValueRecord.IDiagnosticObjectGlobalDataSource,
        IHwSecuritySource,
        IElvaRoInternalDataSource
    {
        // The result is returned exactly as ExecuteDataSourceExpression yields it, with no
        // caching, checking or conversion, so whatever that call produces, including null, reaches
        // the caller unchanged.
        public Models.VehicleUpdate.IVehicleUpdateExecutionSettings GetVehicleUpdateExecutionSettings()
        {
            // The lambda parameter s is whichever source ExecuteDataSourceExpression supplies; the
            // helper decides which source that is and how failures are handled.
            return ExecuteDataSourceExpression(s => s.GetVehicleUpdateExecutionSettings());
        }

        // The return type maps each Dtc to a SovdSeverity, but this body never reads dtc or
        // mswPartNumber.
        public IDictionary<Dtc, SovdSeverity> GetSovdSeverity(Dtc[] dtc, string mswPartNumber)
        {
            // Throws for every input, including a null or empty dtc array, before any lookup
            // happens, so callers that reach this proxy must expect NotSupportedException rather
            // than an empty dictionary.
            throw new NotSupportedException();
        }
    }
}
