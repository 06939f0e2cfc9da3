/*
 * Request to prepare offline work for one chassis: a repair order number, the list of package
 * requests to gather, and extra string key/value data.
 */
using System;
using System.Collections.Generic;
using Dordera.ProdCom.Types.Model.Node;

namespace Dordera.ProdCom.Types.Model.Package
{
    public interface IPrepareOfflineRequest : IEquatable<IPrepareOfflineRequest>
    {
        public IChassisIdentifier ChassisIdentifier { get; }

        public string RepairOrderNumber { get; }

        public IReadOnlyList<IPackageRequest> PackageRequests { get; }

        public IReadOnlyDictionary<string, string> ExtraInformation { get; }
    }
}
