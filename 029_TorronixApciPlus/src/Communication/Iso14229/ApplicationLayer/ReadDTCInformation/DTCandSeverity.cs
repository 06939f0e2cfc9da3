namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    /// <summary>
    /// One DTC-and-severity record: severity, functional unit, three DTC bytes and the status byte.
    /// </summary>
    public struct DTCandSeverity
    {
        public DtcSeverity DTCSeverity;

        public byte DTCFunctionalUnit;

        public Dtc DTC;

        public DtcStatusByte statusOfDTC;
    }
}
