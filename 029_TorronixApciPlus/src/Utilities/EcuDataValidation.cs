using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Utilities
{
    /// <summary>
    /// This class should only be used inside other library classes.
    /// Provides static functions to validate provided data. Used for
    /// various commands and events.
    /// </summary>
    internal class EcuDataValidation
    {
        /// <summary>
        /// Unanchored, so callers must also check the length; together they require exactly 8
        /// digits.
        /// </summary>
        static readonly Regex Is8Digits = new Regex("[0-9]{8}",RegexOptions.NonBacktracking);
        /// <summary>
        /// Matches one uppercase letter followed by 01 to 99. A 00 suffix never matches.
        /// </summary>
        static readonly Regex IsRevision = new Regex("[A-Z]([1-9]\\d|0[1-9])",RegexOptions.NonBacktracking); // "A0N" + "A" + "00-99" - this will disallow invalid characters like X,H,E,Y and represents "[A–Z]([A–Z]d|0d|10)" in a manner more easily supported by C#(since it doesn't support subtraction). ErrorChecks for 'V' have been omitted as it may be used as a temporary version.
        static readonly Regex IsBuildId = new Regex("^[a-zA-Z0-9._\\-+]+$",RegexOptions.NonBacktracking); // alpha-numeric, dot, dash, underscore and plus

        public static bool ValidatePartnumber(string partnumber, out PartNumberValidationException? exception)
        {
            // The length check keeps strings like "123456789" from passing on a substring match.
            if (partnumber.Length == 8 && Is8Digits.IsMatch(partnumber))
            {
                exception = null;
                return true;
            }
            exception = new PartNumberValidationException(partnumber);
            return false;
        }

        public static bool ValidateIssueAndRevision(string rev, out IssueRevisionValidationException? exception)
        {
            // Three characters, e.g. "A01" passes while "A00" and "a01" fail.
            if (rev.Length == 3 && IsRevision.IsMatch(rev))
            {
                exception = null;
                return true;
            }
            exception = new IssueRevisionValidationException(rev);
            return false;
        }

        public static bool ValidateSerialnumber(string serial, out SerialNumberValidationException? exception)
        {
            if (serial.Length == 8 && Is8Digits.IsMatch(serial))
            {
                exception = null;
                return true;
            }
            exception = new SerialNumberValidationException(serial);
            return false;
        }

        /// <summary>
        /// Only MainHW and SubHW are accepted for hardware data.
        /// </summary>
        public static bool ValidateHWModule(ModuleType type, out ModuleValidationException? exception)
        {
            // Don't know why but hardware version is only available on main and sub modules...?
            if (type != ModuleType.MainHW &&
                 type != ModuleType.SubHW)
            {
                exception = new ModuleValidationException(string.Format("{0} is an invalid module type for a hardware component.", type.ToString()), type);
                return false;
            }
            exception = null;
            return true;
        }

        public static bool ValidateModule(ModuleType type, out ModuleValidationException? exception, params ModuleType[] validModules)
        {
            // A null list of valid modules skips the check and accepts any type.
            if (validModules != null && !validModules.Contains(type))
            {
                exception = new ModuleValidationException(string.Format("{0} is an invalid module type for this component. Valid types are: {1}",
                    type.ToString(), validModules.Aggregate(new StringBuilder(), (sb, x) => sb.Append(x.ToString()).Append(", ")).ToString().TrimEnd(' ', ',')), type);
                return false;
            }
            exception = null;
            return true;
        }

        public static bool ValidateBuildId(string buildId, out BuildIdValidationException? exception)
        {
            bool valid = true;
            exception = null;
            if (buildId.Length > 64)
            {
                exception = new BuildIdValidationException("Invalid length of build id.", buildId);
                valid = false;
            }
            // The character check runs even after a length failure and then overwrites the
            // exception, so an over-long id with bad characters reports only the characters. An
            // empty id fails here because the pattern needs one or more characters.
            if (!IsBuildId.IsMatch(buildId))
            {
                // contains unexpceted character(s)...
                exception = new BuildIdValidationException("Invalid characters in build id.", buildId);
                valid = false;
            }
            return valid;
        }
    }
}
