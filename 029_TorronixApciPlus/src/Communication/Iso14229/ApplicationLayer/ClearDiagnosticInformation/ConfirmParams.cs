/*
 * Confirmation for the clear diagnostic information service. It binds that service id to the base
 * confirmation together with the given result and optional sub-function.
 */
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ClearDiagnosticInformation
{
    public class ConfirmParams : BaseConfirmParams
    {
        public ConfirmParams(AI ai, Result result, byte? subFunction = null)
            : base(ai,
                   (byte)DataServices.ClearDiagnosticInformation, result, subFunction)
        {

        }
    }
}
