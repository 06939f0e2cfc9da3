/*
 * Converts DoIP result codes to ISO 15765 network-layer results, and classifies target addresses
 * as functional or physical by their range.
 */
namespace Torronix.ApciPlus.DoIP.Iso13400;

using System;
using Torronix.ApciPlus.Communication.Iso15765;
using NetworkLayer = Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;

internal class Iso13400Utility
{
    /// <summary>
    /// Ok and TimeoutA map one to one, the listed DoIP errors all map to Error, and any other value
    /// throws ArgumentOutOfRangeException.
    /// </summary>
    public static NetworkLayer.Result DoipResultToResult(DoIp_Result result)
    {
        switch (result)
        {
            case DoIp_Result.Ok:
                return NetworkLayer.Result.Ok;
            case DoIp_Result.TimeoutA:
                return NetworkLayer.Result.TimeoutA;
            default:
                throw new ArgumentOutOfRangeException(nameof(result));
            case DoIp_Result.HdrError:
            case DoIp_Result.InvalidSa:
            case DoIp_Result.UnknownTa:
            case DoIp_Result.MessageToLarge:
            case DoIp_Result.OutOfMemory:
            case DoIp_Result.TargetUnreachable:
            case DoIp_Result.UnknownSa:
            case DoIp_Result.NoLink:
            case DoIp_Result.NoSocket:
            case DoIp_Result.Error:
                return NetworkLayer.Result.Error;
        }
    }

    internal static DoIp_TaType GetTaType(ushort targetAddress)
    {
        return IsFunctional(targetAddress) ? DoIp_TaType.Functional : DoIp_TaType.Physical;
    }

    internal static bool IsFunctional(ushort targetAddress)
    {
        // The range is inclusive: 0xE000 and 0xEFFF are functional, while 0xDFFF and 0xF000 are
        // physical.
        return targetAddress is >= 0xE000 and <= 0xEFFF;
    }
}
