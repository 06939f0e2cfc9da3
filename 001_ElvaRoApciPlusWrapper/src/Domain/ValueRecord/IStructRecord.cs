using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain.ValueRecord
{
    /// <summary>
    /// Member identifiers must be unique because they key the dictionary.
    /// </summary>
    public interface IStructRecord : IValueRecord
    {
        /// <summary>
        /// Members of the struct. The key is the identifier of the member.
        /// </summary>
        IReadOnlyDictionary<string, IStructMemberRecord> Members { get; }

        /// <summary>
        /// Number of members.
        /// </summary>
        int Count { get; }
    }
}
