using ElvaRo.ApciPlus.Interfaces;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace ElvaRo.ApciPlus.Domain.DataSources.Online;

/// <summary>
/// Security access data of a main software at one access level; the key comes from the key
/// calculator by main software part number and level.
/// </summary>
internal class MswSecurityData(IKeyCalculator keyCalculator, KeyCalculationType type, string name, string mainSoftware, byte accessLevel) : ISecurityData
{
    public byte AccessLevel => accessLevel;

    public byte[] AccessDataRecord => [];

    public byte[] CalculateKey(byte[] seed) => keyCalculator.CalculateKey(type, name, seed, mainSoftware, accessLevel);
}

/// <summary>
/// Security access data of a control unit's hardware (MHW); the key comes from the key calculator
/// by hardware part number. The unit is opened at the first security access level.
/// </summary>
internal sealed class HardwareSecurityData(IKeyCalculator keyCalculator, KeyCalculationType type, string name, string hwPartNumber) : ISecurityData
{
    public byte AccessLevel => 1;

    public byte[] AccessDataRecord => [];

    public byte[] CalculateKey(byte[] seed) => keyCalculator.CalculateKey(type, name, seed, hwPartNumber);
}

/// <summary>
/// Security access data of a primary bootloader for programming; the key comes from the key
/// calculator by PBL part number, chassis, node and programming script, online as all security data
/// of this source. The unit is opened at the first security access level.
/// </summary>
internal sealed class PblSecurityData(IKeyCalculator keyCalculator, string pblPartNumber, string chassisId, NodeName nodeName, string programmingScriptId) : ISecurityData
{
    public byte AccessLevel => 1;

    public byte[] AccessDataRecord => [];

    public byte[] CalculateKey(byte[] seed) =>
        keyCalculator.CalculateKey(KeyCalculationType.Online, string.Empty, seed, pblPartNumber, chassisId, nodeName, programmingScriptId);
}
