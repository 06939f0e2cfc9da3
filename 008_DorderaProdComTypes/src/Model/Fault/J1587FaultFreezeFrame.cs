#nullable enable
namespace Dordera.ProdCom.Types.Model.Fault
{
    using System.Collections.Generic;
    using Dordera.ProdCom.Types.Converters;
    using Dordera.ProdCom.Types.Infrastructure;
    using Newtonsoft.Json;

    /// <summary>
    ///     Object holding a J1587 fault freeze frame.
    /// </summary>
    public class J1587FaultFreezeFrame : ValueObjectBase<J1587FaultFreezeFrame, IJ1587FaultFreezeFrame>, IJ1587FaultFreezeFrame
    {
        /// <summary>
        /// Each data item is read through its converter, because Json.NET cannot create the
        /// interface type on its own.
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(J1587FaultFreezeFrameDataConverter))]
        public IReadOnlyList<IJ1587FaultFreezeFrameData> Data { get; set; } = null!;

        /// <summary>
        /// Plain ints, so no converter is needed.
        /// </summary>
        public IReadOnlyList<int> TimeHeader { get; set; } = null!;
    }
}
