using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.TransferData
{
    /// <summary>
    /// Positive response to a transfer of a data block.
    /// </summary>
    public class ConfirmParams : BaseConfirmParams
    {
        public ConfirmParams(AI ai)
            : base(ai, 0x76, Result.Positive, null)
        {
        }

        /// <summary>
        /// Gets or sets the block sequence counter.
        /// </summary>
        /// <value>The block sequence counter.</value>
        public byte BlockSequenceCounter { get; set; }

        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>The data.</value>
        public byte[] Data { get; set; }
    }
}
