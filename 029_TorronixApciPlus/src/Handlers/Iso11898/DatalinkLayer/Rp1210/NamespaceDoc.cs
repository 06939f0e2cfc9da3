namespace Torronix.ApciPlus.Handlers.Iso11898.DatalinkLayer.Rp1210
{
    /// <summary>
    /// Namespace ApciPlus.Handlers.Iso11898.DatalinkLayer.Rp1210
    /// </summary>
    internal class NamespaceDoc
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NamespaceDoc"/> class.
        /// </summary>
        public NamespaceDoc()
        {
        }
    }
}
