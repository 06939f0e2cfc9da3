/*
 * Result of a package manager call: a success flag plus an error object.
 */
using Dordera.ProdCom.Types.Model.Error;
using System;

namespace Dordera.ProdCom.Types.Model.Package
{
    public interface IPackageManagerResponse: IEquatable<IPackageManagerResponse>
    {
        public bool Success { get; }

        public IProdComError Error { get; }
    }
}
