/*
 * Sends TesterPresent as a fixed two-byte request and parses the echoed subfunction byte of its
 * positive response.
 */
namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.TesterPresent
{
    class NamespaceDoc
    { }

    public class ConfirmParams : ApplicationLayerBase.BaseConfirmParams
    {
        public ConfirmParams(ApciPlus.Utilities.AI ai, byte[] message, int length) :
            base(ai, (byte)ServiceIdentifier.TesterPresentResponse, ApplicationLayerBase.Result.Positive)
        {
            // A response shorter than two bytes has no subfunction byte to read.
            if (length < 2)
                MessageTooShort(length, "zeroSubFunction");

            SubFunction = message[1];
        }

    };

    public class RequestParams : ApplicationLayerBase.BaseRequestParams
    {
        public override byte[] GetMessage(byte SI)
        {
            // The subfunction is always 0, so the suppress bit is never set.
            return new byte[] { SI, 0 };
        }
    };
}
