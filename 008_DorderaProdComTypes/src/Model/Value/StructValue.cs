namespace Dordera.ProdCom.Types.Model.Value
{
    using System.Collections.Generic;

    using Dordera.ProdCom.Types.Converters;
    using Dordera.ProdCom.Types.Infrastructure;

    using Newtonsoft.Json;

    /// <summary>
    /// The <see cref="StructValue"/> class defines a value of complex type, that consists of values of different types.
    /// </summary>
    public class StructValue : ValueObjectBase<StructValue, IStructValue, IValue>, IStructValue
    {
        /// <inheritdoc />
        [JsonConverter(typeof(StructValueConverter))]
        public IReadOnlyDictionary<string, IValue>? ValueMap { get; set; }

        /// <inheritdoc />
        public ValueType Type { get; } = ValueType.Struct;
    }
}
