/*
 * Holds a fault's property flags, which must be set in the object initializer.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public class FaultProperties : IFaultProperties
{
    public required FaultProperty Flags { get; set; }
}
