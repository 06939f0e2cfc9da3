/*
 * Offline package for one chassis: an id, an expiration date, its list of operation packages, its
 * package state and free-form string key/value extras.
 */
using System;
using System.Collections.Generic;
using Dordera.ProdCom.Types.Model.Node;

namespace Dordera.ProdCom.Types.Model.Package
{
    public interface IOfflinePackage : IEquatable<IOfflinePackage>
    {
        public string Id { get; }

        public IChassisIdentifier ChassisIdentifier { get; }

        public DateTime ExpirationDate { get; }

        public IReadOnlyList<IOperationPackage> Operations { get; }

        public PackageState State { get; }

        public IReadOnlyDictionary<string, string> ExtraInformation { get; }
    }
}
