namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Protocol interface.
    /// </summary>
    public interface IProtocol
    {
        /// <summary>
        /// Protocol name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Protocol description.
        /// </summary>
        string Description { get; }
    }
}
