/*
 * Parses one 12-byte component identification record from a message buffer at a given offset, or
 * holds values passed in directly. The record is one module type byte, eight part number
 * characters and three revision characters. The parsing constructor checks that enough bytes
 * remain and decodes the text fields as ISO Latin-1. It then validates them: each field that fails
 * is cleared (the module type becomes Invalid), and all failures are gathered into one exception.
 * The Exception property reports that exception first, and otherwise any exception carried by a
 * caption set through SetCaption.
 */
using Torronix.ApciPlus.Logging;

#region

using System;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;
using Torronix.ApciPlus.Tea2Plus.Commands.NodeRequest;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Utilities;

#endregion

namespace Torronix.ApciPlus.Tea2Plus.Entities
{
    /// <summary>
    ///   Class to hold an Application/Ecu component version
    /// </summary>
    public class ApplicationComponent
    {
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof (ApplicationComponent)));

        /// <summary>
        /// Byte layout relative to start: module type at 0, part number at 1..8, revision at 9..11.
        /// The fields follow each other with no gaps, so they fill exactly TotalLength bytes.
        /// </summary>
        private const int ModuleTypeIndex = 0;
        private const int PartNumberIndex = 1;
        private const int PartNumberLength = 8;
        private const int RevisionIndex = 9;
        private const int RevisionLength = 3;
        private const int TotalLength = 12;
        /// <summary>
        /// Backing field for this component's own parse or validation failure, kept apart from any
        /// exception held by the caption.
        /// </summary>
        private Exception exception;
        
        /// <summary>
        ///   Static IdentificationDataCaption for this component
        /// </summary>
        internal TextProperty caption;

        #region Constructors

        /// <summary>
        /// start must lie inside messageData. Validation runs whether or not decoding succeeded.
        /// </summary>
        internal ApplicationComponent(byte[] messageData, int start, ModuleType[] validModules)
        {
            Check.NotNull.Require(log, messageData, "messageData");
            Check.InRange.Require(log, start >= 0 && start < messageData.Length, "start", start, "0 <= start < {0}",
                                  messageData.Length);

            // True when fewer than 12 bytes remain after start. For example, with length 20 and
            // start 10, 10 + 12 - 20 = 2 > 0, so the data is rejected and the message reports 22
            // as the expected length.
            if (start + TotalLength - messageData.Length > 0)
            {
                string message = string.Format("DID data is too short. Actual length: {0}. Expected length: {1}.",
                                               messageData.Length, start + TotalLength);
                // The value returned by log.Error is stored. ModuleType keeps its default and
                // PartNumber and Revision stay null.
                Exception = log.Error(new ComponentIdentificationDataException(messageData, message));
            }
            else
            {
                ModuleType = (ModuleType) messageData[start + ModuleTypeIndex];

                PartNumber = GetStringFromMessageData(PartNumberIndex, PartNumberLength, start, messageData);
                
                Revision = GetStringFromMessageData(RevisionIndex, RevisionLength, start, messageData);
            }

            // After a length failure Validate returns at once, because Exception is already set.
            Validate(validModules);
        }

        /// <summary>
        /// Takes the values as given and performs no validation, so Exception stays null unless a
        /// caption with an exception is set later.
        /// </summary>
        internal ApplicationComponent(ModuleType moduleType, String partNumber, String revision)
        {
            ModuleType = moduleType;
            PartNumber = partNumber;
            Revision = revision;
        }

        #endregion

        #region Public Accessors

        /// <summary>
        ///   Module type.
        /// </summary>
        /// <seealso cref="ModuleType" />
        public ModuleType ModuleType { get; private set; }

        /// <summary>
        ///   Part number is 8 characters. It can be identified as a PartNumber.
        /// </summary>
        public String PartNumber { get; private set; }

        /// <summary>
        ///   Revision level. Three characters. It can't be considered an integer due to only
        ///   one of the characters is incasing. Leading zeroes might be present and can't be removed however.
        /// </summary>
        public String Revision { get; private set; }
        
        /// <summary>
        /// Decodes count bytes from start + index. It returns an empty string when that offset is
        /// past the end, and shortens the read to the bytes that remain. The parsing constructor
        /// calls it only after confirming 12 bytes remain, so the clamp does not come into play
        /// there.
        /// </summary>
        private String GetStringFromMessageData(int index, int count, int start, byte[] messageData)
        {
            var remaining = count;
            if (start + index >= messageData.Length)
            {
                return "";
            }
            if (start + index + count > messageData.Length)
            {
                remaining = messageData.Length - (start + index);
            }

            return VehicleAndEcuIdentification.IsoLatin1.GetString(messageData, start + index, remaining);
        }

        /// <summary>
        ///   Caption
        /// </summary>
        public String Caption
        {
            // Null until one of the SetCaption overloads has been called.
            get { return caption?.Value; }
        }

        public void SetCaption(TextPropertyValue caption)
        {
            this.caption = new TextProperty(caption);
        }

        public void SetCaption(Exception exception)
        {
            caption = new TextProperty(exception);
        }

        /// <summary>
        ///   Any parse Exception returned by the (Ecu)IdentificationParser that
        ///   created this ApplicationComponent.
        /// </summary>
        public Exception Exception
        {
            // A parse or validation failure takes precedence over the caption's exception.
            get { return exception ?? caption?.Exception; }
            private set { exception = value; }
        }

        #endregion
        
        #region Validation
        
        /// <summary>
        /// Each check records its exception and resets the failed value independently, so several
        /// failures can be reported together.
        /// </summary>
        private void Validate(ModuleType[] validModules)
        {
            if (Exception != null)
            { 
                return;
            }

            var missingComponentsException = new ApplicationComponentException();

            PartNumberValidationException validationException;
            if (!EcuDataValidation.ValidatePartnumber(PartNumber, out validationException))
            {
                missingComponentsException.PartNumberValidationException = validationException;
                PartNumber = null;
            }

            IssueRevisionValidationException issueRevisionIssueRevisionException;
            if (!EcuDataValidation.ValidateIssueAndRevision(Revision, out issueRevisionIssueRevisionException))
            {
                missingComponentsException.IssueRevisionValidationException = issueRevisionIssueRevisionException;
                Revision = null;
            }

            ModuleValidationException moduleValidationException;
            if (!EcuDataValidation.ValidateModule(ModuleType, out moduleValidationException, validModules))
            {
                missingComponentsException.ModuleValidationException = moduleValidationException;
                ModuleType = ModuleType.Invalid;
            }

            // Exception is set only when at least one check failed. Otherwise it stays null.
            if (!missingComponentsException.IsEmpty)
            {
                Exception = missingComponentsException;
            }
        }

        #endregion Validation
    }
}
