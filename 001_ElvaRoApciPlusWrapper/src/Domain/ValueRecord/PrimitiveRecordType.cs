namespace ElvaRo.ApciPlusWrapper.Domain.ValueRecord
{
    /// <summary>
    /// Members are numbered by position, from Enum at 0 to DateTime at 4; reordering them changes
    /// those numbers.
    /// </summary>
    public enum PrimitiveRecordType
    {
        /// <summary>
        /// The record is of type Enum.
        /// </summary>
        Enum,

        /// <summary>
        /// The record is of type Scalar (e.g. integer, real).
        /// </summary>
        Scalar,

        /// <summary>
        /// The record is of type String.
        /// </summary>
        String,

        /// <summary>
        /// The record is of type Boolean.
        /// </summary>
        Boolean,

        /// <summary>
        /// The record is of type DateTime.
        /// </summary>
        DateTime
    }
}
