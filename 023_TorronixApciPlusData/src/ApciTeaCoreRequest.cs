/*
 * Serializable request parameters: a starting revision ID, lists of part numbers and language
 * codes, an IsReleaseEnum value, three inclusion flags and a logging message.
 */
using Torronix.ApciPlus.Data;

namespace Torronix.ApciPlus.Data
{
    [Serializable]
    public class ApciTeaCoreRequest
    {
        public Int64 FromRevisionID { get; set; }
        public List<string> PartNumbers { get; set; }
        public List<string> LanguageCodes { get; set; }
        public IsReleaseEnum IsRelease { get; set; }
        public bool IncludeKeys {  get; set; }
        public bool IncludeDtcImplementationInfo { get; set; }
        public bool IncludeAllMsws { get; set; }
        
        public string LoggingMessage { get; set; }
    }
}
