using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    /// <summary>
    /// Extended data reply for one DTC: ExtendedData holds the records (each a record number and
    /// its data) as received.
    /// </summary>
    public abstract class ExtendedDataConfirmParams : DtcRecordConfirmParams
    {
        public byte[] ExtendedData => Records;

        protected ExtendedDataConfirmParams(AI ai, byte[] response, ReadDTCSubfunction rt, bool withMemorySelection = false) :
            base(ai, response, rt, withMemorySelection)
        {
        }
    }
}
