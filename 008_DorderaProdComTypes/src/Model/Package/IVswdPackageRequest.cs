/*
 * Vswd package request: extends the base request with an operation, the node identifiers
 * requested, replacement information for nodes to replace, and identifiers of nodes to remove.
 */
using System;
using System.Collections.Generic;
using Dordera.ProdCom.Types.Model.Node;
using Dordera.ProdCom.Types.Model.Vswd;

namespace Dordera.ProdCom.Types.Model.Package
{
    public interface IVswdPackageRequest : IPackageRequest, IEquatable<IVswdPackageRequest>
    {
        public IOperation Operation { get; }

        public IReadOnlyList<INodeIdentifier> RequestedNodeIdentifierList { get; }

        public IReadOnlyList<IReplaceNodeInformation> NodesToReplace { get; }

        public IReadOnlyList<INodeIdentifier> NodesToRemove { get; }
    }
}
