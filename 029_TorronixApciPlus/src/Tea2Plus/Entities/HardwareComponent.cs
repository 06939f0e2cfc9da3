/*
 * Decodes one 20-byte hardware identification record from a shared byte array, starting at a given
 * offset. The record holds one module-type byte, an 8-byte part number, a 3-byte revision and an
 * 8-byte serial number. The constructor checks the bounds, reads the fields and then runs
 * Validate, which checks each field through EcuDataValidation. Problems are not thrown: they are
 * stored in the Exception property, and any field that failed validation is cleared. Callers
 * should therefore check Exception before trusting the values. Equality and ToString work on the
 * decoded fields, including any that were cleared.
 */
using System;
using log = Torronix.ApciPlus.Logging.BothLogs;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;
using static Torronix.ApciPlus.Tea2Plus.Commands.NodeRequest.VehicleAndEcuIdentification;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;

namespace Torronix.ApciPlus.Tea2Plus.Entities
{
    public class HardwareComponent
    {
        private static readonly log log = new log(new DoubleLog(typeof(HardwareComponent)));

        /// <summary>
        /// Shared buffer that may hold more than this record; start is where this record begins
        /// within it.
        /// </summary>
        private readonly byte[] messageData;
        private readonly int start;

        private ModuleType moduleType;
        private string partnumber;
        private string revision;
        private string serialNumber;

        /// <summary>
        /// Record layout relative to start: 1 + 8 + 3 + 8 bytes gives the TotalLength of 20.
        /// </summary>
        private const int ModuleTypeIndex = 0;
        private const int PartNumberIndex = 1;
        private const int PartNumberLength = 8;
        private const int RevisionIndex = 9;
        private const int RevisionLength = 3;
        private const int SerialNumberIndex = 12;
        private const int SerialNumberLength = 8;
        private const int TotalLength = 20;

        internal HardwareComponent(byte[] messageData, int start)
        {
            Check.NotNull.Require(log, messageData, "messageData");

            Check.InRange.Require(log, start >= 0 && start < messageData.Length, "start", start,
                "0 <= start < {0}", new object[] {messageData.Length});

            this.messageData = messageData;
            this.start = start;

            // Rejects a record that would run past the buffer. With a 30-byte buffer, start 10
            // ends exactly at the end (10+20-30=0) and passes, while start 12 gives 2 and fails.
            // On failure the fields keep their defaults and Validate is never reached.
            if (this.start + TotalLength - this.messageData.Length > 0)
            {
                string message = string.Format("DID data is too short. Actual length: {0}. Expected length: {1}.",
                    messageData.Length, TotalLength);
                // The value returned by log.Error becomes the Exception.
                Exception = log.Error(new ComponentIdentificationDataException(messageData, message));
                return;
            }

            // The raw byte is cast with no range check; Validate replaces a value it does not
            // accept with ModuleType.Invalid.
            moduleType = (ModuleType) this.messageData[this.start];
            partnumber = GetStringFromMessageData(PartNumberIndex, PartNumberLength);
            revision = GetStringFromMessageData(RevisionIndex, RevisionLength);
            serialNumber = GetStringFromMessageData(SerialNumberIndex, SerialNumberLength);

            Validate();
        }

        private void Validate()
        {
            // Keeps an error that is already recorded instead of overwriting it.
            if (Exception != null) return;

            // Collects every failing field into one exception rather than stopping at the first.
            // Each field is cleared right after its own check, so the later checks still see their
            // own decoded values.
            HardwareComponentException hardwareValidationException = new HardwareComponentException();
            ModuleValidationException moduleValidationException;
            if (!EcuDataValidation.ValidateHWModule(ModuleType, out moduleValidationException))
            {
                hardwareValidationException.ModuleValidationException = moduleValidationException;
                moduleType = ModuleType.Invalid;
            }
            PartNumberValidationException partNumberValidationException;
            if (!EcuDataValidation.ValidatePartnumber(PartNumber, out partNumberValidationException))
            {
                hardwareValidationException.PartNumberValidationException = partNumberValidationException;
                partnumber = null;
            }
            IssueRevisionValidationException issueRevisionValidationException;
            if (!EcuDataValidation.ValidateIssueAndRevision(Revision, out issueRevisionValidationException))
            {
                hardwareValidationException.IssueRevisionValidationException = issueRevisionValidationException;
                revision = null;
            }
            SerialNumberValidationException serialNumberValidationException;
            if (!EcuDataValidation.ValidateSerialnumber(SerialNumber, out serialNumberValidationException))
            {
                hardwareValidationException.SerialNumberValidationException = serialNumberValidationException;
                serialNumber = null;
            }
            // Exception stays null when all four checks pass.
            if (!hardwareValidationException.IsEmpty)
            {
                Exception = hardwareValidationException;
            }
        }

