/*
 * Confirmation for diagnostic session control. Sessiontype is a view of SubFunction, and P2Server
 * and P2ExtServer stay 0 until a caller sets them.
 */
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.DiagnosticSessionControl
{
    public class ConfirmParams : BaseConfirmParams
    {
        public byte Sessiontype
        {
            // Reads 0 when the sub-function is null.
            get { return SubFunction.GetValueOrDefault(); }
            set { SubFunction = value; }
        }

        public int P2Server { get; set; }
        public int P2ExtServer { get; set; }

        public ConfirmParams(AI ai, Result result, byte? subFunction)
            : base(ai,
                   (byte)DataServices.DiagnosticSessionControl, result, subFunction)
        {

        }
    }
}
