/*
 * CAN-bound ISO 15765 node. It matches node ids by address or by name, loosens base equality when
 * a name is missing, and flags two specific names.
 */
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.NodeAggregate;

public class Iso15765CanNode : Iso15765NodeBase<ArchitectureAggregate.IIso15765CanConnectionInformation>, IIso15765CanNode
{
    /// <summary>
    /// Only the concrete PhysicalAddressNodeId and NodeName types can match. An address id compares
    /// addresses only, a name id also needs this node to have a name, and null or any other id type
    /// gives false.
    /// </summary>
    public bool CompareNodeId(IIso15765NodeId otherNodeId)
    {
        if (otherNodeId == null)
        {
            return false;
        }

        var physicalId = otherNodeId as PhysicalAddressNodeId;
        if (physicalId != null)
        {
            return PhysicalAddress == physicalId.PhysicalAddress;
        }

        var nodeName = otherNodeId as NodeName;
        return nodeName != null && this.NodeName != null && NodeName.Equals(nodeName);
    }

    /// <summary>
    /// Receives the base equality result. A non-CAN other is unequal. Equal addresses count as
    /// equal when either name is null or Empty; otherwise the base result stands.
    /// </summary>
    protected override bool IsAcceptableContextEquality(
        Iso15765NodeBase<ArchitectureAggregate.IIso15765CanConnectionInformation> other, bool previousEquality)
    {
        if (other is not Iso15765CanNode)
        {
            return false;
        }

        if (PhysicalAddress == other.PhysicalAddress &&
            (NodeName is null || NodeName.Equals(ElvaRo.Core.ValueObjects.NodeAggregate.NodeName.Empty) ||
             other.NodeName is null || other.NodeName.Equals(ElvaRo.Core.ValueObjects.NodeAggregate.NodeName.Empty)))
        {
            return true;
        }

        return previousEquality;
    }

    /// <summary>
    /// False when NodeName is null, because the property pattern needs a non-null value.
    /// </summary>
    public bool IsIC =>
        NodeName is { Family: 18, Type: 1, Position: 0 };

    public bool IsICGfx =>
        NodeName is { Family: 18, Type: 2, Position: 0 };
}
