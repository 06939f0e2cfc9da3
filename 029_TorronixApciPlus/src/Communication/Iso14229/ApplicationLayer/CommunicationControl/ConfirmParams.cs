/*
 * Positive confirmation for communication control. It reads the control type from the second
 * received byte and exposes it as ControlType over SubFunction.
 */
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.CommunicationControl
{
    public class ConfirmParams : BaseConfirmParams
    {
        public byte ControlType
        {
            // Reads 0 while SubFunction is unset.
            get { return SubFunction.GetValueOrDefault(); }
            set { SubFunction = value; }
        }

        public ConfirmParams(AI ai, byte[] message, int length)
            : base(ai,
                    (byte)DataServices.CommunicationControl, Result.Positive)
        {

            // Byte 0 is the service id, so the control type needs a length of at least two bytes.
            if (length < 2)
            {
                MessageTooShort(length, "ControlType");
            }

            SubFunction = message[1];
        }
    }
}
