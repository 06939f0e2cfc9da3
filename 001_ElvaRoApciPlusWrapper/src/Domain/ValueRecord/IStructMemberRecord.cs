namespace ElvaRo.ApciPlusWrapper.Domain.ValueRecord
{
    /// <summary>
    /// ValueRecord may be any record kind, including another struct, so structs can nest.
    /// </summary>
    public interface IStructMemberRecord
    {
        /// <summary>
        /// Value record.
        /// </summary>
        IValueRecord ValueRecord { get; }

        /// <summary>
        /// Identifier of the member.
        /// </summary>
        string Identifier { get; }

        /// <summary>
        /// Caption of the member.
        /// </summary>
        string Caption { get; }
    }
}
