namespace ElvaRo.ApciPlusWrapper.Domain.ValueRecord
{
    /// <summary>
    /// Bytes is a mutable array, so a caller can change the contents in place.
    /// </summary>
    public interface IBlobRecord : IValueRecord
    {
        /// <summary>
        /// Blob contents.
        /// </summary>
        byte[] Bytes { get; }
    }
}
