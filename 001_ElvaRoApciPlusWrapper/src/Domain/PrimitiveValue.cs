using System.Diagnostics.CodeAnalysis;
using System;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Contains a value, the type of the value and an action (function) to parse and format the value.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class PrimitiveValue : IPrimitiveValue
    {
        /// <inheritdoc />
        public Type Type { get; set; }

        /// <inheritdoc />
        public object Value { get; set; }

        /// <inheritdoc />
        public IFormatProvider FormatProvider { get; set; }

        /// <inheritdoc />
        public bool IsNumericType { get; set; }
    }
}
