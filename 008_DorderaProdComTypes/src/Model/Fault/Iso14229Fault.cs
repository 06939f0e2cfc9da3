#nullable enable
namespace Dordera.ProdCom.Types.Model.Fault
{
    using System.Collections.Generic;
    using Dordera.ProdCom.Types.Converters;
    using Dordera.ProdCom.Types.Model.Node;
    using Newtonsoft.Json;

    /// <summary>
    ///     Object holding a fault read over ISO 14229.
    /// </summary>
    public class Iso14229Fault : FaultBase<IIso14229NodeIdentifier, IIso14229FaultIdentifier>, IIso14229Fault
    {
        /// <summary>
        /// The base receives the protocol, so every instance reports ISO14229.
        /// </summary>
        public Iso14229Fault() : base(CommunicationProtocol.ISO14229)
        {
        }

        /// <summary>
        /// Each snapshot item is read through its converter, because Json.NET cannot create the
        /// interface type on its own.
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(Iso14229FaultSnapshotDataConverter))]
        public IReadOnlyList<IIso14229FaultSnapshotData> Snapshots { get; set; } = null!;

        /// <summary>
        /// Typed equality goes to the base comparison.
        /// </summary>
        public bool Equals(IIso14229Fault? other) => base.Equals(other);
    }
}
