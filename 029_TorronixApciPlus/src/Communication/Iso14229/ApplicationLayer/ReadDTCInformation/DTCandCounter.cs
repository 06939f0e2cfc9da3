namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    /// <summary>
    /// One fault detection counter record: three DTC bytes followed by the counter.
    /// </summary>
    public struct DTCandCounter
    {
        public Dtc DTC;

        public byte DTCFaultDetectionCounter;
    }
}
