namespace ElvaRo.ApciPlus.Domain.Models.J1587
{
    /// <summary>
    /// Represents a single enumeration value as stored in the database
    /// </summary>
    [System.Serializable]
    public class EnumValue : IEnumValue
    {
        /// <summary>
        /// Returns a unique code within a group of enumeration values
        /// </summary>
        public int Code { get; set; }

        /// <summary>
        /// Gets or sets translation ID into the translations table in the J1587 database
        /// </summary>
        public long Value { get; set; }

        /// <summary>
        /// Gets or sets a symbol identifier string in the source format
        /// </summary>
        public string? Identifier { get; set; }
    }
}
