/*
 * Exception type for a lost or closed connection, with the standard empty, message and
 * message-plus-inner constructors.
 */
using System;

namespace Torronix.ApciPlus.Vocom2Rp1210Client.Exceptions {
    public class DisconnectedException : Exception {
        
        public DisconnectedException() {
        }

		public DisconnectedException(string message) : base(message) {
		}

		public DisconnectedException(string message, Exception innerException) : base(message, innerException) {

        }
    }
}
