namespace ElvaRo.ApciPlusWrapper.Domain.ValueRecord
{
    /// <summary>
    /// MaxBytes counts bytes, not characters, so a multibyte encoding fits fewer characters than
    /// this number.
    /// </summary>
    public interface IStringRecord : IPrimitiveRecord, IValueRecord
    {
        /// <summary>
        /// Maximum bytes, not including any termination character. Negative value, is not used.
        /// </summary>
        int MaxBytes { get; }

        /// <summary>
        /// SDL domain attribute "Input Validation".
        /// </summary>
        string InputValidation { get; }
    }
}
