/*
 * Ties a chassis identifier to a VIN and a make string.
 */
namespace ElvaRo.Core.ValueObjects.NodeAggregate;

public interface IProductIdentifier : IEquatable<IProductIdentifier>
{
    public IChassisIdentifier ChassisIdentifier { get; }

    public string Vin { get; }

    public string Make { get; }
}
