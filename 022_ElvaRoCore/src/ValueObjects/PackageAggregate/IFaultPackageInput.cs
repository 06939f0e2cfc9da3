/*
 * Package input kind whose Type defaults to Fault.
 */
namespace ElvaRo.Core.ValueObjects.PackageAggregate;

public interface IFaultPackageInput : IPackageInput
{
    PackageType IPackageInput.Type => PackageType.Fault;
}
