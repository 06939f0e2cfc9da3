/*
 * A node ID built from family, type and position numbers.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface INodeName : INodeId
    {
        ushort NodeFamily { get; }
        ushort NodeType { get; }
        ushort NodePosition { get; }
    }
}
