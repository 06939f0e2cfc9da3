/*
 * Holds a positive RequestFileTransfer response built with service identifier 0x78 and no
 * subfunction. Its three fields are settable after construction.
 */
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.RequestFileTransfer
{
    public class ConfirmParams : BaseConfirmParams
    {
        public ConfirmParams(AI ai) : base(ai, 0x78, Result.Positive, null) {}
        public byte ModeOfOperation { get; set; }
        public ulong MaxNumberOfBlockLength { get; set; }
        public byte DataFormatIdentifier { get; set; }
    }
}
