/*
 * Positive confirmation for control DTC setting. It reads the setting type from the second
 * received byte and exposes it as DTCSettingType over SubFunction.
 */
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ControlDTCSetting
{
    public class ConfirmParams : BaseConfirmParams
    {
        public byte DTCSettingType
        {
            // Reads 0 while SubFunction is unset.
            get { return SubFunction.GetValueOrDefault(); }
            set { SubFunction = value; }
        }

        public ConfirmParams(AI ai, byte[] message, int length)
            : base(ai,
                    (byte)DataServices.ControlDTCSetting, Result.Positive)
        {

            // Byte 0 is the service id, so the setting type needs a length of at least two bytes.
            if (length < 2)
            {
                MessageTooShort(length, "DTCSettingType");
            }

            SubFunction = message[1];
        }
    }
}
