/*
 * Holds one prefailed trouble code read from a node, pairing the node id with the code and its
 * fault detection counter.
 */
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Tea2Plus.Commands.Fault;

/// <summary>
/// Prefailed DTC.
/// </summary>
internal class PrefailedDtc : IPrefailedDtc
{
    /// <summary>
    /// Both values are taken from the response record when the object is built.
    /// </summary>
    public PrefailedDtc(Tea2PlusNodeId nodeId, DTCandCounter dtcAndCounter)
    {
        NodeId = (INodeId)nodeId;
        Dtc = dtcAndCounter.DTC;
        FaultDetectionCounter = dtcAndCounter.DTCFaultDetectionCounter;
    }

    public INodeId NodeId { get; }

    public Dtc Dtc { get; }

    public byte FaultDetectionCounter { get; }
}
