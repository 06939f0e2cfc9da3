// The profile's constructor calls the three-type CreateMap of
// AutoMapperExtensions (ElvaRo.SharedKernel) without a receiver, handing the profile itself, which only a member of
// the class can answer.
using AutoMapper;

namespace ElvaRo.ApciPlusWrapper.Services.Mapper.ApciPlusToDomain;

public partial class ValueRecordProfile
{
    private IMappingExpression<TSource, TDestinationClass> CreateMap<TSource, TDestination, TDestinationClass>(Profile profile)
        where TDestinationClass : class, TDestination
        => profile.CreateMap<TSource, TDestination, TDestinationClass>();
}
