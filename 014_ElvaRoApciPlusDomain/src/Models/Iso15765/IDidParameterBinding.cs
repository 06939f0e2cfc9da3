/*
 * Describes a parameter reached through a data identifier, with its byte order, access levels and
 * data size.
 */
namespace ElvaRo.ApciPlus.Domain.Models.Iso15765;

public interface IDidParameterBinding
{
    bool IsBigEndian { get; }

    ushort DataIdentifier { get; }

    byte ReadAccessLevel { get; }

    byte ReadWriteAccessLevel { get; }

    uint DidDataSize { get; }
}
