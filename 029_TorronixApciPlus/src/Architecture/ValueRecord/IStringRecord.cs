namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    /// <summary>
    /// Represents a string value record.
    /// </summary>
    public interface IStringRecord
        : IPrimitiveRecord
    {
        /// <summary>
        /// Gets the maximum number of bytes.
        /// </summary>
        int MaxBytes { get; }

        /// <summary>
        /// Gets the definition of available input characters.
        /// </summary>
        string InputValidation { get; }


        /// <summary>
        /// Bytes the given string takes in the record's encoding, checked against MaxBytes.
        /// </summary>
        uint GetStorageSize(string value);
    }
}
