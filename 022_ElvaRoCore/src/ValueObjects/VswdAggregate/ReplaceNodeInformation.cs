/*
 * Identifies a node to replace, together with its new hardware part number and serial number.
 */
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ValueObjects.VswdAggregate;

public class ReplaceNodeInformation : IReplaceNodeInformation
{
    public INodeId NodeIdentifier { get; set; } = default!;
    public string NewHardwarePartnumber { get; set; } = default!;
    public string SerialNumber { get; set; } = default!;
}
