using System;

namespace Sovd.Types
{
    /// <summary>
    /// Represents the SOVD data type of a <see cref="Sovd.Types.Value"/>
    /// </summary>
    public enum SovdDataType
    {
        /// <summary>
        /// Listed first, so it is the default value of an uninitialised SovdDataType field.
        /// </summary>
        Unknown,
        Blob,
        Boolean,
        Enum,
        Scalar,
        String,
        Array,
        Struct,
        BitField,
        DateTime
    }
}
