using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;

namespace Torronix.ApciPlus.Tea2Plus.Entities
{
    /// <summary>
    /// Identifies a fault by NodeId and Dtc.
    /// </summary>
    public struct Tea2PlusFaultId : Architecture.Entities.IFaultId
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="nodeId">The node id</param>
        /// <param name="dtc">The standardized DTC</param>
        public Tea2PlusFaultId(Tea2PlusNodeId nodeId, Dtc dtc)
        {
            // There is no Equals override, so equality is the default field-by-field struct
            // comparison of NodeId and Dtc. Tea2PlusFault equality and hashing rely on it.
            this.NodeId = nodeId;
            this.Dtc = dtc;
        }

        /// <summary>
        /// Gets the node id
        /// </summary>
        public Tea2PlusNodeId NodeId { get; }

        /// <summary>
        /// Gets the standardized DTC
        /// </summary>
        public Dtc Dtc { get; }

        /// <summary>
        /// Implementation of <see cref="object.ToString" />
        /// </summary>
        public override string ToString()
        {
            // For address 0x40 this starts with "40(hex):", followed by the Dtc's own text.
            return string.Format("{0}:{1}", NodeId, Dtc);
        }
    }

}
