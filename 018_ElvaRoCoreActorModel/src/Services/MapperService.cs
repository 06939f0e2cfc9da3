/*
 * Builds a single AutoMapper configuration from nine profiles and exposes the resulting mapper
 * through IMapperService. The profiles convert between the wrapper domain, SOVD, value objects,
 * ProdComOnline and exceptions. The constructor registers the profiles and creates the mapper
 * once. Every Map overload delegates to that mapper, and AssertConfigurationIsValid checks the
 * same configuration.
 */
using AutoMapper;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Services.Mapper;

namespace ElvaRo.Core.ActorModel.Services;
internal class MapperService : IMapperService
{
    private readonly IConfigurationProvider configurationProvider;
    private readonly IMapper mapper;

    public MapperService(IDomainFactory domainFactory)
    {
        ArgumentNullException.ThrowIfNull(domainFactory);

        configurationProvider = new MapperConfiguration(cfg =>
        {
            cfg.AddProfile<ApciPlusWrapperToValueObjectProfile>();
            cfg.AddProfile<SovdToValueObjectProfile>();
            cfg.AddProfile<ValueObjectToProdComOnlineProfile>();
            cfg.AddProfile<ProdComOnlineToApciPlusWrapperProfile>();
            cfg.AddProfile<ApciPlusWrapperToProdComOnlineProfile>();
            // This profile is built with the domain factory, so the null check above must run
            // before the configuration is created.
            cfg.AddProfile(new ValueObjectToApciPlusWrapperProfile(domainFactory));
            cfg.AddProfile<FilterExpressionWrapperProfile>();
            // The exception profile receives this service while the mapper field is still
            // unassigned, because the mapper is created only after configuration.
            cfg.AddProfile(new ExceptionProfile(this));
            cfg.AddProfile<SovdExceptionsProfile>();
        });

        this.mapper = configurationProvider.CreateMapper();
    }

    public void AssertConfigurationIsValid()
    {
        configurationProvider.AssertConfigurationIsValid();
        mapper.CheckAutomaticMapsForPropertiesWithSameName();
    }

    public TDestination Map<TDestination>(object source) => mapper.Map<TDestination>(source);

    public TDestination Map<TSource, TDestination>(TSource source) => mapper.Map<TSource, TDestination>(source);

    /// <summary>
    /// Passes all sources to MergeInto to build one destination.
    /// </summary>
    public TDestination Map<TDestination>(params object[] sources) => mapper.MergeInto<TDestination>(sources);
}
