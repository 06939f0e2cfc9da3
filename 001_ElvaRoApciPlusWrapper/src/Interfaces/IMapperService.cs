/*
 * Internal mapping contract: maps from an untyped object or from one or two typed sources, and
 * checks its configuration.
 */
namespace ElvaRo.ApciPlusWrapper.Interfaces
{
    internal interface IMapperService
    {
        TDestination Map<TDestination>(object source);

        TDestination Map<TSource, TDestination>(TSource source);

        TDestination Map<TSource1, TSource2, TDestination>(TSource1 source1, TSource2 source2);

        void AssertConfigurationIsValid();
    }
}
