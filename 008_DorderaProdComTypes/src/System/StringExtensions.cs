namespace System
{
    /// <summary>
    /// The static class containing methods for string manipulation.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Converts the first character of the designated string to lower case.
        /// </summary>
        /// <param name="self">The string to be converted.</param>
        /// <returns>The converted string.</returns>
        public static string ToCamelCase(this string self)
        {
            // Null, empty and whitespace-only input comes back unchanged, so callers can pass any
            // string without a guard.
            if (string.IsNullOrWhiteSpace(self))
            {
                return self;
            }

            // A single character is lowered as a whole string. Otherwise only the first character
            // is lowered, so "NodeId" becomes "nodeId" and the rest keeps its casing.
            return self.Length == 1 ? self.ToLowerInvariant() : string.Format("{0}{1}", char.ToLowerInvariant(self[0]), self.Substring(1));
        }
    }
}
