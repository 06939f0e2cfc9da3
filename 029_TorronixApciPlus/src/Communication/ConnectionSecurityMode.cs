namespace Torronix.ApciPlus.Communication
{
    /// <summary>
    /// Info about security in connection to the adapters.
    /// </summary>
    public enum ConnectionSecurityMode
    {
        /// <summary>
        /// The connection is not enrcypted, we are communicating in a plain text with the adapter.
        /// </summary>
        NonTls,

        /// <summary>
        /// The connection is secured and the adapter supports TLS, but doesn't have the public v3.0 key yet, so it asks for it.
        /// </summary>
        SslRequest,

        /// <summary>
        /// Both ends have the key and the message with secure.
        /// </summary>
        SslToken
    }
}
