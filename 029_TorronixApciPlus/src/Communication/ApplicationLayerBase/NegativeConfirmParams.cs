namespace Torronix.ApciPlus.Communication.ApplicationLayerBase
{
    using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
    using Torronix.ApciPlus.Utilities;

    /// <summary>
    /// Describes Confirm-Message-Parameters of a NegativeResponding (Send) bool message.
    /// </summary>
    public class NegativeConfirmParams : BaseConfirmParams
    {
        /// <summary>
        /// Fixed marker byte of a negative response; messageData[0] is not checked against it.
        /// </summary>
        public byte NegativeResponseSI = 0x7F;
        public byte responseCode; // detailed ISO 14229 response code

        /// <summary>
        /// Initializes a new instance of the <see cref="NegativeConfirmParams"/> class.
        /// </summary>
        public NegativeConfirmParams()
         : base(default(AI), 0x00, Result.Negative, null)
        {
            // Repeats what the base constructor already set, so Result stays Negative even if the
            // base changes.
            this.Result = Result.Negative;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NegativeConfirmParams"/> class.
        /// </summary>
        /// <param name="ai">AI.</param>
        /// <param name="messageData">The message data.</param>
        public NegativeConfirmParams(
            AI ai,
            byte[] messageData)
            : base(ai, messageData[1], Result.Negative, null)
        {
            // Index 1 holds the rejected service id and index 2 the code, so messageData needs at
            // least three bytes; shorter input throws IndexOutOfRangeException, and null throws
            // before this body runs.
            this.responseCode = messageData[2];
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // Codes without a named enum member print as their number.
            return
                $"Negative response from {AddressInfo.SA:x}(h) SI: {this.SI:x}(h) Code: {(NegativeResponseCode)this.responseCode}";
        }
    }
}
