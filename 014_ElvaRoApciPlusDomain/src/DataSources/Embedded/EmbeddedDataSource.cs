using AutoMapper;
using ElvaRo.ApciPlus.Domain.Containers;
using ElvaRo.ApciPlus.Exceptions;
using ElvaRo.ApciPlus.Interfaces;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Tea2.DataSource;
using Torronix.ApciPlus.Tea2Plus;

namespace ElvaRo.ApciPlus.Domain.DataSources.Embedded;

/// <summary>
///     Provides a data source backed by an embedded container, enabling ECU metadata and parameter definitions to be
///     loaded from static resources at runtime and mapped for downstream consumption.
/// </summary>
/// <remarks>
///     <para>
///         The <b>EmbeddedDataSource</b> is a concrete <see cref="FullDataSourceBase" /> implementation that uses
///         a pre-loaded <see cref="ElvaRo.ApciPlus.Domain.Containers.IDataSourceContainer"/> as its data provider.
///     </para>
///     <para>
///         The data source exposes methods for retrieving parameter properties and freeze-frame metadata
///         from the embedded J1587 container. It filters the parameters, converts the content to internal models,
///         and maps those models into ApciPlus DTOs using an <see cref="IMapperService" />.
///     </para>
///     <para>
///         The container is loaded through <see cref="IResourceService"/>.
///     </para>
///
///     <para><b>Typical initialization flow:</b></para>
///     <list type="number">
///         <item><description>Register and resolve dependencies such as <see cref="IResourceService"/> and <see cref="IMapperService"/> via DI.</description></item>
///         <item><description>Load <c>DataSourceContainer</c> through <see cref="IResourceService.LoadResourceFromJson{T}"/>.</description></item>
///         <item><description>Instantiate <see cref="EmbeddedDataSource"/> with populated metadata.</description></item>
///         <item><description>Query properties via <see cref="GetParameterPropertiesData"/>, or freeze-frame lookups via <see cref="GetFreezeFrameParameters"/>.</description></item>
///     </list>
/// </remarks>

[DataSource(1, DataSourceType.Cached | DataSourceType.Memory)]
internal class EmbeddedDataSource : FullDataSourceBase
{
    private readonly IDataSourceContainer container;
    private readonly IMapperService mapperService;

    /// <summary>
    /// Initializes a new instance of the <see cref="EmbeddedDataSource"/> class.
    /// </summary>
    /// <param name="resourceService">A resource service responsible for loading embedded JSON metadata files.</param>
    /// <param name="mapperService">The mapping service for converting internal models to external data types.</param>
    /// <exception cref="ArgumentNullException">Thrown if either argument is <c>null</c>.</exception>
    public EmbeddedDataSource(IResourceService resourceService, IMapperService mapperService)
    {
        ArgumentNullException.ThrowIfNull(resourceService);
        ArgumentNullException.ThrowIfNull(mapperService);

        // The metadata file is read once here, so every query afterwards works from this in-memory
        // container and never reloads it.
        container = resourceService.LoadResourceFromJson<DataSourceContainer>("embedded-metadata.json");
        // The state is set only after loading returns, so a load that throws never leaves an
        // instance reporting that it has data.
        State = DataSourceState.WithData;
        this.mapperService = mapperService;
    }

    /// <inheritdoc />
    public override ParameterPropertiesData GetParameterPropertiesData(SearchProperties properties, IParameterFilter filter)
    {
        // Filtering runs before conversion, so only the parameters the filter selects get
        // converted and mapped.
        var filteredJ1587Container = FilterParameterPropertiesData(filter, container.J1587);
        // The filter is passed again so the conversion can see which requested parameters were not
        // found.
        var parameterPropertiesData = ConvertJ1587ContainerToParameterPropertiesData(filter, filteredJ1587Container);
        var result = mapperService.Map<ParameterPropertiesData>(parameterPropertiesData);

        // The null-conditional checks treat a null result, a null list and an empty list alike,
        // all as "nothing".
        bool hasErrors = result?.Errors?.Any() == true;
        bool hasParameterProperties = result?.ParameterProperties?.Any() == true;

        // A result with errors but no properties is still returned, so callers can report missing
        // data; only a result with neither errors nor properties is treated as a failed query.
        if (!hasErrors && !hasParameterProperties)
            throw new DataSourceQueryException();

        return result;
    }

    /// <inheritdoc />
    public override IReadOnlyDictionary<string, string> GetFreezeFrameParameters() => container.J1587.FreezeFrameParameters;

    /// <summary>
    /// Not supported for embedded data source; always returns <c>null</c>.
    /// </summary>
    public override ISignalDetails GetPidDetails(short pid) => null;

    /// <inheritdoc />
    public override string GetCaption(uint captionId) => captionId.ToString("0");

    /// <summary>
    /// This method is not implemented and always throws an exception.
    /// </summary>
    protected override ISecurityData CreateMswSecurityData(IKeyCalculator keyCalculator, string name, string mainSoftware, byte accessLevel)
        => throw new NotSupportedException("CreateMswSecurityData is NOT supported in EmbeddedDataSource.");
}
