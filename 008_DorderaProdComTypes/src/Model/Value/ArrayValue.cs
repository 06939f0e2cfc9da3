namespace Dordera.ProdCom.Types.Model.Value
{
    using System.Collections.Generic;

    using Dordera.ProdCom.Types.Converters;
    using Dordera.ProdCom.Types.Infrastructure;

    using Newtonsoft.Json;

    /// <summary>
    /// The <see cref="ArrayValue"/> class defines a value of complex or mixed type.
    /// </summary>
    public class ArrayValue : ValueObjectBase<ArrayValue, IArrayValue, IValue>, IArrayValue
    {
        /// <inheritdoc />
        [JsonProperty(ItemConverterType = typeof(ValueConverter))]
        public IReadOnlyList<IValue>? ValueList { get; set; }

        /// <inheritdoc />
        public ValueType Type { get; } = ValueType.Array;
    }
}
