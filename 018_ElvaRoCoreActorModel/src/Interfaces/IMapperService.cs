namespace ElvaRo.Core.ActorModel.Interfaces;

/// <summary>
/// Maps between the wrapper's types, the core's value objects and the online types.
/// </summary>
internal interface IMapperService
{
    void AssertConfigurationIsValid();

    TDestination Map<TDestination>(object source);

    TDestination Map<TSource, TDestination>(TSource source);

    TDestination Map<TDestination>(params object[] sources);
}
