namespace Torronix.ApciPlus.Communication.Iso15765.NetworkLayer
{
    /// <summary>
    /// Outcome of a transport send or receive. Only Ok means success.
    /// </summary>
    public enum Result
    {
        Ok,
        TimeoutA,
        TimeoutBs,
        TimeoutCr,
        WrongSN,
        InvalidFS,
        UnexpPdu,
        WftOvrn,
        BufferOvflw,
        Error,
        /// <summary>
        /// The transfer has not finished yet.
        /// </summary>
        Pending,
    }

}
