namespace Torronix.ApciPlus.Communication.Sovd
{
    public class SovdProtocol : IProtocol
    {
        /// <summary>
        /// Expression-bodied, so every read creates a new instance. Two reads are never the same
        /// reference, and == comparisons between them fail.
        /// </summary>
        public static IProtocol Protocol => new SovdProtocol();

        /// <summary>The name of the protocol.</summary>
        public string Name => "SOVD";

        /// <summary>The description of the protocol.</summary>
        public string Description => "Service-Oriented Vehicle Diagnostics (SOVD)"; 
    }
}
