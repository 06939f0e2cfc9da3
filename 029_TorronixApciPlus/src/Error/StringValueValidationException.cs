using System;
using System.Text;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// Base class for string value validation errors.
    /// </summary>
    public abstract class StringValueValidationException : Exception
    {
        /// <summary>
        /// Name of the validated value.
        /// </summary>
        protected string name;
        /// <summary>
        /// The validated string value.
        /// </summary>
        protected string value;

        /// <summary>
        /// Constructor, generates msg argument to base class.
        /// </summary>
        /// <param name="name">Name of the validated value.</param>
        /// <param name="value">The validated string value.</param>
        internal StringValueValidationException(string name, string value)
            : base(CreateMessage(name, value))
        {
            this.name = name;
            this.value = value;
        }

        private static string CreateMessage(string name, string value)
        {
            // The value is shown as hex char codes instead of raw text, so control or
            // non-printable characters are visible, e.g. "AB" becomes [41,42].
            StringBuilder hex = new StringBuilder("[");
            int i = 0;
            // A null value throws here, and an empty value gives "[]".
            foreach (char c in value)
            {
                if (i++ > 0)
                {
                    hex.Append(',');
                }
                // Each char is a UTF-16 code unit, so codes above 0xFF print with more than two
                // digits.
                hex.AppendFormat("{0:x2}", (ushort)c);
            }
            hex.AppendFormat("] (hex) is not a valid {0}.", name);
            return hex.ToString();
        }
    }
}
