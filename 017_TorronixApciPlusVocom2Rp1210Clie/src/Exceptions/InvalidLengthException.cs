/*
 * Exception for a length value that is out of range; the parameterless constructor supplies the
 * fixed text "Invalid length" instead of the base default.
 */
using System;

namespace Torronix.ApciPlus.Vocom2Rp1210Client.Exceptions {
    public class InvalidLengthException : Exception {

        private static readonly string DefaultMessage = "Invalid length";
        public InvalidLengthException(string message) : base(message) {
        }

        /// <summary>
        /// Uses the shared default text, so a bare throw still carries a readable message.
        /// </summary>
        public InvalidLengthException() : base(DefaultMessage) {
            
        }

        public InvalidLengthException(string message, Exception innerException) : base(message, innerException) {
        }
    }
}
