namespace ElvaRo.Core.ValueObjects.FileAggregate;

/// <summary>
/// Represents information about a file, including its unique identifier and destination name.
/// </summary>
/// <remarks>Implementations of this interface provide access to metadata for a file, which can be used for 
/// tracking, organizing, or managing files within an application. This interface is typically used to supply file-related 
/// details to services or components that require file management capabilities.</remarks>
public interface IFileInformation : IEquatable<IFileInformation>
{
    /// <summary>
    /// The hash of the file.
    /// </summary>
    public string FileIdentifier { get; }

    /// <summary>
    /// The destination (where to download) a specific file.
    /// </summary>
    public string DestinationName { get; }
}
