namespace ElvaRo.Core.ValueObjects.FaultAggregate.J1939;

/// <summary>
/// Status of a J1939 fault.
/// </summary>
public interface IJ1939FaultStatus : IFaultStatus, IEquatable<IJ1939FaultStatus>
{
}
