using System;

namespace Dordera.ProdCom.Types.Model.Package;

/// <summary>
/// Package request of type Fault.
/// </summary>
public interface IFaultPackageRequest : IPackageRequest, IEquatable<IFaultPackageRequest>
{
}
