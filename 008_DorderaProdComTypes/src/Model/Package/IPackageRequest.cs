/*
 * Base package request carrying its request type (Vswd, Fault or Operation), display text and
 * extra string data; IVswdPackageRequest builds on it.
 */
using System;
using System.Collections.Generic;

namespace Dordera.ProdCom.Types.Model.Package
{
    public interface IPackageRequest : IEquatable<IPackageRequest>
    {
        public PackageRequestType Type { get; }

        public string DisplayText { get; }

        public IReadOnlyDictionary<string, string> ExtraInformation { get; }
    }
}
