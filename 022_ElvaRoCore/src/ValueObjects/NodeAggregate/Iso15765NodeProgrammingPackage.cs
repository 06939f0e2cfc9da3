/*
 * Programming request for one ISO 15765 CAN node, with content references, software package XML,
 * erase and IgnorePblProgrammingStep flags, and a nullable ForceCanProgramming.
 */
namespace ElvaRo.Core.ValueObjects.NodeAggregate;

public class Iso15765NodeProgrammingPackage : IIso15765NodeProgrammingPackage
{
    public IReadOnlyList<string> ContentReferenceList { get; set; }
    public IIso15765CanNode Node { get; set; }
    public string SoftwarePackageXml { get; set; }
    public bool EraseSoftware { get; set; }
    public bool IgnorePblProgrammingStep { get; set; }
    public bool? ForceCanProgramming { get; set; }

    INode INodeProgrammingPackage.Node => Node;
}
