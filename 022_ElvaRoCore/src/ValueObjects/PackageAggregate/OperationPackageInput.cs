/*
 * Mutable operation package input; its Type is reachable only through the interface default.
 */
namespace ElvaRo.Core.ValueObjects.PackageAggregate;

public class OperationPackageInput : IOperationPackageInput
{
    public Guid Id { get; set; }
    public string DisplayText { get; set; }
    public IReadOnlyDictionary<string, string> ExtraInformation { get; set; }
}
