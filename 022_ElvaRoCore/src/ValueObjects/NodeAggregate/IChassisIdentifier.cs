/*
 * Chassis identity as a series string plus a number string, compared by equality.
 */
namespace ElvaRo.Core.ValueObjects.NodeAggregate;

public interface IChassisIdentifier : IEquatable<IChassisIdentifier>
{
    public string Series { get; }

    public string Number { get; }
}
