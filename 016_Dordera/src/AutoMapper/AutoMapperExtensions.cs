/*
 * Registers a map from the source to the destination type that converts by calling a second map
 * onto the concrete class, then returns that second map so callers can configure it.
 */
using AutoMapper;

namespace AutoMapper;

public static class AutoMapperExtensions
{
    public static IMappingExpression<TSource, TDestinationClass> CreateMap<TSource, TDestination, TDestinationClass>(this Profile self)
        where TDestinationClass: class, TDestination, new()
    {
        self.CreateMap<TSource, TDestination>()
            .ConvertUsing((src, dest, ctx) => ctx.Mapper.Map<TSource, TDestinationClass>(src)!);
        return self.CreateMap<TSource, TDestinationClass>();
    }
}
