/*
 * Defines an AutoMapper map from the token response to the core token, copying the access token
 * and its expiry time.
 */
using AutoMapper;
using ElvaRo.Core.ValueObjects.SovdAggregate;
using ElvaRo.Infrastructure.Domain.SovdOperations;

namespace ElvaRo.Infrastructure.Services.Mapper.Offiser;

internal class SovdOperationsToCoreProfile : Profile
{
    public SovdOperationsToCoreProfile()
    {
        this.CreateMap<SovdTokenResponse, ISovdToken, SovdToken>()
            .ForMember(dest => dest.AccessToken, opt => opt.MapFrom(src => src.AccessToken))
            .ForMember(dest => dest.ExpiresAt, opt => opt.MapFrom(src => src.ExpiresAt));
    }
}
