/*
 * Presents a single object behind many data-source interfaces by passing each query on to an
 * ordered list of IElvaRoDataSource instances taken from dependency injection. The constructor
 * picks the sources whose DataSourceAttribute type flags cover the requested DataSourceType, sorts
 * them by the attribute's Order, gives each one the proxy's name and builds a description string.
 * Every query method wraps its call in a lambda expression. ExecuteDataSourceExpression compiles
 * that lambda and reads its method name for tracing. ExecuteDataSource then tries the sources in
 * order: Empty ones are skipped, a DataSourceQueryException falls through to the next source, and
 * any other exception stops the search.
 */
using System.Diagnostics;
using System.Linq.Expressions;
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using ElvaRo.ApciPlus.Domain.Containers;
using ElvaRo.ApciPlus.Exceptions;
using ElvaRo.ApciPlus.Interfaces;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Tea2.DataSource;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;

namespace ElvaRo.ApciPlus.Domain.DataSources.Proxy;

internal partial class ProxyDataSource : DataSourceBase, IElvaRoDataSource, ISignalSource, IParameterMetadataSource,
    IParameterBindingSource, IParameterPresentationSource, IDtcDataSource, IFailureComponentDataSource, ISecuritySource,
    INodeNameCaptionSource, IParameterDidInfoSource, IMinMaxParameterSource, IOnVehicleTestDataSource,
    IComponentCaptionDataSource, IUnitDataSource, ITextDataSource, IDiagnosticObjectGroupDataSource,
    IParameterCodesSource, IHardwareInformationSource,
    ISoftwareInformationSource, IDtcImplementationInfoSource, IDiagnosticObjectGlobalDataSource, IHwSecuritySource,
    IElvaRoInternalDataSource
{
    private readonly string description;
    /// <summary>
    /// Read once per type from the assembly that holds FullDataSourceBase, and appended to every
    /// proxy's description.
    /// </summary>
    private static readonly string dataSourceVersion = typeof(FullDataSourceBase).Assembly.GetName().Version.ToString();
    /// <summary>
    /// The list order is the fallback priority: the first non-Empty source that answers without a
    /// query exception wins.
    /// </summary>
    private readonly IReadOnlyList<IElvaRoDataSource> dataSources;

    public ProxyDataSource(
        [System.Diagnostics.CodeAnalysis.DisallowNull]
        string name,
        [System.Diagnostics.CodeAnalysis.DisallowNull]
        IServiceProvider serviceProvider,
        [System.Diagnostics.CodeAnalysis.DisallowNull]
        DataSourceType dataSourceType)
    {
        // The name must not be blank, because it is written into every selected source.
        ArgumentException.ThrowIfNullOrWhiteSpace(name);
        ArgumentNullException.ThrowIfNull(serviceProvider);
        ArgumentNullException.ThrowIfNull(dataSourceType);

        Name = name;

        // This call renames the returned instances as a side effect. If the provider hands out
        // shared instances, every other holder sees the new name.
        this.dataSources = GetElvaRoDataSources(name, serviceProvider, dataSourceType);

        // For two sources described as "A" and "B", the description is "ProxyDataSource [A, B]"
        // followed by the assembly version.
        var values = string.Join(", ", dataSources.Select(ds => ds.GetDescription()));
        this.description = $"{nameof(ProxyDataSource)} [{values}] {dataSourceVersion}";
    }

    /// <summary>
    /// Maps the interface's settable Name onto the inherited Name property.
    /// </summary>
    string IElvaRoDataSource.Name { get => Name; set => Name = value; }

    /// <summary>
    /// These sub-source properties return the proxy itself, so calls made through them still go
    /// through the fallback chain.
    /// </summary>
    public ISignalSource SignalSource => this;

    public IParameterMetadataSource MetadataSource => this;

    public IParameterBindingSource BindingSource => this;

    public IParameterPresentationSource PresentationSource => this;

    public IParameterDidInfoSource DidInfoSource => this;

    public IMinMaxParameterSource MinMaxParameterSource => this;
    public string? Language { get; set; }

    public string GetDescription() => description;

    private static IReadOnlyList<IElvaRoDataSource> GetElvaRoDataSources(string name, IServiceProvider serviceProvider,
        DataSourceType dataSourceType)
    {
        // The attribute is looked up without inheritance, and services without one are dropped.
        // HasFlag requires every bit of dataSourceType to be set in the attribute. OrderBy is
        // stable, so sources with equal Order keep their registration order. Distinct drops
        // repeated instances and keeps the first, lower-ordered one.
        var dataSources = serviceProvider
            .GetServices<IElvaRoDataSource>()
            .Select(s => new
            {
                s,
                dsa = s.GetType().GetCustomAttribute<DataSourceAttribute>(false)
            })
            .Where(b => b.dsa != null && b.dsa.DataSourceType.HasFlag(dataSourceType))
            .OrderBy(b => b.dsa.Order)
            .Select(b => b.s)
            .Distinct()
            .ToList();

        foreach (var src in dataSources)
        {
            src.Name = name;
        }

        return dataSources;
    }

    private void ExecuteDataSourceExpression(Expression<Action<IElvaRoDataSource>> actionExpression)
    {
        // The method name is used only in the trace lines written for each source that is tried.
        var dsMethodName = actionExpression.GetMethodName();
        var dataSourceAction = actionExpression.Compile();
        ExecuteDataSource(dataSourceAction, dsMethodName);
    }

    private TResult? ExecuteDataSourceExpression<TResult>(Expression<Func<IElvaRoDataSource, TResult>> funcExpression)
    {
        // The closure assigns result only when a source succeeds. If every source fails,
        // ExecuteDataSource throws, so the default value is never returned.
        var result = default(TResult);
        var dataSourceFunc = funcExpression.Compile();

        ExecuteDataSource(ds => result = dataSourceFunc.Invoke(ds), funcExpression.GetMethodName());

        return result;
    }

    private void ExecuteDataSource(Action<IElvaRoDataSource> action, string methodName)
    {
        // state holds only the last source inspected. With no sources, or when the last source is
        // Empty, an EmptyDataSourceException is thrown, even if an earlier source threw a query
        // exception.
        var state = DataSourceState.Empty;
        DataSourceQueryException? dsQueryException = null;
        string? dsName = null;

        foreach (var ds in this.dataSources)
        {
            Trace.TraceInformation(
                $" ######### {ds.GetDescription()}: {methodName} ###########");

            state = ds.State;
            if (state == DataSourceState.Empty)
                continue;

            try
            {
                action(ds);
                // The first success ends the search, and later sources are not called.
                return;
            }
            catch (DataSourceQueryException ex)
            {
                // Only the most recent query failure is kept. Earlier failures are overwritten.
                dsQueryException = ex;
                dsName = ds.GetDescription();
            }
            catch (Exception ex)
            {
                Trace.TraceInformation(
                    $" #########  {ds.GetDescription()} - {ex} ###########");
                throw; // Unexpected error. Do NOT try other data sources.
            }
        }

        if (state == DataSourceState.Empty)
            throw new EmptyDataSourceException();

        // Wraps the last query failure together with the description of the source that raised it.
        if (dsQueryException != null)
            throw new DataSourceQueryException(dsName, dsQueryException);

        throw new DataSourceQueryException(nameof(ProxyDataSource));
    }

    public void SaveDataSourceContainer(IDataSourceContainer dataSourceContainer)
    {
        // Unlike queries, saving goes to every source with no fallback. An exception from one
        // source stops the remaining saves.
        foreach (var ds in this.dataSources)
        {
            ds.SaveDataSourceContainer(dataSourceContainer);
        }
    }

    public bool AreDtcsSupportedByMsw(List<Dtc> dtcs, string msw)
    {
        // Each call builds and compiles a new expression tree, with the arguments captured in the
        // closure.
        return ExecuteDataSourceExpression(s => s.AreDtcsSupportedByMsw(dtcs, msw));
    }

    public bool AreDtcsSupportedByMsw(List<ushort> faultCodes, string msw)
    {
        return ExecuteDataSourceExpression(s => s.AreDtcsSupportedByMsw(faultCodes, msw));
    }

    public (double outValue, short deltaNumberOfDecimals) ConvertToUnit(double value, byte quantityCode, byte unitCode,
        byte unitToCode)
    {
        return ExecuteDataSourceExpression(s => s.ConvertToUnit(value, quantityCode, unitCode, unitToCode));
    }

    /// <summary>
    /// Delegates to the tuple overload, so the same fallback rules apply.
    /// </summary>
    public void ConvertToUnit(double value, byte quantityCode, byte unitCode, byte unitToCode, out double outValue,
        out short deltaNumberOfDecimals)
    {
        (outValue, deltaNumberOfDecimals) = ConvertToUnit(value, quantityCode, unitCode, unitToCode);
    }

    public Dictionary<uint, string> FillWithTranslatedCaptions(IEnumerable<TextPropertyValue> ids)
    {
        return ExecuteDataSourceExpression(s => s.FillWithTranslatedCaptions(ids));
    }

    /// <summary>
    /// Casting to IUnitDataSource picks that interface's GetAllUnits on each source. The public
    /// overload below casts to IUnitConversionDataSource, so the two can reach different members.
    /// </summary>
    List<Unit> IUnitDataSource.GetAllUnits()
    {
        return ExecuteDataSourceExpression(s => ((IUnitDataSource)s).GetAllUnits());
    }

    public List<Unit> GetAllUnits()
    {
        return ExecuteDataSourceExpression(s => ((IUnitConversionDataSource)s).GetAllUnits());
    }

    public List<Unit> GetAlternativeUnitsByMeasurementSystem(byte unitCode, byte quantityCode,
        string measurementLocaleCode)
    {
        return ExecuteDataSourceExpression(s =>
            s.GetAlternativeUnitsByMeasurementSystem(unitCode, quantityCode, measurementLocaleCode));
    }

    public List<Unit> GetAlternativeUnitsByMeasurementSystem(string globalId, string measurmentSystemGlobalId)
    {
        return ExecuteDataSourceExpression(s => s.GetAlternativeUnitsByMeasurementSystem(globalId, measurmentSystemGlobalId));
    }

    /// <summary>
    /// Fully qualified because System.Reflection, which also defines Assembly, is imported.
    /// </summary>
    public Torronix.ApciPlus.Tea2Plus.Entities.Assembly GetAssembly(string hardwarePartnumber)
    {
        return ExecuteDataSourceExpression(s => s.GetAssembly(hardwarePartnumber));
    }


    public IDictionary<string, ITestBinding> GetBindings(FilterExpression<ITestFilter> filter, Torronix.ApciPlus.Architecture.Entities.INode node)
    {
        return ExecuteDataSourceExpression(s => s.GetBindings(filter, node));
    }
}
