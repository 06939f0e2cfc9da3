/*
 * Pairs one DTC record from a read DTC information response with its status byte, reinterpreting
 * the DTC as a J1939 SPN/FMI code.
 */
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation;

namespace ElvaRo.ApciPlus.Domain.Vendors.Bendix
{
    public class J1939DtcAndStatus
    {
        internal J1939DtcAndStatus(DTCandStatus dtcAndStatus)
        {
            this.J1939Dtc = new J1939Dtc(dtcAndStatus.DTC);
            this.Status = dtcAndStatus.statusOfDtc;
        } 
        public J1939Dtc J1939Dtc { get; private set; }
        public DtcStatusByte Status { get; private set; }
     }
}
