/*
 * Describes a physical dimension by caption id, caption, id and a quantity flag.
 */
namespace ElvaRo.ApciPlus.Domain.Models.Iso15765;

public interface IPhysicalDimension
{
    uint CaptionId { get; }

    string Caption { get; }

    string Id { get; }

    bool IsApcidbQuantity { get; }
}
