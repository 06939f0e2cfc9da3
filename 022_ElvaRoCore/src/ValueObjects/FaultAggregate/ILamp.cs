/*
 * State of one indicator lamp: whether it is on and how it flashes.
 */
namespace ElvaRo.Core.ValueObjects.FaultAggregate
{
    public interface ILamp : IEquatable<ILamp>
    {
        bool IsActive { get; }
        FlashStatus FlashStatus { get; }
    }
}
