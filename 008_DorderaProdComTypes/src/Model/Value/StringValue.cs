namespace Dordera.ProdCom.Types.Model.Value
{
    using Dordera.ProdCom.Types.Infrastructure;

    /// <summary>
    /// The <see cref="StringValue"/> class defines a string type value.
    /// A valid characters range is [a-zA-Z0-9_.-], so only following ASCII signs are allowed A-Z, a-z, 0-9, special chars: _ underscore; . dot; - Dash
    /// </summary>
    public class StringValue : ValueObjectBase<StringValue, IStringValue, IValue>, IStringValue
    {
        /// <inheritdoc />
        public ValueType Type { get; } = ValueType.String;

        /// <summary>
        /// Constructor of string value.
        /// </summary>
        public StringValue()
        {
        }

        /// <summary>
        /// Constructor to set the value directly.
        /// </summary>
        /// <param name="value">The value to be set.</param>
        public StringValue(string value)
            : this()
        {
            // The value is stored without checking the allowed character range. The implicit
            // conversion from string also comes through this constructor.
            this.Value = value;
        }

        /// <inheritdoc />
        public string Value { get; set; }

        /// <summary>
        /// Converts a <see cref="string" /> to a <see cref="StringValue" />.
        /// </summary>
        /// <param name="value">The value to be converted.</param>
        /// <returns>The corresponding <see cref="StringValue" />.</returns>
        public static implicit operator StringValue(string value) => new StringValue(value);
    }
}
