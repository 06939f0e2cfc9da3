/*
 * Offline package for one chassis, with an expiry date, its operation packages, a state and
 * free-form key-value extras.
 */
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ValueObjects.PackageAggregate;

public interface IOfflinePackage
{
    public string Id { get; }
    public IChassisIdentifier ChassisIdentifier { get; }
    public DateTime ExpirationDate { get; }
    public IReadOnlyList<IOperationPackage> Operations { get; }
    public PackageState State { get; }
    public IReadOnlyDictionary<string, string> ExtraInformation { get; }
}
