/*
 * Exposes BrAverage and CsAverage readings and a Reset operation.
 */
using System;

namespace Torronix.ApciPlus.Communication.Iso15765.NetworkLayer
{
    public interface IStatistics
    {
        void Reset();
        UInt32 BrAverage { get; }
        UInt32 CsAverage { get; }
    }
}
