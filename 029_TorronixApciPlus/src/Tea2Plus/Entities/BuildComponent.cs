/*
 * Parses one 76-byte build identification record from a message buffer at a given offset, or holds
 * values passed in directly. The record is a module type byte, eight part number characters, three
 * revision characters and a 64-byte build id. The parsing constructor rejects buffers with fewer
 * than 76 bytes after start. Otherwise it decodes the text as ISO Latin-1, strips NUL characters
 * from both ends of the build id, and validates every field. Failed part number and revision
 * values become null and a failed module becomes Invalid. All failures are collected into one
 * exception, and the Exception property prefers that over any exception from the caption.
 */
using System;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;
using Torronix.ApciPlus.Tea2Plus.Commands.NodeRequest;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Entities
{
    /// <summary>
    ///   Class to hold an Application/Ecu component version
    /// </summary>
    public class BuildComponent
    {
        private TextProperty _caption;

        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof (BuildComponent)));

        /// <summary>
        /// Offsets relative to start. The build id occupies bytes 12..75, so TotalLength is 12 + 64
        /// = 76.
        /// </summary>
        private const int ModuleTypeIndex = 0;
        private const int PartNumberIndex = 1;
        private const int PartNumberLength = 8;
        private const int RevisionIndex = 9;
        private const int RevisionLength = 3;
        private const int BuildIdIndex = 12;
        private const int BuildIdLength = 64;
        internal const int TotalLength = BuildIdIndex + BuildIdLength;
        private Exception exception;

        #region Constructors

        /// <summary>
        /// start must lie inside messageData. Validate runs afterwards in both branches and returns
        /// early when the length check has already set Exception.
        /// </summary>
        internal BuildComponent(byte[] messageData, int start, ModuleType[] validModules)
        {
            Check.NotNull.Require(log, messageData, "messageData");
            Check.InRange.Require(log, start >= 0 && start < messageData.Length, "start", start, "0 <= start < {0}",
                                  messageData.Length);

            // Compares the bytes left after start with 76. For example, with length 100 and start
            // 30 only 70 remain, so the record is rejected and the message reports 70 against 76.
            if (messageData.Length - start < TotalLength)
            {
                string message =
                    $"DID data is too short. Actual length: {messageData.Length - start}. Expecting at least length: {TotalLength}.";
                Exception = log.Error(new ComponentIdentificationDataException(messageData, message));
            }
            else
            {
                ModuleType = (ModuleType) messageData[start + ModuleTypeIndex];

                PartNumber = GetStringFromMessageData(PartNumberIndex, PartNumberLength, start, messageData);

                Revision = GetStringFromMessageData(RevisionIndex, RevisionLength, start, messageData);
                
                BuildId = GetStringFromMessageData(BuildIdIndex, BuildIdLength, start, messageData);
                // The build id field can be shorter than 64 characters. NUL characters at either
                // end are removed, so a padded field yields just its text.
                BuildId = BuildId.Trim('\0');
            }

            Validate(validModules);
        }

        /// <summary>
        /// Stores the given values without validation.
        /// </summary>
        internal BuildComponent(ModuleType moduleType, String partNumber, String revision, String buildId)
        {
            ModuleType = moduleType;
            PartNumber = partNumber;
            Revision = revision;
            BuildId = buildId;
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

        public String BuildId { get; }

        /// <summary>
        /// Returns an empty string when the offset is beyond the buffer, and reads only the
        /// remaining bytes when the field runs past the end.
        /// </summary>
        private static String GetStringFromMessageData(int index, int count, int start, byte[] messageData)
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
        ///   Property that represents the <see cref="ModuleType" />in text.
        /// </summary>
        /// <value>TextProperty</value>
        public String Caption
        {
            get { return _caption?.Value; }
        }

        public void SetCaption(TextPropertyValue caption)
        {
            _caption = new TextProperty(caption);
        }

        public void SetCaption(Exception exception)
        {
            _caption = new TextProperty(exception);
        }

        /// <summary>
        ///   Any parse Exception returned by the (Ecu)IdentificationParser that
        ///   created this ApplicationComponent.
        /// </summary>
        public Exception Exception
        {
            get
            {
                // A parse or validation failure is returned ahead of the caption's exception.
                return exception ?? _caption?.Exception;
            }
            private set { exception = value; }
        }

        #endregion

        #region Validation

        private void Validate(ModuleType[] validModules)
        {
            if (Exception != null)
            {
                return;
            }

            // Collects each failed check. The build id check below records its exception but
            // leaves BuildId unchanged, since that property has no setter.
            var missingComponentsException = new BuildComponentException();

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

            BuildIdValidationException buildIdValidationException;
            if (!EcuDataValidation.ValidateBuildId(BuildId, out buildIdValidationException))
            {
                missingComponentsException.BuildIdValidationException = buildIdValidationException;
            }

            // Exception remains null when every check passed.
            if (!missingComponentsException.IsEmpty)
            {
                Exception = missingComponentsException;
            }
        }

        #endregion Validation
    }
}
