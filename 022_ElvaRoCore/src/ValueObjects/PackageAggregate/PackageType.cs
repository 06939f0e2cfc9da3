namespace ElvaRo.Core.ValueObjects.PackageAggregate;

/// <summary>
/// Describes the type of the SW Package.
/// </summary>
public enum PackageType
{
    /// <summary>
    /// Gets all info about the vehicle that has an associated XML schema.
    /// </summary>
    Vswd, 
    /// <summary>
    /// The Fault application package type.
    /// </summary>
    Fault,
    /// <summary>
    /// Application status management package for for DoIP based vehicles attached to repair orders.
    /// Online use-case only.
    /// </summary>
    Operation
}
