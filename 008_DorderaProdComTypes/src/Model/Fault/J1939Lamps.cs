#nullable enable
namespace Dordera.ProdCom.Types.Model.Fault
{
    using Dordera.ProdCom.Types.Converters;
    using Dordera.ProdCom.Types.Infrastructure;
    using Dordera.ProdCom.Types.Model.Node;
    using Newtonsoft.Json;

    /// <summary>
    ///     Object holding the lamp states reported by one J1939 node.
    /// </summary>
    public class J1939Lamps : ValueObjectBase<J1939Lamps, IJ1939Lamps>, IJ1939Lamps
    {
        /// <summary>
        /// The property is typed as a J1939 node identifier, but it is read through the general
        /// node identifier converter.
        /// </summary>
        [JsonConverter(typeof(NodeIdentifierConverter))]
        public IJ1939NodeIdentifier NodeIdentifier { get; set; } = null!;

        /// <summary>
        /// All four lamps share one converter, which creates the concrete IJ1939Lamp.
        /// </summary>
        [JsonConverter(typeof(J1939LampConverter))]
        public IJ1939Lamp MalfunctionIndicatorLamp { get; set; } = null!;

        [JsonConverter(typeof(J1939LampConverter))]
        public IJ1939Lamp AmberWarningLamp { get; set; } = null!;

        [JsonConverter(typeof(J1939LampConverter))]
        public IJ1939Lamp RedStopLamp { get; set; } = null!;

        [JsonConverter(typeof(J1939LampConverter))]
        public IJ1939Lamp ProtectLamp { get; set; } = null!;
    }
}
