/*
 * Converts APCI library adapters and RP1210 settings into this wrapper's domain types, on top of
 * the shared architecture profile. The constructor registers the type maps, and the overridden
 * conversion hooks send each library object through ctx.Mapper. As a result, generic RP1210
 * adapters are built by the injected Windows domain factory, and settings become the wrapper's own
 * settings classes.
 */
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.GenericRp1210;
using AutoMapper;
using ElvaRo.ApciPlus.Domain.GenericRp1210;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.ApciPlusWrapper.Services.Mapper.ApciPlusToDomain;

namespace ElvaRo.ApciPlusWrapper.Services.Mapper;

internal class WindowsArchitectureProfile : ArchitectureProfile
{

    /// <inheritdoc />
    public WindowsArchitectureProfile(IWindowsDomainFactory domainFactory)
        : base(domainFactory)
    {
        // Map calls for this pair go to the factory, which wraps the library adapter in a new
        // domain adapter instead of copying properties.
        CreateMap<ElvaRoGenericRp1210Adapter, IGenericRp1210Adapter>()
            .ConvertUsing(src => domainFactory.CreateGenericRp1210Adapter(src));
        CreateMap<GenericRp1210BAdapterSettings, GenericRP1210BAdapterSettings>();
        CreateMap<Torronix.ApciPlus.GenericRp1210.GenericRP1210AAdapterSettings, ElvaRo.ApciPlusWrapper.Domain.GenericRP1210AAdapterSettings>();
        // Lets a source typed only as the settings base class still map into the RP1210-A domain
        // settings class.
        CreateMap<Rp1210AdapterSettingsBase, ElvaRo.ApciPlusWrapper.Domain.GenericRP1210AAdapterSettings>();
    }

    /// <inheritdoc />
    protected override ElvaRo.ApciPlusWrapper.Domain.IAdapter? ConvertAdapter(Torronix.ApciPlus.Communication.IAdapter? src, ElvaRo.ApciPlusWrapper.Domain.IAdapter? dest, ResolutionContext ctx)
    {
        // A null source keeps whatever destination AutoMapper passed in, which may itself be null.
        if (src == null)
        {
            return dest;
        }

        // Generic RP1210 adapters go through the map registered in the constructor; every other
        // adapter kind is left to the base profile.
        return src switch
        {
            ElvaRoGenericRp1210Adapter a => ctx.Mapper.Map<IGenericRp1210Adapter>(a),
            _ => base.ConvertAdapter(src, dest, ctx)
        };
    }

    /// <inheritdoc />
    protected override IGenericRP1210BAdapterSettings? ConvertGenericRp1210BAdapterSettings(
        GenericRp1210BAdapterSettings? src,
        IGenericRP1210BAdapterSettings? dest,
        ResolutionContext ctx)
    {
        if (src == null)
        {
            return null;
        }
        return ctx.Mapper.Map<GenericRP1210BAdapterSettings>(src);
    }

    /// <inheritdoc />
    protected override IGenericRP1210AAdapterSettings? ConvertGenericRp1210AAdapterSettings(
        Torronix.ApciPlus.GenericRp1210.GenericRP1210AAdapterSettings? src,
        IGenericRP1210AAdapterSettings? dest,
        ResolutionContext ctx)
    {
        if (src == null)
        {
            return null;
        }
        return ctx.Mapper.Map<ElvaRo.ApciPlusWrapper.Domain.GenericRP1210AAdapterSettings>(src);
    }

    /// <inheritdoc />
    protected override IGenericRP1210AAdapterSettings? ConvertGenericRP1210AAdapterSettings(
        Torronix.ApciPlus.GenericRp1210.GenericRP1210AAdapterSettings? src,
        IGenericRP1210AAdapterSettings? dest,
        ResolutionContext ctx)
    {
        if (src == null)
        {
            return null;
        }
        return ctx.Mapper.Map<ElvaRo.ApciPlusWrapper.Domain.GenericRP1210AAdapterSettings>(src);
    }
}
