namespace Torronix.ApciPlus.Error
{
    /// <summary>Possible reasons for a failed communication.</summary>
    public enum CommunicationProblem
    {
        /// <summary>
        /// Starts at 1, so the default value 0 is not a valid problem.
        /// </summary>
        ReceiveTimeout = 1,

        SendTimeout,

        SendError,

        MessageDataFormatError,

        NetworkLayerError,

        DontKnow,
    }
}
