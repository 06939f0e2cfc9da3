using Torronix.ApciPlus.Communication.ApplicationLayerBase;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.CommunicationControl
{
    /// <summary>
    /// Request is always three bytes: service id, control type (bit 7 suppresses the positive
    /// response) and communication type.
    /// </summary>
    public class RequestParams : BaseRequestParams
    {
        public CommunicationControlSubFunction ControlType;

        public CommunicationTypeParameter CommunicationType;

        public override byte[] GetMessage(byte SI)
        {
            byte controlType = (byte)ControlType;
            if (SuppressPositiveResponse)
            {
                controlType |= 0x80;
            }
            return new byte[] { SI, controlType, (byte)CommunicationType };
        }
    }
}
