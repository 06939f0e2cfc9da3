using AutoMapper;
using ElvaRo.Infrastructure.Interfaces;
using ElvaRo.Infrastructure.Services.Mapper.Offiser;
using ElvaRo.Infrastructure.Services.Mapper.PackageManager;
using ElvaRo.Infrastructure.Services.Mapper.Sovd;

namespace ElvaRo.Infrastructure.Services;

/// <summary>
/// The infrastructure's mapper: Offiser, package manager and SOVD profiles.
/// </summary>
internal class MapperService : IMapperService
{
    private readonly IConfigurationProvider configurationProvider;
    private readonly IMapper mapper;

    public MapperService()
    {
        // Each instance builds its own configuration from these seven profiles.
        configurationProvider = new MapperConfiguration(cfg =>
        {
            cfg.AddProfile<CoreToOffiserProfile>();
            cfg.AddProfile<OffiserToCoreProfile>();
            cfg.AddProfile<SovdOperationsToCoreProfile>();
            cfg.AddProfile<OffiserToPackageManagerDbProfile>();
            cfg.AddProfile<SovdToValueObjectProfile>();
            cfg.AddProfile<ValueObjectToSovdProfile>();
            cfg.AddProfile<SovdExceptionsProfile>();
        });

        // A single mapper serves every Map call of this service.
        mapper = configurationProvider.CreateMapper();
    }

    /// <summary>
    /// Throws when the configuration is invalid; mapping itself never runs this check.
    /// </summary>
    public void AssertConfigurationIsValid()
    {
        configurationProvider.AssertConfigurationIsValid();
        mapper.CheckAutomaticMapsForPropertiesWithSameName();
    }

    public TDestination Map<TDestination>(object source) => mapper.Map<TDestination>(source);

    public TDestination Map<TSource, TDestination>(TSource source) => mapper.Map<TSource, TDestination>(source);

    /// <summary>
    /// Merges every source in order into one new destination.
    /// </summary>
    public TDestination Map<TDestination>(params object[] sources) => mapper.MergeInto<TDestination>(sources);
}
