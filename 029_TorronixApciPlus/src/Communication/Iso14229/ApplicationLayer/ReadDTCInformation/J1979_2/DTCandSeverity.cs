namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation.J1979_2
{
    /// <summary>
    /// One WWH-OBD DTC-and-severity record: severity, three DTC bytes and the status byte.
    /// </summary>
    public struct DTCandSeverity
    {
        public DtcSeverity DTCSeverity;

        public Dtc DTC;

        public DtcStatusByte statusOfDTC;
    }
}
