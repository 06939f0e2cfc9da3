namespace Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer
{
    /// <summary>
    /// Raised with details about which kind of timeout or failure ended a request.
    /// </summary>
    public delegate void TimeoutEvent(TimeoutInfo info);

    public interface ITimingEvent
    {
        event TimeoutEvent OnTimeout;
    }

    /// <summary>
    /// Not every member is an error. OkToSendNextMessage signals readiness, and
    /// NoResponseAfterRetries can be normal, for example after a functional request.
    /// </summary>
    public enum TimeoutType
    {
        /// <summary>
        /// Timeout Message could not be sent after retries (Hardware error, if not occupied by another task)
        /// </summary>
        MessageNotSentAfterRetries,

        /// <summary>
        /// Timeout Do not receive a response from the receiver after we sent a message, but this is not necessarily an error.
        /// </summary>
        NoResponseAfterRetries,

        /// <summary>
        /// OK to send a message
        /// </summary>
        OkToSendNextMessage,

        /// <summary>
        /// Don't know what happened
        /// </summary>
        DontKnow,

        /// <summary>
        /// Network layer didn't confirm the request
        /// </summary>
        ErrorNetworkLayerMissedConfirm,

        /// <summary>
        /// Network layer had a confirm but didn't get the indication after first frame was sent
        /// </summary>
        ErrorNetworkLayerMissedIndicationAfterFF,

        /// <summary>
        /// Network layer gave back an error
        /// </summary>
        ErrorNetworkLayer,

        /// <summary>
        /// This happens when the message has a length but we still can't read all the data from the message
        /// </summary>
        ErrorInServerResponseMessageDataFormat,

        /// <summary>
        /// The socket connection has been closed while waiting for response.
        /// </summary>
        ConnectionClosed,

        /// <summary>
        /// If the time to get the final result of the procedure has reached the timeout for the diag. message, it means that the ECU is force to close all running procedures.
        /// </summary>
        Nrc78Timeout,

        /// <summary>
        /// The receiver found a parameter of the request out of range; the request is not repeated.
        /// </summary>
        MessageParameterOutOfRange,

        /// <summary>
        /// The request was repeated as often as allowed; it is not repeated again.
        /// </summary>
        RepeatedRequestOverflowed,
    }
}
