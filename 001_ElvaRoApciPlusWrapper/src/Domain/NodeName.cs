/*
 * Node name made of three ushort parts: family, type and position.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public class NodeName : INodeName
{
    public ushort NodeFamily { get; set; }

    public ushort NodeType { get; set; }

    public ushort NodePosition { get; set; }
}
