/*
 * Positive confirmation for ECU reset. ResetType is a view of SubFunction, and PowerDownTime stays
 * 0 until a caller sets it.
 */
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ECUReset
{
    public class ConfirmParams : BaseConfirmParams
    {
        public byte ResetType
        {
            get { return SubFunction.GetValueOrDefault(); }
            set { SubFunction = value; }
        }

        public byte PowerDownTime { get; set; }

        public ConfirmParams(AI ai, byte? subFunction)
            : base(ai,
                   (byte)DataServices.ECURest,
                   Result.Positive, subFunction)
        {

        }
    }
}
