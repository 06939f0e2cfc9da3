using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Data;

/// <summary>
/// Security data of a regulated main software, whose database entry holds no key: the key for a
/// seed is asked of the relayer, as Ed25519SecurityData does for regulated software.
/// </summary>
internal class RegulatedSoftwareSecurityData(byte accessLevel, string mswPartNumber, IApciUpdateRelayer? relayer) : ISecurityData
{
    public byte AccessLevel { get; } = accessLevel;

    public byte[] AccessDataRecord { get; } = [];

    public string MswPartNumber { get; } = mswPartNumber;

    public byte[] CalculateKey(byte[] seed)
    {
        if (relayer == null)
        {
            throw new SecurityDataException($"No relayer to calculate the key of regulated software {MswPartNumber}.");
        }

        return Ed25519SecurityData.ParseRelayerResponse(relayer.CalculateKey(seed, MswPartNumber, AccessLevel));
    }
}
