namespace Dordera.ProdCom.Types.Model.Value
{
    using System.Collections.Generic;

    using Dordera.ProdCom.Types.Converters;
    using Dordera.ProdCom.Types.Infrastructure;

    using Newtonsoft.Json;

    /// <summary>
    /// The <see cref="AxisValue"/> class defines a value of type axis with discrete values.
    /// </summary>
    public class AxisValue : ValueObjectBase<AxisValue, IAxisValue, IValue>, IAxisValue
    {
        /// <inheritdoc />
        [JsonProperty(ItemConverterType = typeof(ValueConverter))]
        public IReadOnlyList<IValue>? ValueList { get; set; }

        /// <inheritdoc />
        public ValueType Type { get; } = ValueType.Axis;
    }
}
