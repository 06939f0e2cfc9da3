namespace Dordera.ProdCom.Types.Model.Value
{
    using System.Collections.Generic;

    using Dordera.ProdCom.Types.Infrastructure;

    /// <summary>
    /// The <see cref="BitfieldValue"/> class defines a bitfield value with the corresponding value map.
    /// The value map contains the bits as a dictionary where key is the value representation and value is the <see cref="int"/> representation.
    /// </summary>
    public class BitfieldValue : ValueObjectBase<BitfieldValue>, IBitfieldValue
    {
        /// <inheritdoc />
        public IReadOnlyDictionary<string, int> ValueMap { get; set; }

        /// <inheritdoc />
        public ValueType Type { get; } = ValueType.Bitfield;

        /// <inheritdoc />
        public bool Equals(IValue other) => base.Equals(other);

        /// <inheritdoc />
        public bool Equals(IBitfieldValue other) => base.Equals(other);
    }
}
