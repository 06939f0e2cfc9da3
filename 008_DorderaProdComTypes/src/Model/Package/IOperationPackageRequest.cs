using System;

namespace Dordera.ProdCom.Types.Model.Package;

/// <summary>
/// Package request of type Operation.
/// </summary>
public interface IOperationPackageRequest : IPackageRequest, IEquatable<IOperationPackageRequest>
{
}
