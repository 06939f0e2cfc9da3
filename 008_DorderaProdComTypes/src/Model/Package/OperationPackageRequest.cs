/*
 * Describes an operation package request: a display text and extra key/value information, with its
 * request kind fixed to Operation.
 */
using Dordera.ProdCom.Types.Infrastructure;
using System.Collections.Generic;

namespace Dordera.ProdCom.Types.Model.Package;
public class OperationPackageRequest   : ValueObjectBase<OperationPackageRequest,IOperationPackageRequest, IPackageRequest>, IOperationPackageRequest
{
    public string DisplayText { get; set; } = default!;
    public IReadOnlyDictionary<string, string> ExtraInformation { get; }
    public PackageRequestType Type => PackageRequestType.Operation;
}
