/*
 * Mutable holder for an offline package. It carries a chassis, an expiration time, a state, extra
 * key-value information and an ordered list of operation packages.
 */
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ValueObjects.PackageAggregate;
public class OfflinePackage : IOfflinePackage
{
    public string? Id { get; set; }
    public IChassisIdentifier? ChassisIdentifier { get; set; }
    public DateTime ExpirationDate { get; set; }
    public IReadOnlyList<IOperationPackage>? Operations { get; set; }
    public PackageState State { get; set; }
    public IReadOnlyDictionary<string, string>? ExtraInformation { get; set; }
}
