/*
 * Exception raised when a UDP listener is started a second time; the parameterless constructor
 * fills in a fixed message, the others take caller text and an optional inner exception.
 */
using System;

namespace Torronix.ApciPlus.Vocom2Rp1210Client.Exceptions {
    public class UdpListenerAlreadyStartedException : Exception {
        private static readonly string DefaultMessage = "UDP listener is already started.";

        public UdpListenerAlreadyStartedException() : base(DefaultMessage) {
        }

        public UdpListenerAlreadyStartedException(string message) : base(message) {
        }

        public UdpListenerAlreadyStartedException(string message, Exception innerException) : base(message, innerException) {
        }
    }
}
