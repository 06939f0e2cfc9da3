/*
 * Keys for the five regulated J1939 DTC count categories.
 */
namespace ElvaRo.Core.ValueObjects.FaultAggregate.J1939;

public enum J1939RegulatedDtcCounts
{
    EmissionPending,
    Pending,
    EmissionActive,
    EmissionPreviouslyActive,
    EmissionPermanent
}
