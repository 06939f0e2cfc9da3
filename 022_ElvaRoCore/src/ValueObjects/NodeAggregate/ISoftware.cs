/*
 * Software item identified only by its part number, compared by equality.
 */
namespace ElvaRo.Core.ValueObjects.NodeAggregate;

public interface ISoftware : IEquatable<ISoftware>
{
    public string PartNumber { get; }
}
