namespace Torronix.ApciPlus.Tea2Plus.ValueRecord
{
    using System;
    using Checking;
    using Logging;

    /// <summary>
    /// Class do store value of text property element.    
    /// </summary>
    internal class TextProperty
    {
        /// <summary>
        /// Null when the instance was built from an exception; then Value is null too.
        /// </summary>
        private TextPropertyValue textPropertyValue;

        private static BothLogs log = new BothLogs(new DoubleLog(typeof(TextProperty)));

        /// <summary>
        /// Initializes a new instance of the <see cref="TextProperty"/> class. 
        /// </summary>
        /// <param name="textPropertyValue">Value of text property. </param>
        public TextProperty(TextPropertyValue textPropertyValue)
        {
            Check.NotNull.Require(log, textPropertyValue, nameof(textPropertyValue));

            this.textPropertyValue = textPropertyValue;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TextProperty"/> class. 
        /// </summary>
        /// <param name="exception">Exception occured when decoding value of text property.</param>       
        public TextProperty(Exception exception)
        {
            // Exactly one of the value or the exception is set, and ToString and GetHashCode pick
            // the branch from which one is non-null.
            Check.NotNull.Require(log, exception, nameof(exception));

            this.Exception = exception;
        }

        /// <summary>
        /// Gets the value of text property element.
        /// </summary>
        public string Value
        {
            get
            {
                return this.textPropertyValue?.ToString();
            }
        }

        /// <summary>
        /// Gets the exception occured when reading text property.
        /// </summary>
        public Exception Exception { get; private set; }

        /// <summary>
        /// Override ToString.
        /// </summary>
        /// <returns>Return string value or Exception message.</returns>
        public override string ToString()
        {
            // The exception wins: an instance built from an exception renders as its message, so
            // equality compares message text.
            if (this.Exception != null)
            {
                return this.Exception.Message;
            }
            else
            {
                return this.Value;
            }
        }

        /// <summary>   
        /// Override equals. 
        /// </summary>
        /// <param name="obj">The other object.</param>
        /// <returns>True if objects are equal.</returns>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as TextProperty);
        }

        /// <summary>
        /// Check whether TextProperty = values are equal.
        /// </summary>
        /// <param name="other">The other object.</param>
        /// <returns>True if objects are equal.</returns>
        public bool Equals(TextProperty other)
        {
            if (other == null)
            {
                return false;
            }

            // Equality is by rendered text, so a value instance and an exception instance are
            // equal when the value text matches the message.
            return string.Equals(this.ToString(), other.ToString());
        }

        /// <summary>
        /// Override hash code.
        /// </summary>
        /// <returns>Hash code.</returns>
        public override int GetHashCode()
        {
            // Both branches hash the rendered text, so an equal pair hashes alike.
            if (this.Exception == null)
            {
                // A wrapped value that renders as null, for example when its default
                // value is null and no translation is set, hashes as zero.
                return this.Value?.GetHashCode() ?? 0;
            }
            else
            {
                return this.Exception.Message?.GetHashCode() ?? 0;
            }
        }
    }
}
