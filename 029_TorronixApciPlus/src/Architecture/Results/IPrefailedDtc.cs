using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;

namespace Torronix.ApciPlus.Architecture.Results;

/// <summary>
/// Client interface for a prefailed DTC.
/// </summary>
public interface IPrefailedDtc : INodable
{
    /// <summary>
    /// The DTC that has started failing but has not yet been confirmed.
    /// </summary>
    Dtc Dtc { get; }
    /// <summary>
    /// Raw fault detection counter as reported by the node, a value from 0 to 255.
    /// </summary>
    byte FaultDetectionCounter { get; }
}
