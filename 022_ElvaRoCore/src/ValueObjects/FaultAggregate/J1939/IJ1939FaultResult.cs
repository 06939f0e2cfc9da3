using ElvaRo.Core.Interfaces.Results;

namespace ElvaRo.Core.ValueObjects.FaultAggregate.J1939;

/// <summary>
/// The fault result.
/// </summary>
public interface IJ1939FaultResult : IFaultResult
{
    /// <summary>
    /// Gets the status of each lamp.
    /// </summary>
    public ILamps Lamps { get; }
}
