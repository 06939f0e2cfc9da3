#nullable enable
namespace Dordera.ProdCom.Types.Model.Fault
{
    using Dordera.ProdCom.Types.Converters;
    using Dordera.ProdCom.Types.Infrastructure;
    using Dordera.ProdCom.Types.Model.Value;
    using Newtonsoft.Json;

    /// <summary>
    ///     Object holding one captured value of a J1587 freeze frame.
    /// </summary>
    public class J1587FaultFreezeFrameValue : ValueObjectBase<J1587FaultFreezeFrameValue, IJ1587FaultFreezeFrameValue>, IJ1587FaultFreezeFrameValue
    {
        [JsonConverter(typeof(ValueConverter))]
        public IValue Value { get; set; } = null!;

        public bool IsValid { get; set; }
    }
}
