using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// Tea2Plus Node.
	/// </summary>
    public interface ITea2PlusNode : INode
    {
        /// <summary>
        /// Node ID.
        /// </summary>
        ITea2PlusNodeId Id { get; }

        /// <summary>
        /// Descriptive name of node.
        /// </summary>
        INodeName NodeName { get; }

        /// <summary>
        /// Node identification.
        /// </summary>
        new ITea2PlusEcuIdentification Identification { get; }

        /// <summary>
        /// Node capabilities.
        /// </summary>
        ICapabilities Capabilities { get; }

        /// <summary>
        /// Node fault code format.
        /// </summary>
        DtcFormat DtcFormat { get; }

        /// <summary>
        /// DTC status availability mask.
        /// </summary>
        DtcStatusByte DtcStatusAvailabilityMask { get; }

        /// <summary>
        /// Node assembly.
        /// </summary>
        IAssembly Assembly { get; }

        /// <summary>
        /// Tells whether this node is a TEA2+ ECU.
        /// </summary>
        bool IsTea2PlusEcu { get; }

        /// <summary>
        /// Maximum number of resets.
        /// </summary>
        IMaximumResetTimes MaximumResetTimes { get; }

        /// <summary>
        /// On-vehicle tests defined for this node. Read IsTea2PlusEcu before relying on TEA2+ only
        /// fields, since a node may be listed here without being one. DtcStatusAvailabilityMask
        /// gives the status bits this node supports; bits outside it carry no meaning in this
        /// node's fault status bytes, so Status for such bits may come out as Unidentified.
        /// </summary>
        IReadOnlyList<IOnVehicleTest> Tests { get; }
    }
}
