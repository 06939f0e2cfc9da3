/*
 * Mutable IVswdPackageInput with id, operation, node id lists, display text and extra information.
 * Type is not declared here, so it is read through the interface default as Vswd.
 */
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.VswdAggregate;

namespace ElvaRo.Core.ValueObjects.PackageAggregate;

public class VswdPackageInput : IVswdPackageInput
{
    public Guid Id { get; set; }
    public IVswdOperation Operation { get; set; }

    public IReadOnlyList<INodeId> RequestedNodeIds { get; set; }
    public IReadOnlyList<IReplaceNodeInformation> NodesToReplace { get; set; }
    public IReadOnlyList<INodeId> NodesToRemove { get; set; }
    public string DisplayText { get; set; }
    public IReadOnlyDictionary<string, string> ExtraInformation { get; set; }
}
