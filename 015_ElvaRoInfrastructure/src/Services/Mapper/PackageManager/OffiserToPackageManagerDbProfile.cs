/*
 * Registers an AutoMapper profile whose constructor, as written, configures no mappings.
 */
using AutoMapper;
using ElvaRo.Core.ValueObjects;

namespace ElvaRo.Infrastructure.Services.Mapper.PackageManager;

internal class OffiserToPackageManagerDbProfile : Profile
{
    public OffiserToPackageManagerDbProfile()
    {
    }
}
