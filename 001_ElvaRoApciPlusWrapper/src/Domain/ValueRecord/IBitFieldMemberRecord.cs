namespace ElvaRo.ApciPlusWrapper.Domain.ValueRecord
{
    /// <summary>
    /// Which of the three value records is set tells the member's kind; check EnumRecord and
    /// ScalarRecord for null before use.
    /// </summary>
    public interface IBitFieldMemberRecord
    {
        /// <summary>
        /// Value record, may be null if either EnumRecord or ScalarRecord is set.
        /// </summary>
        IPrimitiveRecord ValueRecord { get; }

        /// <summary>
        /// Enum record, null if not enum.
        /// </summary>
        IEnumRecord EnumRecord { get; }

        /// <summary>
        /// Scalar record, null if not scalar.
        /// </summary>
        IScalarRecord ScalarRecord { get; }

        /// <summary>
        /// Identifier of the member.
        /// </summary>
        string Identifier { get; }

        /// <summary>
        /// Caption of the member.
        /// </summary>
        string Caption { get; }

        /// <summary>
        /// The start bit of the member.
        /// </summary>
        int StartBit { get; }

        /// <summary>
        /// The bit size of the member.
        /// </summary>
        int Size { get; }
    }
}
