namespace Torronix.ApciPlus.Communication.ApplicationLayerBase
{
    using Torronix.ApciPlus.Utilities;

    /// <summary>Base class for Request-parameter (SF_Data).</summary>
    public abstract class BaseRequestParams : PrimitiveParams
    {
        /// <summary>
        /// Indication that response message shall
        /// be sent by server after service execution.
        /// </summary>
        public bool SuppressPositiveResponse;

        /// <summary>
        /// Builds the wire bytes for the given service id; each subclass decides how
        /// SuppressPositiveResponse and its data are encoded.
        /// </summary>
        public abstract byte[] GetMessage(byte SI);
    }
}
