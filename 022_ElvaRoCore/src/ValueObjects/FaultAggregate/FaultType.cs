namespace ElvaRo.Core.ValueObjects.FaultAggregate
{
    /// <summary>
    /// Represents the fault type.
    /// </summary>
    public class FaultType
    {
    }
}
