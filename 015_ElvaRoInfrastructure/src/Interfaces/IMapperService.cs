/*
 * Maps objects to a destination type from one source, several sources, or a typed source.
 */
namespace ElvaRo.Infrastructure.Interfaces;

internal interface IMapperService
{
    TDestination Map<TDestination>(object source);

    TDestination Map<TDestination>(params object[] sources);

    TDestination Map<TSource, TDestination>(TSource source);

    void AssertConfigurationIsValid();
}
