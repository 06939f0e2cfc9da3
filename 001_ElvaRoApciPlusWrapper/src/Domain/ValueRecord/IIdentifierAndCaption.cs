namespace ElvaRo.ApciPlusWrapper.Domain.ValueRecord
{
    /// <summary>
    /// This pair is the value stored for each key in IEnumRecord.EnumIdentifierAndCaptions.
    /// </summary>
    public interface IIdentifierAndCaption
    {
        /// <summary>
        /// Identifier for an enum value.
        /// </summary>
        string Identifier { get; }

        /// <summary>
        /// Caption for an enum value.
        /// </summary>
        string Caption { get; }
    }
}
