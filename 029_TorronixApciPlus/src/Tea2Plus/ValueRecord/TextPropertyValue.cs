namespace Torronix.ApciPlus.Tea2Plus.ValueRecord
{
    using System;
    using System.Collections.Generic;
    using Checking;
    using Logging;

    /// <summary>
    /// Class to store text property value.
    /// </summary>
    public class TextPropertyValue
    {
        private static BothLogs log = new BothLogs(new DoubleLog(typeof(TextPropertyValue)));

        /// <summary>
        /// Initializes a new instance of the <see cref="TextPropertyValue"/> class.
        /// </summary>
        /// <param name="defaultValue">
        /// Default value.
        /// </param>
        /// <param name="translatedValue">
        /// Translated value.
        /// </param>
        /// <param name="captionRef">
        /// Caption reference.
        /// </param>
        public TextPropertyValue(string defaultValue, string translatedValue, uint captionRef)
        {
            // A uint is a value type and is never null, so this check cannot fail.
            Check.NotNull.Require(log, captionRef, nameof(captionRef));

            this.DefaultValue = defaultValue;
            this.TranslatedValue = translatedValue;
            this.CaptionRef = captionRef;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TextPropertyValue"/> class.
        /// </summary>
        /// <param name="defaultValue">
        /// Default value.
        /// </param>
        /// <param name="captionRef">
        /// Caption reference.
        /// </param>
        public TextPropertyValue(string defaultValue, uint captionRef)
            : this(defaultValue, null, captionRef)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TextPropertyValue"/> class.
        /// </summary>
        /// <param name="defaultValue">
        /// Default value.
        /// </param>
        /// <remarks>
        /// Convenience for unit tests.
        /// </remarks>
        public TextPropertyValue(string defaultValue)
            : this(defaultValue, null, 0)
        {
        }

        /// <summary>
        /// Gets the default value.
        /// </summary>
        public string DefaultValue { get; private set; }

        /// <summary>
        /// Gets the translated value.
        /// </summary>
        public string TranslatedValue { get; internal set; }

        /// <summary>
        /// Gets the caption reference.
        /// </summary>
        public uint CaptionRef { get; private set; }

        /// <summary>
        /// Returns the string of default value.
        /// </summary>
        /// <returns>String of default value.</returns>
        public override string ToString()
        {
            // Without arguments the translation is preferred, falling back to the default value
            // only when no translation is set.
            return this.ToString(false);
        }

        /// <summary>
        /// Gets the string of translated value.
        /// </summary>
        /// <param name="useDefaultCaptions">
        /// Flag, if default caption shall be used.
        /// </param>
        /// <returns>
        /// String of translated value.
        /// </returns>
        internal string ToString(bool useDefaultCaptions)
        {
            // An empty translation is still used; only a null translation falls back to the
            // default value.
            if (useDefaultCaptions ||
                this.TranslatedValue == null)
            {
                return this.DefaultValue;
            }
            else
            {
                return this.TranslatedValue;
            }
        }

        /// <summary>
        /// Compare object with this instance.
        /// </summary>
        /// <param name="obj">Object to compare.</param>
        /// <returns>True, if values are the same. False, otherwise.</returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // Any object is compared by its text, so a plain string or another instance with the
            // same rendered text counts as equal.
            return this.Equals(obj.ToString());
        }

        /// <summary>
        /// Compare string with this instance.
        /// </summary>
        /// <param name="other">Object to compare.</param>
        /// <returns>True, if values are the same. False, otherwise.</returns>
        public bool Equals(string other)
        {
            if (other == null)
            {
                return false;
            }

            // A rendered value of null throws here rather than returning false.
            return this.ToString().Equals(other);
        }

        /// <summary>
        /// Returns hash code of this instance.
        /// </summary>
        /// <returns>Hash code of this instance.</returns>
        public override int GetHashCode()
        {
            // Equality is by rendered text, so the hash is taken from the rendered text as well.
            return this.ToString()?.GetHashCode() ?? 0;
        }

        /// <summary>
        /// Gets the text property as string.
        /// </summary>
        /// <param name="textPropertyValue">The text property value.</param>
        /// <returns>The string or null if it is null.</returns>
        public static implicit operator string(TextPropertyValue textPropertyValue)
        {
            // A null instance converts to null instead of throwing.
            return textPropertyValue?.ToString();
        }

        /// <summary>
        /// Create new instance of <see cref="TextPropertyValue"/>.
        /// </summary>
        /// <returns>New instance of <see cref="TextPropertyValue"/>.</returns>
        public TextPropertyValue Clone()
        {
            // Both texts are carried over, so the copy renders the same as the source.
            return new TextPropertyValue(this.DefaultValue, this.TranslatedValue, this.CaptionRef);
        }

        /// <summary>
        /// Gets an convenient comparer which uses the <see cref="CaptionRef"/>
        /// as reference.
        /// </summary>
        public static CaptionRefEqualityComparer CaptionRefComparer { get; } = new CaptionRefEqualityComparer();

        /// <summary>
        /// Convenient comparer which uses the <see cref="CaptionRef"/> as reference.
        /// </summary>
        public class CaptionRefEqualityComparer : IEqualityComparer<TextPropertyValue>
        {
            /// <summary>
            /// Determines whether the specified objects are equal.
            /// </summary>
            /// <param name="x">The first text property value.</param>
            /// <param name="y">The second text property value.</param>
            /// <returns>True, if both caption references are the same. False, otherwise.</returns>
            public bool Equals(TextPropertyValue x, TextPropertyValue y)
            {
                // Two nulls are not equal either, unlike the usual comparer convention.
                if (x == null || y == null)
                {
                    return false;
                }

                // Texts are ignored: two values with different captions but the same reference are
                // equal.
                return x.CaptionRef == y.CaptionRef;
            }

            /// <summary>
            /// Returns a hash code for the specified object.
            /// </summary>
            /// <param name="obj">The text property value.</param>
            /// <returns>Hash code of the caption reference.</returns>
            public int GetHashCode(TextPropertyValue obj)
            {
                // ReSharper disable once NonReadonlyMemberInGetHashCode
                return (int)obj.CaptionRef & 0x7fffffff;
            }
        }
    }
}
