/*
 * Builds one AutoMapper configuration that holds every profile the wrapper needs and exposes it
 * through IMapperService. The constructor creates a Windows domain factory that points back to
 * this service. It then registers the architecture profile with that factory, the library-specific
 * profiles, the domain-to-library profile and an exception profile, and compiles a mapper from the
 * configuration. Each Map overload forwards to that one mapper.
 */
using AutoMapper;
using Microsoft.Extensions.DependencyInjection;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.ApciPlusWrapper.Services.Mapper;
using ElvaRo.ApciPlusWrapper.Services.Mapper.ApciPlusToDomain;
using Serilog;

namespace ElvaRo.ApciPlusWrapper.Services;

/// <summary>
///     Concrete Implementation of a mapper service.
///     Used to map ApciPlus types to objects that ElvaRo.ApciPlusWrapper has the liberty
///     to freely modify without breaking publicly exposed types.
/// </summary>
internal class WindowsMapperService : IMapperService
{
    private readonly IConfigurationProvider configurationProvider;
    private readonly IMapper mapper;

    /// <summary>
    ///     Initializes a new instance of the <see cref="WindowsMapperService" /> class.
    /// </summary>
    /// <param name="logger">Logger Instance</param>
    public WindowsMapperService([FromKeyedServices("apciInfo")] ILogger logger)
    {
        // This factory is built here around this instance, not taken from the container, so
        // adapters it creates receive this same service; the mapper field is only assigned at the
        // end of the constructor.
        var domainFactory = new WindowsDomainFactory(this, logger);
        configurationProvider = new MapperConfiguration(
            cfg =>
            {
                cfg.AddProfile(new WindowsArchitectureProfile(domainFactory));

                cfg.AddProfile<BroadcastControlProfile>();
                cfg.AddProfile<FaultProfile>();
                cfg.AddProfile<FingerprintProfile>();
                cfg.AddProfile<NodeProfile>();
                cfg.AddProfile<ParameterProfile>();
                cfg.AddProfile<SecurityProfile>();
                cfg.AddProfile<SoftwareDownloadProfile>();
                cfg.AddProfile<ValueRecordProfile>();
                cfg.AddProfile<OnVehicleTestProfile>();
                cfg.AddProfile<VceProfile>();
                cfg.AddProfile<VehicleProfile>();
                cfg.AddProfile<FileTransferProfile>();
                cfg.AddProfile<WindowsDomainToApciPlusProfile>();

                cfg.AddProfile(new ExceptionProfile(this));
            });
        mapper = configurationProvider.CreateMapper();
    }

    /// <inheritdoc />
    public void AssertConfigurationIsValid()
    {
        // Throws when the compiled configuration contains maps AutoMapper considers invalid or
        // incomplete.
        configurationProvider.AssertConfigurationIsValid();
        mapper.CheckAutomaticMapsForPropertiesWithSameName();
    }

    /// <inheritdoc />
    public TDestination Map<TDestination>(object source)
    {
        return mapper.Map<TDestination>(source);
    }

    /// <inheritdoc />
    public TDestination Map<TSource, TDestination>(TSource source)
    {
        // TSource is not used; the mapper picks the source map from the runtime type of the
        // argument.
        return mapper.Map<TDestination>(source);
    }

    /// <inheritdoc />
    public TDestination Map<TSource1, TSource2, TDestination>(TSource1 source1, TSource2 source2)
    {
        return mapper.MergeInto<TSource1, TSource2, TDestination>(source1, source2);
    }
}
