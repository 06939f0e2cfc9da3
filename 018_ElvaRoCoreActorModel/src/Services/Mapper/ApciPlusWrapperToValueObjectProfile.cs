using AutoMapper;

namespace ElvaRo.Core.ActorModel.Services.Mapper;

/// <summary>
/// Provides mapping profiles for converting APCI Plus wrapper elements into
/// value objects.
/// </summary>
internal partial class ApciPlusWrapperToValueObjectProfile : Profile
{
    /// <summary>
    /// Make value used when mapping, kept uppercase exactly as written here.
    /// </summary>
    private const string TorronixMake = "TORRONIX";

}
