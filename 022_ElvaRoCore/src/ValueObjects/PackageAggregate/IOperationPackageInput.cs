/*
 * Package input kind whose Type defaults to Operation.
 */
namespace ElvaRo.Core.ValueObjects.PackageAggregate;

public interface IOperationPackageInput : IPackageInput
{
    PackageType IPackageInput.Type => PackageType.Operation;
}
