/*
 * Builds an exception whose message is a fixed unexpected-error prefix, then a colon, then the
 * caller's text.
 */
namespace Torronix.ApciPlus.ApciWrapper
{
    internal class ApciUnexpectedErrorException : Exception
    {
        internal ApciUnexpectedErrorException(string message)
            : base(CreateMessage(message))
        {
        }

        private static string CreateMessage(string message)
        {
            return $"{MessagePrefix}: {message}";
        }

        private const string MessagePrefix = "Unexpected apci.dll error";
    }
}
