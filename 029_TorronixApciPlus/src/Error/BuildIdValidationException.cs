using System;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Error
{
    public class BuildIdValidationException : Exception
    {
        public string BuildId { get; private set; }

        /// <summary>
        /// The message shows the value through MakePrint, while BuildId keeps it unchanged.
        /// </summary>
        internal BuildIdValidationException(string message, string buildId) : base(string.Format("{0} Value '{1}'.", message, StringValidator.MakePrint(buildId)))
        {
            BuildId = buildId;
        }
    }
}
