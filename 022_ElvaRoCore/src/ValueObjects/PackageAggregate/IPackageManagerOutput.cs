using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ValueObjects.PackageAggregate;

/// <summary>
/// Output returned by services involved in package preparation process.
/// Success is false on the first occasion an exception occurs regardless of caught or not.
/// Error contains the first exception caught.
/// </summary>
public interface IPackageManagerOutput
{
    public bool Success { get; }

    /// <summary>
    /// The first exception met. Success turns false at that point, even if it was caught.
    /// </summary>
    public ExceptionBase Error { get; }
}
