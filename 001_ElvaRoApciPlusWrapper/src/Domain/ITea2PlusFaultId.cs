namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// TEA2 Fault key. Uniquely identifies a fault.
    /// </summary>
    public interface ITea2PlusFaultId : IFaultId
    {
        /// <summary>
        /// Node ID.
        /// </summary>
        ITea2PlusNodeId NodeId { get; }

        /// <summary>
        /// DTC. TEA2(+): 12-bit SAE, User-bit,12-bit MID.
        /// </summary>
        IDtc Dtc { get; }
    }
}
