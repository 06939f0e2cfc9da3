/*
 * Hardware unit identified by its part number and serial number, compared by equality.
 */
namespace ElvaRo.Core.ValueObjects.NodeAggregate;

public interface IHardware : IEquatable<IHardware>
{
    public string PartNumber { get; }
    public string SerialNumber { get; }
}
