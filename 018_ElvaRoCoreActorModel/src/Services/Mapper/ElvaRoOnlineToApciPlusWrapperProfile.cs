/*
 * Declares part of an AutoMapper profile holding a static unsigned index.
 */
using AutoMapper;

namespace ElvaRo.Core.ActorModel.Services.Mapper;

internal partial class ElvaRoOnlineToApciPlusWrapperProfile : Profile
{
    /// <summary>
    /// Static, so every profile instance shares one value.
    /// </summary>
    private static uint index;
}
