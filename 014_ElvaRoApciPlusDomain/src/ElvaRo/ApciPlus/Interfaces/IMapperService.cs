/*
 * Assembly-internal object mapping, plus a check of the mapping configuration.
 */
namespace ElvaRo.ApciPlus.Interfaces;

internal interface IMapperService
{
    TDestination Map<TDestination>(object source);

    TDestination Map<TSource, TDestination>(TSource source);

    void AssertConfigurationIsValid();
}
