using System;
using System.Collections.Generic;
using Dordera.ProdCom.Types.Model.Connection;

namespace Dordera.ProdCom.Types.Model.Node
{
    /// <summary>
    /// ISO 14229 unit, with bootloaders and data patches on top of the common software tree.
    /// </summary>
    public interface IIso14229Node : INode<IIso14229NodeIdentifier, IIso14229ConnectionSpeed>, IEquatable<IIso14229Node>
    {
        public ISoftware PrimaryBootloader { get; }

        public ISoftware SecondaryBootloader { get; }

        /// <summary>
        /// Data patches for this unit, separate from the common DataList.
        /// </summary>
        public IReadOnlyList<ISoftware> DataPatchList { get; }

        // Indicates if the node software supports DoIP
        public bool IsDoipSupported { get; }

        // Indicates if the node configuration supports DoIP
        public bool IsDoipPresent { get; }
    }
}
