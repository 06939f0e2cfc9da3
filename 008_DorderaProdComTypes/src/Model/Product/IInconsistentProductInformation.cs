/*
 * Links one node identifier to the product identifier associated with that node.
 */
using Dordera.ProdCom.Types.Model.Node;
using System;

namespace Dordera.ProdCom.Types.Model.Product
{
    public interface IInconsistentProductInformation : IEquatable<IInconsistentProductInformation>
    {
        public INodeIdentifier NodeIdentifier { get; }

        public IProductIdentifier ProductIdentifier { get; }
    }
}
