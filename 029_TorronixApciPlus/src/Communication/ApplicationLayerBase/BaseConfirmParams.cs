namespace Torronix.ApciPlus.Communication.ApplicationLayerBase
{
    using System.Diagnostics.CodeAnalysis;
    using Torronix.ApciPlus.Error;
    using Torronix.ApciPlus.Logging;
    using Torronix.ApciPlus.Utilities;

    /// <summary>
    /// Base Service response parameters.
    /// </summary>
    public class BaseConfirmParams : PrimitiveParams
    {
        /// <summary>
        /// Initialize a new instance of the <see cref="BaseConfirmParams"/> class.
        /// </summary>
        /// <param name="ai">The AI.</param>
        /// <param name="si">SubFunction.</param>
        /// <param name="result">The result.</param>
        /// <param name="subFunction">The subFunction.</param>
        public BaseConfirmParams(AI ai, byte si, Result result, byte? subFunction = null)
            : base(ai)
        {
            // Stored as given; no range check, so any byte, including zero, is accepted.
            this.SI = si;
            this.Result = result;
            // Null means the response carries no sub-function; all subclasses here pass null.
            this.SubFunction = subFunction;
        }

        /// <summary>
        /// Gets or sets the SI value.
        /// </summary>
        public byte SI { get; set; }

        /// <summary>
        /// Gets or sets the result of the request/indication.
        /// </summary>
        public Result Result { get; set; }

        /// <summary>
        /// Gets or sets the subfunction of the response.
        /// </summary>
        public byte? SubFunction { get; set; }

        /// <summary>
        /// Marked DoesNotReturn so callers' flow analysis treats code after a call as unreachable;
        /// the method always ends by throwing.
        /// </summary>
        [DoesNotReturn]
        internal static void MessageTooShort(int length, string iso14229ParameterName)
        {
            // A fresh logger is built per failure, so nothing is shared between calls and the
            // error is logged before it propagates.
            BothLogs Log = new BothLogs(new DoubleLog(typeof(BaseConfirmParams)));
            string errorDescription = 
                $"Message too short ({length} bytes) to hold ISO 14229 response parameter \"{iso14229ParameterName}\".";
            // The logged error is also the thrown one; length is the received byte count, not the
            // required one.
            throw Log.Error(new Iso14229ConfirmParametersConstructionError(errorDescription));
        }

        /// <summary>
        /// Same contract as MessageTooShort: always throws, after logging, with the caller's text
        /// as the whole description.
        /// </summary>
        [DoesNotReturn]
        internal static void MessageContentInvalid(string text)
        {
            BothLogs Log = new BothLogs(new DoubleLog(typeof(BaseConfirmParams)));
            throw Log.Error(new Iso14229ConfirmParametersConstructionError(text));
        }
    }
}
