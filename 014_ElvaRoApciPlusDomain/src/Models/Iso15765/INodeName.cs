/*
 * Describes a node name by its family, type and position numbers.
 */
namespace ElvaRo.ApciPlus.Domain.Models.Iso15765;

public interface INodeName
{
    ushort Family { get; }

    ushort Type { get; }

    ushort Position { get; }
}
