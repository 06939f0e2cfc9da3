/*
 * Result of a package manager operation, made of a success flag and an optional error.
 */
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ValueObjects.PackageAggregate;
public class PackageManagerOutput : IPackageManagerOutput
{
    /// <summary>
    /// Leaves Success false and Error null.
    /// </summary>
    public PackageManagerOutput()
    {
    }

    public PackageManagerOutput(bool success, ExceptionBase? error = null)
    {
        Success = success;
        Error = error;
    }

    public bool Success { get; set; }
    public ExceptionBase? Error { get; set; }
}
