/*
 * Settable UInt32 timeout and target values for the network layer. BrTarget and CsTarget pair with
 * IStatistics' BrAverage and CsAverage.
 */
using System;

namespace Torronix.ApciPlus.Communication.Iso15765.NetworkLayer
{
    public interface ITiming
    {
        UInt32 AsTimeout { get; set; }
        UInt32 ArTimeout { get; set; }
        UInt32 BsTimeout { get; set; }
        UInt32 CrTimeout { get; set; }
        UInt32 BrTarget { get; set; }
        UInt32 CsTarget { get; set; }
    }
}
