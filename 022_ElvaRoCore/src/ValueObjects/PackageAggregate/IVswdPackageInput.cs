/*
 * Package input for a VSWD operation, listing node ids to request, nodes to replace and node ids
 * to remove. Type defaults to Vswd.
 */
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.VswdAggregate;

namespace ElvaRo.Core.ValueObjects.PackageAggregate;

public interface IVswdPackageInput : IPackageInput
{
    IVswdOperation Operation { get; }
    IReadOnlyList<INodeId> RequestedNodeIds { get; }
    IReadOnlyList<IReplaceNodeInformation> NodesToReplace { get; }
    IReadOnlyList<INodeId> NodesToRemove { get; }

    PackageType IPackageInput.Type => PackageType.Vswd;
}
