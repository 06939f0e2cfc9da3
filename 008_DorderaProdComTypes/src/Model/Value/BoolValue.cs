namespace Dordera.ProdCom.Types.Model.Value
{
    using Dordera.ProdCom.Types.Infrastructure;

    /// <summary>
    /// The <see cref="BoolValue"/> class defines a boolean value.
    /// </summary>
    public class BoolValue : ValueObjectBase<BoolValue>, IBoolValue
    {
        /// <inheritdoc />
        public bool Value { get; set; }

        /// <inheritdoc />
        public ValueType Type { get; } = ValueType.Bool;

        /// <inheritdoc />
        public bool Equals(IValue other) => base.Equals(other);

        /// <inheritdoc />
        public bool Equals(IBoolValue other) => base.Equals(other);
    }
}
