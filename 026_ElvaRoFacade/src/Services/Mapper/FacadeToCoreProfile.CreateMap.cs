// The profile's constructor calls the three-type CreateMap of
// AutoMapperExtensions (ElvaRo.SharedKernel) without a receiver, which only a member of the class can answer.
using AutoMapper;

namespace ElvaRo.Facade.Services.Mapper;

internal partial class FacadeToCoreProfile
{
    private IMappingExpression<TSource, TDestinationClass> CreateMap<TSource, TDestination, TDestinationClass>()
        where TDestinationClass : class, TDestination
        => AutoMapperExtensions.CreateMap<TSource, TDestination, TDestinationClass>(this);
}
