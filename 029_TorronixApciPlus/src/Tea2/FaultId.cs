/*
 * Identifies one fault by type, identifier, FMI and owning node; it has no setters, so a value
 * changes only by building a new one.
 */
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Tea2;

public struct FaultId : IFaultId
{
    public FaultId(FaultType faultType, byte fmi, short identifier, Tea2NodeId nodeId)
    {
        this.faultType = faultType;
        this.fmi = fmi;
        this.identifier = identifier;
        this.nodeId = nodeId;
    }

    private readonly FaultType faultType;
    public readonly FaultType FaultType => faultType;
    private readonly byte fmi;
    public readonly byte Fmi => fmi;
    private readonly short identifier;
    public readonly short Identifier => identifier;
    private Tea2NodeId nodeId;

    public Tea2NodeId NodeId => nodeId;

    /// <summary>
    /// For example, type PID with identifier 190 and FMI 2 gives "PID:190 FMI:2 MID:" followed by
    /// the node's Mid.
    /// </summary>
    public override string ToString()
    {
        return string.Format("{0}:{1} FMI:{2} MID:{3}", this.FaultType, this.Identifier, this.Fmi, this.nodeId.Mid);
    }
}
