namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    /// <summary>
    /// Represents a blob value record.
    /// </summary>
    public interface IBlobRecord
        : IValueRecord
    {
        /// <summary>
        /// Gets or sets a byte of the blob value as defined by the <paramref name="index"/> parameter.
        /// </summary>
        byte this[int index] { get; set; }

        /// <summary>
        /// Gets or sets the blob value as a byte array.
        /// </summary>
        byte[] Bytes { get; set; }
    }
}
