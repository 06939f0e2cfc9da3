namespace Dordera.ProdCom.Types.Model.Value
{
    using Dordera.ProdCom.Types.Infrastructure;

    /// <summary>
    /// The <see cref="EnumValue"/> class defines an enum value.
    /// The value must reference in a list, which is defined in the appropriate parameter.
    /// </summary>
    public class EnumValue : ValueObjectBase<EnumValue>, IEnumValue
    {
        /// <inheritdoc />
        public long Value { get; set; }

        /// <inheritdoc />
        public ValueType Type { get; } = ValueType.Enum;

        /// <inheritdoc />
        public bool Equals(IValue other) => base.Equals(other);

        /// <inheritdoc />
        public bool Equals(IEnumValue other) => base.Equals(other);
    }
}
