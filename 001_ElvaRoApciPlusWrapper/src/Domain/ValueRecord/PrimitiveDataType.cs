namespace ElvaRo.ApciPlusWrapper.Domain.ValueRecord
{
    /// <summary>
    /// The numeric values are set explicitly; keep them fixed, since changing one changes what a
    /// stored number means.
    /// </summary>
    public enum PrimitiveDataType
    {
        /// <summary>
        /// Zero means no type, so a default value never looks like a real type.
        /// </summary>
        None = 0,

        // Unsigned integers, typically used not for mathematical computations, but for identifying various entities and all the attributes of such Entities.
        uInt8 = 1,
        uInt16 = 2,
        uInt32 = 3,
        uInt64 = 4,

        // Signed integers, typically used in numerical, i.e., mathematical, calculations pertaining to GU Physical quantities.
        sInt8 = 5,
        sInt16 = 6,
        sInt32 = 7,
        sInt64 = 8,

        // Boolean - only used for the Boolean values “true” and “false”.
        boolean = 9,

        // Floating point numbers
        float32 = 10,
        float64 = 11,

        // Strings, only used for 'output as text' (e.g. in CID:s, not for mathematical calculations). Strings representing logical (as enumerated) values and single character data type.
        utf8 = 12,
        utf16 = 13,
        iso8859_1 = 14,

        // Date and time
        DateTime = 15 // Used for date and time representation
    }
}
