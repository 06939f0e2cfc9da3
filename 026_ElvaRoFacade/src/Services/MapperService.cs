/*
 * Builds one AutoMapper configuration from three profiles in the constructor and creates its
 * mapper once; every Map overload forwards to that mapper, and callers can validate the
 * configuration first.
 */
using AutoMapper;
using ElvaRo.Facade.Interfaces;
using ElvaRo.Facade.Services.Mapper;

namespace ElvaRo.Facade.Services;

internal class MapperService : IMapperService
{
    private readonly IConfigurationProvider configurationProvider;
    private readonly IMapper mapper;

    public MapperService()
    {
        configurationProvider = new MapperConfiguration(cfg =>
        {
            cfg.AddProfile<FacadeToCoreProfile>();
            cfg.AddProfile<CoreToFacadeProfile>();
            cfg.AddProfile<ErrorProfile>();
        });

        mapper = configurationProvider.CreateMapper();
    }

    public void AssertConfigurationIsValid()
    {
        // Throws if the profiles leave destination members unmapped, then runs
        // CheckAutomaticMapsForPropertiesWithSameName on the mapper.
        configurationProvider.AssertConfigurationIsValid();
        mapper.CheckAutomaticMapsForPropertiesWithSameName();
    }

    public TDestination Map<TDestination>(
        object source)
        => mapper.Map<TDestination>(source);

    public TDestination Map<TSource, TDestination>(
        TSource source)
        => mapper.Map<TDestination>(source!);

    public TDestination Map<TSource1, TSource2, TDestination>(
        TSource1 source1,
        TSource2 source2)
        => mapper.MergeInto<TSource1, TSource2, TDestination>(source1, source2);
}
