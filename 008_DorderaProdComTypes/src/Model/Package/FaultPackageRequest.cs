/*
 * Describes a fault package request: an optional display text and extra key/value information,
 * with its request kind fixed to Fault.
 */
using Dordera.ProdCom.Types.Infrastructure;
using System.Collections.Generic;

namespace Dordera.ProdCom.Types.Model.Package;

public class FaultPackageRequest: ValueObjectBase<FaultPackageRequest, IFaultPackageRequest, IPackageRequest>, IFaultPackageRequest
{
    public string? DisplayText { get; set; }
    public IReadOnlyDictionary<string, string> ExtraInformation { get; }
    public PackageRequestType Type => PackageRequestType.Fault;
}
