namespace ElvaRo.Core.ValueObjects.FaultAggregate.J1587;

/// <summary>
/// Status of a J1587 fault.
/// </summary>
public interface IJ1587FaultStatus : IFaultStatus, IEquatable<IJ1587FaultStatus>
{
}
