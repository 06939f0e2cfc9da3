/*
 * One operation inside an offline package, holding display text, request, response text and
 * response file, status and extras.
 */
namespace ElvaRo.Core.ValueObjects.PackageAggregate;

public interface IOperationPackage
{
    public string Id { get; }

    public string DisplayText { get; }

    public string Request { get; }

    public string Response { get; }

    public FileInfo ResponseFileInfo { get; }

    public OperationPackageStatus Status { get; }

    public IReadOnlyDictionary<string, string> ExtraInformation { get; }
}
