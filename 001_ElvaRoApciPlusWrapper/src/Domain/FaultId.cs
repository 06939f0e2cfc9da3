/*
 * Carries a fault's type, Fmi byte, identifier and node id; each property must be set in the
 * object initializer.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public class FaultId : IFaultId
{
    public required FaultType FaultType { get; set; }

    public required byte Fmi { get; set; }

    public required short Identifier { get; set; }

    public required ITea2NodeId NodeId { get; set; }
}
