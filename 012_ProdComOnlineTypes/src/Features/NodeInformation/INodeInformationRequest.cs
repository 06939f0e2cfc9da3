using JetBrains.Annotations;
using ProdComOnline.Types.Domain.Node;
using ProdComOnline.Types.Domain.Product;
using System;
using System.Collections.Generic;

namespace ProdComOnline.Types.Features.NodeInformation
{
    /// <summary>
    /// Request for information on identified nodes of one product.
    /// </summary>
    public interface INodeInformationRequest : IRequest, IEquatable<INodeInformationRequest>
    {
        /// <summary>
        ///     The ProdCom2 product id.
        /// </summary>
        [UsedImplicitly] IProductId ProductId { get; }

        /// <summary>
        ///     The identified nodes which we want node information for.
        /// </summary>
        [UsedImplicitly] IReadOnlyList<INode> Nodes { get; }

        /// <summary>
        ///     A prodcom node information filter.
        ///     When the filter is null no filter is applied, the filter is null allowed for backwards compatibility.
        /// </summary>
        NodeInformationFilterType? Filter { get; }
    }
}
