using AutoMapper;

namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// The library connection of a Vocom 2 (v3) adapter, passed through as the generic RP1210 carrier
/// does.
/// </summary>
public class VocomIIV3Rp1210Carrier : GenericRp1210Carrier, IVocomIIV3Rp1210Carrier
{
    internal VocomIIV3Rp1210Carrier(IMapperBase mapperService, Torronix.ApciPlus.Rp1210.IRp1210Connection wrapped)
        : base(mapperService, wrapped)
    {
    }
}
