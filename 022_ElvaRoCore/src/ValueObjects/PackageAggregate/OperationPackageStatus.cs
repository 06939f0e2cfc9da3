namespace ElvaRo.Core.ValueObjects.PackageAggregate;

/// <summary>
/// Represents the possible states of an operation package indicating whether the operation was successful or failed.
/// </summary>
public enum OperationPackageStatus
{
    /// <summary>
    /// Unknown is zero and is the default before an outcome is known.
    /// </summary>
    Unknown, Successful, Failed
}
