namespace Torronix.ApciPlus.Communication
{
    /// <summary>
    /// Describes an interface for having a name descriptor.
    /// </summary>
    public interface IProtocol
    {
        /// <summary>
        /// A name identifies the protocol.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Human-friendly description of the protocol.
        /// </summary>
        public string Description { get; }
    }
}
