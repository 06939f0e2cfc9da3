/*
 * Identifies a DoIP node by a 16-bit logical address together with an EID; LogicalId and
 * PhysicalAddress return the same value.
 */
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;



namespace Torronix.ApciPlus.DoIP.Entities;

public class DoipNodeId : ITea2PlusNodeId
{
    private static readonly BothLogs log = new(new DoubleLog("DoipNodeId"));

    public DoipNodeId(int logicalId, Eid eid)
    {
        // Accepts 0 to 0xffff only. For example, 0x1001 passes and 70000 fails the check.
        Check.Require(log, logicalId >= 0 && logicalId <= 0xffff, nameof(logicalId), "Value must be in range of a unsigned short.");
        PhysicalAddress = (ushort)logicalId;
        Eid = eid;
    }

    public int LogicalId
    {
        get
        {
            return PhysicalAddress;
        }
    }

    public Eid Eid { get; }

    public object Clone()
    {
        return new DoipNodeId(this.PhysicalAddress, this.Eid);
    }

    public override string ToString()
    {
        // Prints the address as four hex digits followed by the bracketed EID, for example "0E80,
        // [...]".
        return $"{PhysicalAddress:X4}, [{this.Eid}]";
    }

    public ushort PhysicalAddress { get; }
}
