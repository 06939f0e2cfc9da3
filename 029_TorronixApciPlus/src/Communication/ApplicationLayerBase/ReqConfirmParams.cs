namespace Torronix.ApciPlus.Communication.ApplicationLayerBase
{
    using System;
    using Torronix.ApciPlus.Utilities;

    /// <summary>
    /// Describes Confirm-Message-Parameters of a positive (Request) message.
    /// </summary>
    public class ReqConfirmParams : BaseConfirmParams
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReqConfirmParams"/> class.
        /// </summary>
        /// <param name="ai">The AI of the request.</param>
        /// <param name="si">The SI of the response.</param>
        /// <param name="result">The result of the request.</param>
        public ReqConfirmParams(
            AI ai,
            byte si,
            Result result)
            : base(ai, si, result, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReqConfirmParams"/> class.
        /// </summary>
        /// <param name="ai">The AI of the request.</param>
        /// <param name="si">The SI of the response.</param>
        /// <param name="result">The result of the request.</param>
        /// <param name="exception">The exception of the request.</param>
        public ReqConfirmParams(
            AI ai,
            byte si,
            Result result,
            Exception exception)
            : base(ai, si, result, null)
        {
            // May be null; callers should check Result rather than relying on Exception being set.
            this.Exception = exception;
        }

        /// <summary>
        /// Gets the exception of the request.
        /// </summary>
        public Exception Exception { get; }
    }
}
