
namespace ElvaRo.Core.ValueObjects.FaultAggregate.J1939;

/// <summary>
/// Describes the properties by which the faults shall be filtered in <see cref="IJ1939Gateway.ReadFaults"/>.
/// Set the flags in this enumeration type as you like by using logical OR operator (|).
/// </summary>
[Flags]
public enum J1939FaultProperties
{
    NoFault = 0x00,
    Active = 0x01,
    PreviouslyActive = 0x02,
    Pending = 0x04,
    EmissionActive = 0x08,
    EmissionPending = 0x10,
    EmissionPreviouslyActive = 0x20,
    EmissionPermanent = 0x40,
    /// <summary>
    /// AllFaults is 0x7F, the OR of every bit from Active to EmissionPermanent. A new flag above
    /// 0x40 would not be included.
    /// </summary>
    AllFaults = 0x7F,
}
