namespace Dordera.ProdCom.Types.Model.Value
{
    using System.Collections.Generic;

    using Dordera.ProdCom.Types.Converters;
    using Dordera.ProdCom.Types.Infrastructure;

    using Newtonsoft.Json;

    /// <summary>
    /// The MatrixValue type
    /// </summary>
    public class MatrixValue : ValueObjectBase<MatrixValue, IMatrixValue, IValue>, IMatrixValue
    {
        /// <inheritdoc />
        [JsonProperty(ItemConverterType = typeof(ValueConverter))]
        public IReadOnlyList<IValue>? ValueList { get; set; }

        /// <inheritdoc />
        public ValueType Type { get; } = ValueType.Matrix;
    }
}
