namespace ElvaRo.Core.ValueObjects.PackageAggregate;

/// <summary>
/// Describes the required input from user for SW Package creation.
/// </summary>
public interface IPackageInput
{
    /// <summary>
    /// The type of the package.
    /// </summary>
    PackageType Type { get; }

    /// <summary>
    /// The only settable member, so the id can be assigned after the input is built.
    /// </summary>
    public Guid Id { get; set; }
    public string DisplayText { get; }

    /// <summary>
    /// The metadata specific to the package.
    /// </summary>
    IReadOnlyDictionary<string, string> ExtraInformation { get; }
}
