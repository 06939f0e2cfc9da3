using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain.ValueRecord
{
    /// <summary>
    /// BitField is a ulong, so Size cannot exceed 64 bits.
    /// </summary>
    public interface IBitFieldRecord : IValueRecord
    {
        /// <summary>
        /// Members of the BitField. The key is the identifier of the member.
        /// </summary>
        IReadOnlyDictionary<string, IBitFieldMemberRecord> Members { get; }

        /// <summary>
        /// Value of the internal bit fields based on BitField.
        /// </summary>
        ulong BitField { get; }

        /// <summary>
        /// Size of the bitfield value in number of bits.
        /// </summary>
        int Size { get; }
    }
}
