/*
 * Wraps a FaultProperty flag set and tests it against masks.
 */
using Torronix.ApciPlus.Architecture.Commands.Fault;

namespace Torronix.ApciPlus.Tea2;

public class FaultProperties : IFaultProperties
{
    public FaultProperties(FaultProperty flags)
    {
        Flags = flags;
    }

    public FaultProperty Flags { get; set; }

    public bool HasFlag(FaultProperty propertyMask)
    {
        // True when any bit of the mask is set; a zero mask gives false.
        return (Flags & propertyMask) > 0;
    }

    public bool HasAllFlags(FaultProperty propertyMask)
    {
        // True only when every bit of the mask is set; a zero mask gives true.
        return (Flags & propertyMask) == propertyMask;
    }
}
