namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    /// <summary>
    /// Report types (sub-functions) of ReadDTCInformation (0x19).
    /// </summary>
    public enum ReadDTCSubfunction : byte
    {
        /// <summary>
        /// Values are the sub-function bytes, and the confirm params compare (byte)reportType with
        /// response[1]. No member exists for 0x16, and casting such a byte yields an unnamed value.
        /// </summary>
        reportNumberOfDTCByStatusMask = 0x01,
        reportDTCByStatusMask = 0x02,
        reportDTCSnapshotIdentification = 0x03,
        reportDTCSnapshotRecordByDTCNumber = 0x04,
        reportDTCSnapshotRecordByRecordNumber = 0x05,
        reportDTCExtendedDataRecordByDTCNumber = 0x06,
        reportNumberOfDTCBySeverityMaskRecord = 0x07,
        reportDTCBySeverityMaskRecord = 0x08,
        reportSeverityInformationOfDTC = 0x09,
        reportSupportedDTC = 0x0A,
        reportFirstTestFailedDTC = 0x0B,
        reportFirstConfirmedDTC = 0x0C,
        reportMostRecentTestFailedDTC = 0x0D,
        reportMostRecentConfirmedDTC = 0x0E,
        reportMirrorMemoryDTCByStatusMask = 0x0F,
        reportMirrorMemoryDTCExtendedDataRecordByDTCNumber = 0x10,
        reportNumberOfMirrorMemoryDTCByStatusMask = 0x11,
        reportNumberOfEmissionsRelatedOBDDTCByStatusMask = 0x12,
        reportEmissionsRelatedOBDDTCByStatusMask = 0x13,
        reportDTCFaultDetectionCounter = 0x14,
        reportDTCWithPermanentStatus = 0x15,
        reportUserDefMemoryDTCByStatusMask = 0x17,
        reportUserDefMemoryDTCSnapshotRecordByDTCNumber = 0x18,
        reportUserDefMemoryDTCExtDataRecordByDTCNumber = 0x19,
        reportDTCExtendedDataIdentification = 0x1A,
        /// <summary>
        /// Values jump from 0x1A to 0x42, 0x55 and 0x56. These three carry the WWH-OBD and
        /// readiness-group reports.
        /// </summary>
        reportWWHOBDDTCByMaskRecord = 0x42,
        reportWWHOBDDTCWithPermanentStatus = 0x55,
        reportDTCInformationByDTCReadinessGroupIdentifier = 0x56,
    }
}
