/*
 * Builds ReadDTCInformation requests for several report types and parses the positive response for
 * the WWH-OBD DTC-by-mask report. Each request class passes its report subfunction to the
 * RequestParams base and overrides CompleteMessage to append its own bytes. The abstract
 * ConfirmParams stores the report type as the base SubFunction and reads it back through
 * reportType. EmissionRelatedWWHOBDDTCByMaskConfirmParams checks the echoed subfunction and the
 * functional group identifier, reads three more header bytes, and splits the rest into 5-byte DTC
 * records.
 */
using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    class NamespaceDoc
    { }

    public abstract class ConfirmParams : ApplicationLayerBase.BaseConfirmParams
    {
        /// <summary>
        /// Reads back the value the constructor stored from rt, so it matches the report type the
        /// subclass was built for.
        /// </summary>
        public ReadDTCSubfunction reportType
        {
            get
            {
                return (ReadDTCSubfunction)this.SubFunction;
            }
        }
        /// <summary>
        /// Every DTC confirmation built here is positive and carries its report type as the
        /// subfunction.
        /// </summary>
        public ConfirmParams(ReadDTCSubfunction rt,
            AI ai) :
            base(ai, (byte)ServiceIdentifier.ReadDTCInformationResponse,
                ApplicationLayerBase.Result.Positive, (byte)rt) { }
    }

    public class RequestEmissionRelatedWWHOBDDTCByMask : RequestParams
    {
        private const byte FunctionalGroupIdentifier = 0x33;
        public RequestEmissionRelatedWWHOBDDTCByMask()
            : base(ReadDTCSubfunction.reportWWHOBDDTCByMaskRecord) { }
        public DtcSeverity DTCSeverityMask;
        public DtcStatusByte DTCStatusMask;
        /// <summary>
        /// The bytes are appended in this order: group identifier, then status mask, then severity
        /// mask. This is the reverse of the order in which the two mask fields are declared.
        /// </summary>
        protected override void CompleteMessage(List<byte> message)
        {
            message.Add(FunctionalGroupIdentifier);
            message.Add((byte)this.DTCStatusMask);
            message.Add((byte)this.DTCSeverityMask);
        }
    }

    public class RequestEmissionRelatedWWHOBDDTCWithPermanentStatus : RequestParams
    {
        private const byte FunctionalGroupIdentifier = 0x33;
        public RequestEmissionRelatedWWHOBDDTCWithPermanentStatus()
            : base(ReadDTCSubfunction.reportWWHOBDDTCWithPermanentStatus) { }

        protected override void CompleteMessage(List<byte> message)
        {
            message.Add(FunctionalGroupIdentifier);
        }
    }

    public class RequestDTCInformationByDTCReadinessGroupIdentifier : RequestParams
    {
        private const byte FunctionalGroupIdentifier = 0x33;
        public RequestDTCInformationByDTCReadinessGroupIdentifier()
            : base(ReadDTCSubfunction.reportDTCInformationByDTCReadinessGroupIdentifier) { }

        public byte ReadinessGroupIdentifier;

        protected override void CompleteMessage(List<byte> message)
        {
            message.Add(FunctionalGroupIdentifier);
            // The fixed group identifier comes before the caller-chosen readiness group.
            message.Add(ReadinessGroupIdentifier);
        }
    }

    public class RequestSupportedDTCExtendedRecordInformation : RequestParams
    {
        public RequestSupportedDTCExtendedRecordInformation()
            : base(ReadDTCSubfunction.reportDTCExtendedDataIdentification) { }

        public byte ExtendedDTCDataRecord;
        protected override void CompleteMessage(List<byte> message)
        {
            // Appends a single byte that selects the extended data record.
            message.Add(this.ExtendedDTCDataRecord);
        }
    }


    public class EmissionRelatedWWHOBDDTCByMaskConfirmParams : ConfirmParams
    {
        /// <summary>
        /// The value that byte 2 of the response is checked against.
        /// </summary>
        private const byte expectedFunctionalGroupIdentifier = 0x33;

        public byte FunctionalGroupIdentifier;
        public byte DTCStatusAvailabilityMask;
        public byte DTCSeverityAvailabilityMask;
        public byte DTCFormatIdentifier;
        /// <summary>
        /// Holds one entry for each 5-byte record that follows the 6-byte header.
        /// </summary>
        public Communication.Iso14229.ApplicationLayer.ReadDTCInformation.J1979_2.DTCandSeverity[] DTCAndSeverityRecord;

        public EmissionRelatedWWHOBDDTCByMaskConfirmParams(AI ai, Byte[] response)
            : base(ReadDTCSubfunction.reportWWHOBDDTCByMaskRecord, ai)
        {
            // Byte 1 must echo the report type this class was built for.
            if ((byte)this.reportType != response[1])
            {
                MessageContentInvalid(
                    string.Format("Subfunction mismatch. Expected: {0}, actual: {1}.",
                    this.reportType, response[1]));
            }

            if (response.Length < 3)
                MessageTooShort(response.Length, "FunctionalGroupIdentifier");

            // A mismatch is reported, and the received value is still stored on the next line.
            if (expectedFunctionalGroupIdentifier != response[2])
            {
                MessageContentInvalid(
                    string.Format("Invalid functional group identifier. Expected: {0}, actual: {1}.",
                    expectedFunctionalGroupIdentifier, response[2]));
            }
            this.FunctionalGroupIdentifier = response[2];

            if (response.Length < 4)
                MessageTooShort(response.Length, "DTCStatusAvailabilityMask");
            this.DTCStatusAvailabilityMask = response[3];

            if (response.Length < 5)
                MessageTooShort(response.Length, "DTCSeverityAvailabilityMask");
            this.DTCSeverityAvailabilityMask = response[4];

            if (response.Length < 6)
                MessageTooShort(response.Length, "DTCFormatIdentifier");
            this.DTCFormatIdentifier = response[5];

            // The header is 6 bytes: service id, subfunction, group identifier, status
            // availability mask, severity availability mask and format identifier.
            int remainingBytes = response.Length - 6;
            // A 16-byte response leaves 10 bytes, which gives 2 records. A 13-byte response leaves
            // 7 bytes and is reported as an incomplete record.
            if (remainingBytes % 5 != 0)
                MessageContentInvalid("Bad message length. Incomplete DTCAndSeverityRecord.");
            int num_dtcs = remainingBytes / 5;
            DTCAndSeverityRecord = new Communication.Iso14229.ApplicationLayer.ReadDTCInformation.J1979_2.DTCandSeverity[num_dtcs];
            for (int dtc_count = 0; dtc_count < num_dtcs; ++dtc_count)
            {
                // Each record is laid out as severity, DTC high, middle and low bytes, then
                // status. Record i starts at offset 6 + 5i, so the second record starts at byte
                // 11.
                this.DTCAndSeverityRecord[dtc_count].DTCSeverity 
                    = (DtcSeverity)response[(dtc_count * 5) + 6];
                this.DTCAndSeverityRecord[dtc_count].DTC.HighByte 
                    = response[(dtc_count * 5) + 7];
                this.DTCAndSeverityRecord[dtc_count].DTC.MiddleByte 
                    = response[(dtc_count * 5) + 8];
                this.DTCAndSeverityRecord[dtc_count].DTC.LowByte 
                    = response[(dtc_count * 5) + 9];
                this.DTCAndSeverityRecord[dtc_count].statusOfDTC 
                    = (DtcStatusByte)response[(dtc_count * 5) + 10];
            }
        }
    }
}
