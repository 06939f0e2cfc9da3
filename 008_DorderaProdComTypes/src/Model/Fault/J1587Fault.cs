#nullable enable
namespace Dordera.ProdCom.Types.Model.Fault
{
    using Dordera.ProdCom.Types.Converters;
    using Dordera.ProdCom.Types.Model.Node;
    using Newtonsoft.Json;

    /// <summary>
    ///     Object holding a fault read over J1587.
    /// </summary>
    public class J1587Fault : FaultBase<IJ1587NodeIdentifier, IJ1587FaultIdentifier>, IJ1587Fault
    {
        /// <summary>
        /// The base receives the protocol, so every instance reports J1587.
        /// </summary>
        public J1587Fault() : base(CommunicationProtocol.J1587)
        {
        }

        /// <summary>
        /// The converter creates the concrete freeze frame behind the interface.
        /// </summary>
        [JsonConverter(typeof(J1587FaultFreezeFrameConverter))]
        public IJ1587FaultFreezeFrame FreezeFrame { get; set; } = null!;

        /// <summary>
        /// Typed equality goes to the base comparison.
        /// </summary>
        public bool Equals(IJ1587Fault? other) => base.Equals(other);
    }
}
