/*
 * Carries the node to replace with its new hardware part number and serial number.
 */
namespace ElvaRo.Core.ValueObjects.VswdAggregate;

using global::ElvaRo.Core.ValueObjects.NodeAggregate;

public interface IReplaceNodeInformation
{
    INodeId NodeIdentifier { get; }
    string NewHardwarePartnumber { get; }
    string SerialNumber { get; }
}
