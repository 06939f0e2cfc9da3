/*
 * Confirmation for any service id; the raw reply bytes go in GenericData, which the caller sets.
 */
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.GenericService
{
    public class ConfirmParams : BaseConfirmParams
    {
        public byte[] GenericData { get; set; }
        public ConfirmParams(AI ai, byte si, Result result, byte? subFunction = null) : base(ai, si, result, subFunction) { }
    }
}
