namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// TEA2v3 specific node software package.
    /// </summary>
    public interface ITea2SoftwarePackage
    {
        /// <summary>
        /// Node this package is built for.
        /// </summary>
        ITea2Node Node { get; }

        /// <summary>
        /// Data content.
        /// </summary>
        byte[] Data { get; }
    }
}
