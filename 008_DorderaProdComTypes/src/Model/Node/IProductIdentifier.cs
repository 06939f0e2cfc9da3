/*
 * Identifies a product by its chassis identifier, a VIN string and a make string.
 */
using System;

namespace Dordera.ProdCom.Types.Model.Node
{
    public interface IProductIdentifier : IEquatable<IProductIdentifier>
    {
        public IChassisIdentifier ChassisIdentifier { get; }

        public string Vin { get; }

        public string Make { get; }
    }
}
