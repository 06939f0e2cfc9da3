/*
 * Raised for an unknown language code, which is quoted in the message and kept in LanguageCode.
 * For example, "xx" gives: Language code "xx" does not exist.
 */
using System;

namespace Torronix.ApciPlus.Error
{
    public class LanguageDoesNotExistException : Exception
    {
        internal LanguageDoesNotExistException(string languageCode) : base(CreateMessage(languageCode))
        {
            LanguageCode = languageCode;
        }

        private static string CreateMessage(string languageCode)
        {
            return string.Format("Language code \"{0}\" does not exist.", languageCode);
        }

        public string LanguageCode { get; private set; }
    }
}
