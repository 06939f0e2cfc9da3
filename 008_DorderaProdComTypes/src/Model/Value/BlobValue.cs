namespace Dordera.ProdCom.Types.Model.Value
{
    using Dordera.ProdCom.Types.Infrastructure;

    /// <summary>
    /// The <see cref="BlobValue"/> class defines a binary large object value type.
    /// </summary>
    public class BlobValue : ValueObjectBase<BlobValue>, IBlobValue
    {
        /// <inheritdoc />
        public byte[] Value { get; set; }

        /// <inheritdoc />
        public ValueType Type { get; } = ValueType.Blob;

        /// <inheritdoc />
        public bool Equals(IValue other) => base.Equals(other);

        /// <inheritdoc />
        public bool Equals(IBlobValue other) => base.Equals(other);
    }
}
