using ElvaRo.ApciPlus.Domain.DataSources.Online;
using ElvaRo.ApciPlus.Interfaces;
using Torronix.ApciPlus.Tea2Plus;

namespace ElvaRo.ApciPlus.Domain.DataSources.Odx;

/// <summary>
/// Security access data of a battery main software at one access level. No file shows how the
/// source's 16-byte key would turn a seed into a key, so the key comes from the key calculator by
/// main software and level: it is a main software's security data, asked online.
/// </summary>
internal sealed class SamsungBatterySecurityData(IKeyCalculator keyCalculator, string name, string mainSoftware, byte accessLevel)
    : MswSecurityData(keyCalculator, KeyCalculationType.Online, name, mainSoftware, accessLevel);
