/*
 * Mutable record of one operation, with its display text, request and response text, an optional
 * response file, a status and extra key-value information.
 */
namespace ElvaRo.Core.ValueObjects.PackageAggregate;
public class OperationPackage : IOperationPackage
{
    public string? Id { get; set; }
    public string? DisplayText { get; set; }
    public string? Request { get; set; }
    public string? Response { get; set; }
    public FileInfo? ResponseFileInfo { get; set; }
    public OperationPackageStatus Status { get; set; }
    public IReadOnlyDictionary<string, string>? ExtraInformation { get; set; }
}
