/*
 * Converts the wrapper's domain RP1210 adapter and settings back into the APCI library types. Each
 * override returns null for a null source and otherwise builds a fresh library object through its
 * constructor, so no AutoMapper property matching is involved and the destination argument is
 * ignored.
 */
using ElvaRo.ApciPlus.Domain.GenericRp1210;
using AutoMapper;
using ElvaRo.ApciPlusWrapper.Domain;
using System.Linq;

namespace ElvaRo.ApciPlusWrapper.Services.Mapper;

/// <summary>
/// Provides AutoMapper type conversion configuration from Domain Types to ApciPlus Types.
/// Used by the <see cref="WindowsMapperService"/> to convert data between package and Apci representations.
/// </summary>
public class WindowsDomainToApciPlusProfile : DomainToApciPlusProfile
{
    /// <inheritdoc />
    public WindowsDomainToApciPlusProfile()
        : base()
    {
    }

    protected override ElvaRo.ApciPlus.Domain.GenericRp1210.ElvaRoGenericRp1210Adapter? ConvertGenericRp1210Adapter(
        IGenericRp1210Adapter? src,
        ElvaRo.ApciPlus.Domain.GenericRp1210.ElvaRoGenericRp1210Adapter? dest,
        ResolutionContext ctx)
    {
        if (src == null)
        {
            return null;
        }
        // The new library adapter takes its name, description, device id and both RP1210 values
        // from the domain adapter's properties.
        return new ElvaRoGenericRp1210Adapter(src.Name, src.Description, src.DeviceId, src.Rp1210Name, src.Rp1210Path);
    }

    protected override Torronix.ApciPlus.GenericRp1210.GenericRp1210BAdapterSettings? ConvertGenericRP1210BAdapterSettings(
        IGenericRP1210BAdapterSettings? src,
        Torronix.ApciPlus.GenericRp1210.GenericRp1210BAdapterSettings? dest,
        ResolutionContext ctx)
    {
        if (src == null)
        {
            return null;
        }
        // Channel is set after construction through the initializer; a null channel is copied as
        // null.
        return new Torronix.ApciPlus.GenericRp1210.GenericRp1210BAdapterSettings(src.BusSpeed, src.SetAllFiltersToPass, src.InclusiveFiltering, src.EchoOn, src.TxBufferSize, src.RxBufferSize) { Channel = src.Channel };
    }

    protected override Torronix.ApciPlus.GenericRp1210.GenericRP1210AAdapterSettings? ConvertGenericRP1210AAdapterSettings(
        IGenericRP1210AAdapterSettings? src,
        Torronix.ApciPlus.GenericRp1210.GenericRP1210AAdapterSettings? dest,
        ResolutionContext ctx)
    {
        if (src == null)
        {
            return null;
        }
        // Same construction as the RP1210-B conversion, producing the RP1210-A library settings
        // type.
        return new Torronix.ApciPlus.GenericRp1210.GenericRP1210AAdapterSettings(src.BusSpeed, src.SetAllFiltersToPass, src.InclusiveFiltering, src.EchoOn, src.TxBufferSize, src.RxBufferSize) { Channel = src.Channel };
    }
}
