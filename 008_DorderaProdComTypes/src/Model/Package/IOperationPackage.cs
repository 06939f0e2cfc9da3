using System;
using System.Collections.Generic;

namespace Dordera.ProdCom.Types.Model.Package
{
    public interface IOperationPackage : IEquatable<IOperationPackage>
    {
        public string Id { get; }

        public string DisplayText { get; }

        public string Request { get; }

        public string Response { get; }

        /// <summary>
        /// Unknown is the first member and so the default value 0 of this status.
        /// </summary>
        public OperationPackageStatus Status { get; }

        public IReadOnlyDictionary<string, string> ExtraInformation { get; }
    }
}
