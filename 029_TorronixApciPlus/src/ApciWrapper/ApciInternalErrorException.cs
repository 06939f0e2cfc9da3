/*
 * Builds an exception whose message is a fixed internal-error prefix, then a colon, then the
 * caller's text.
 */
namespace Torronix.ApciPlus.ApciWrapper
{
    internal class ApciInternalErrorException : Exception
    {
        internal ApciInternalErrorException(string message)

            : base(CreateMessage(message))
        {
        }

        private static string CreateMessage(string message)
        {
            return $"{MessagePrefix}: {message}";
        }

        private const string MessagePrefix = "Internal apci.dll error";
    }
}
