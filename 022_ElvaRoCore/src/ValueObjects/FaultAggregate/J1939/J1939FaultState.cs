/*
 * Three-valued fault state in which Undefined is the default value, zero.
 */
namespace ElvaRo.Core.ValueObjects.FaultAggregate.J1939
{
    public enum J1939FaultState
    {
        Undefined,
        Active,
        Inactive
    }
}
