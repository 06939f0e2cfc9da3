/*
 * An AutoMapper profile whose constructor stores a domain factory and then registers its mappings.
 */
using AutoMapper;
using ElvaRo.ApciPlusWrapper;
using Microsoft.Extensions.Logging;

namespace ElvaRo.Core.ActorModel.Services.Mapper;

internal partial class ValueObjectToApciPlusWrapperProfile : Profile
{
    private readonly ElvaRo.ApciPlusWrapper.Domain.IDomainFactory domainFactory;

    ValueObjectToApciPlusWrapperProfile(
        ILogger<ValueObjectToApciPlusWrapperProfile> logger,
        ElvaRo.ApciPlusWrapper.Domain.IDomainFactory domainFactory)
    {
        this.domainFactory = domainFactory;

        // Called after domainFactory is assigned, so the field is already set when confCreateMap
        // runs.
        confCreateMap();
    }
}
