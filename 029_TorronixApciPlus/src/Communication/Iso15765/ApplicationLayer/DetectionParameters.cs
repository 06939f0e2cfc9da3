namespace Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer  
{
    /// <summary>
    /// Referenced by TimingParameters.DetectionMode, which both TimingParameters constructors set
    /// to null.
    /// </summary>
    internal class DetectionParameters
    {
        /// <summary>
        /// Time in milliseconds between sending detection requests (in Internal mode)
        /// </summary>
        public int RepeatRequestPeriod;
        /// <summary>
        /// Decides whether a session handler should stop repeating requests after a timeout
        /// (either type A, for a request that was not received, or type B, for response timeouts)
        /// or should ignore these events and keep trying after stopping timer X3.
        /// </summary>
        public bool BreakOnTimeoutAOrError;
    }
}
