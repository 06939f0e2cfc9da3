/*
 * Software component known only by its integer part number.
 */
using System;

namespace Dordera.ProdCom.Types.Model.Node
{
    public interface ISoftware : IEquatable<ISoftware>
    {
        public int PartNumber { get; }
    }
}
