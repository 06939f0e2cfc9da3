#nullable enable
namespace Dordera.ProdCom.Types.Model.Fault
{
    using System.Collections.Generic;
    using Dordera.ProdCom.Types.Converters;
    using Dordera.ProdCom.Types.Infrastructure;
    using Dordera.ProdCom.Types.Model.Parameter;
    using Newtonsoft.Json;

    /// <summary>
    ///     Object holding one parameter of a J1587 freeze frame with its values.
    /// </summary>
    public class J1587FaultFreezeFrameData : ValueObjectBase<J1587FaultFreezeFrameData, IJ1587FaultFreezeFrameData>, IJ1587FaultFreezeFrameData
    {
        /// <summary>
        /// The converter chooses the concrete IParameterIdentifier type, which Json.NET cannot
        /// create from the interface.
        /// </summary>
        [JsonConverter(typeof(ParameterIdentifierConverter))]
        public IParameterIdentifier ParameterIdentifier { get; set; } = null!;

        /// <summary>
        /// One parameter can carry several values, each read through its converter.
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(J1587FaultFreezeFrameValueConverter))]
        public IReadOnlyList<IJ1587FaultFreezeFrameValue> Values { get; set; } = null!;
    }
}
