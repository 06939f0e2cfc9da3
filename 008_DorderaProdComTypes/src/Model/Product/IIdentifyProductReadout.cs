/*
 * Result of identifying a product: chassis identifier, VIN, make, model, product type, and a list
 * of per-node inconsistencies.
 */
using System;
using System.Collections.Generic;
using Dordera.ProdCom.Types.Model.Node;

namespace Dordera.ProdCom.Types.Model.Product
{
    public interface IIdentifyProductReadout : IEquatable<IIdentifyProductReadout>
    {
        public IChassisIdentifier ChassisIdentifier { get; }

        public string Vin { get; }

        public string Make { get; }

        public string Model { get; }

        public ProductType ProductType { get; }

        /// <summary>
        /// Each entry pairs a node identifier with the product identifier tied to that node.
        /// </summary>
        public IReadOnlyList<IInconsistentProductInformation> Inconsistencies { get; }
    }
}
