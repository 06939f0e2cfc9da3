namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    /// <summary>
    /// One DTC-and-status record: three DTC bytes followed by the status byte.
    /// </summary>
    public struct DTCandStatus
    {
        public Dtc DTC;

        public DtcStatusByte statusOfDtc;
    }
}
