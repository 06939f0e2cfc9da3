// The facade's mapper, with the members that its services and MapperService use.
namespace ElvaRo.Facade.Interfaces;

internal interface IMapperService
{
    TDestination Map<TDestination>(object source);

    TDestination Map<TSource, TDestination>(TSource source);

    /// <summary>
    /// Maps the first source and then the second onto the same destination.
    /// </summary>
    TDestination Map<TSource1, TSource2, TDestination>(TSource1 source1, TSource2 source2);

    void AssertConfigurationIsValid();
}
