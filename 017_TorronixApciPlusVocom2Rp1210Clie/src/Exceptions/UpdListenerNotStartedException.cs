/*
 * Exception raised when a UDP listener is used before being started; the parameterless constructor
 * supplies a fixed message, the other two pass caller text through.
 */
using System;

namespace Torronix.ApciPlus.Vocom2Rp1210Client.Exceptions {
    public class UpdListenerNotStartedException : Exception {

        private static readonly string DefaultMessage = "UDP listener is not started.";
        public UpdListenerNotStartedException() : base(DefaultMessage) {

        }

        public UpdListenerNotStartedException(string message) : base(message) {
        }

        public UpdListenerNotStartedException(string message, Exception innerException) : base(message, innerException) {
        }
    }
}
