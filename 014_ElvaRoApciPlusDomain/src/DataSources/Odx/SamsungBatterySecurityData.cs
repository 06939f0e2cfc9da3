using ElvaRo.ApciPlus.Interfaces;
using Torronix.ApciPlus.Tea2Plus;

namespace ElvaRo.ApciPlus.Domain.DataSources.Odx;

/// <summary>
/// Security access data of a battery main software at one access level. No file shows how the
/// source's 16-byte key would turn a seed into a key, so the key comes from the key calculator by
/// main software and level, as for MswSecurityData.
/// </summary>
internal sealed class SamsungBatterySecurityData(IKeyCalculator keyCalculator, string name, string mainSoftware, byte accessLevel) : ISecurityData
{
    public byte AccessLevel => accessLevel;

    public byte[] AccessDataRecord => [];

    public byte[] CalculateKey(byte[] seed) => keyCalculator.CalculateKey(KeyCalculationType.Online, name, seed, mainSoftware, accessLevel);
}
