/*
 * Input for offline preparation: chassis identifier, repair order number, the package inputs to
 * prepare, and extra key/value information.
 */
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ValueObjects.PackageAggregate;

public class PrepareOfflineInput : IPrepareOfflineInput
{
    public IChassisIdentifier ChassisIdentifier { get; set; }
    public string RepairOrderNumber { get; set; }
    public IReadOnlyList<IPackageInput> Packages { get; set; }
    public IReadOnlyDictionary<string, string> ExtraInformation { get; set; }
}
