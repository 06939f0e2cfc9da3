/*
 * Input for preparing offline data: the target chassis, repair order number, requested packages
 * and extra key-value information.
 */
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ValueObjects.PackageAggregate;

public interface IPrepareOfflineInput
{
    IChassisIdentifier ChassisIdentifier { get; }
    string RepairOrderNumber { get; }
    IReadOnlyList<IPackageInput> Packages { get; }
    IReadOnlyDictionary<string, string> ExtraInformation { get; }
}