        public ModuleType ModuleType
        {
            get { return moduleType; }
        }

        public string PartNumber
        {
            get { return partnumber; }
        }

        public string Revision
        {
            get { return revision; }
        }

        public string SerialNumber
        {
            get { return serialNumber; }
        }

        private bool IsError
        {
            get { return Exception != null; }
        }

        /// <summary>
        /// These flags read the per-field parts of a HardwareComponentException. When the data was
        /// too short, Exception has another type, so all of them return false while IsError is
        /// true.
        /// </summary>
        private bool IsPartNumberError
        {
            get
            {
                var hardwareException = Exception as HardwareComponentException;
                return (hardwareException != null && hardwareException.PartNumberValidationException != null);
            }
        }

        private bool IsRevisionError
        {
            get
            {
                var rivisionException = Exception as HardwareComponentException;
                return (rivisionException != null && rivisionException.IssueRevisionValidationException != null);
            }
        }

        private bool IsSerialNumberError
        {
            get
            {
                var serialNumberException = Exception as HardwareComponentException;
                return (serialNumberException != null && serialNumberException.SerialNumberValidationException != null);
            }
        }

        private bool IsModuleTypeError
        {
            get
            {
                var moduleException = Exception as HardwareComponentException;
                return (moduleException != null && moduleException.ModuleValidationException != null);
            }
        }

        /// <summary>
        /// Offsets are relative to start. The count is cut to the bytes that remain: start+index 12
        /// in a 16-byte buffer with count 8 reads 4 bytes. A begin offset past the end returns an
        /// empty string.
        /// </summary>
        private string GetStringFromMessageData(int index, int count)
        {
            int actualCount = count;

            if (start + index > messageData.Length)
            {
                return "";
            }

            if (start + index + count > messageData.Length)
            {
                actualCount = messageData.Length - (start + index);
            }

            return IsoLatin1.GetString(messageData, start + index, actualCount);
        }

        public Exception Exception { get; private set; }

        public override bool Equals(object obj)
        {
            return Equals(obj as HardwareComponent);
        }

        /// <summary>
        /// Compares all four fields after validation. Cleared fields are null, so two components
        /// whose part numbers both failed validation can still be equal.
        /// </summary>
        public bool Equals(HardwareComponent other)
        {
            if (other == null) return false;
            return ModuleType.Equals(other.ModuleType)
                   && string.Equals(PartNumber, other.PartNumber)
                   && string.Equals(Revision, other.Revision)
                   && string.Equals(SerialNumber, other.SerialNumber);
        }

        /// <summary>
        /// Hashes only PartNumber, which Equals also compares, so equal components hash alike; a
        /// null part number gives 0.
        /// </summary>
        public override int GetHashCode()
        {
            return PartNumber != null ? PartNumber.GetHashCode() : 0;
        }

        public override string ToString()
        {
            // Null parts print as empty, so a component whose revision failed validation shows its
            // part number followed by a bare dot.
            return string.Format("{0}.{1}", PartNumber, Revision);
        }

        #region Captions

        internal TextProperty caption;

        /// <summary>
        /// Null until one of the SetCaption overloads has been called.
        /// </summary>
        public string Caption
        {
            get { return caption?.Value; }
        }

        public void SetCaption(TextPropertyValue caption)
        {
            this.caption = new TextProperty(caption);
        }

        public void SetCaption(Exception exception)
        {
            this.caption = new TextProperty(exception);
        }

        #endregion
    }
}
