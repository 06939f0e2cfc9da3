/*
 * General exception type for Vocom2V3 adapter errors, with the three standard exception
 * constructors.
 */
using System;

namespace Torronix.ApciPlus.Vocom2Rp1210Client.Exceptions {
    public class Vocom2V3Exception : Exception {
		public Vocom2V3Exception() {
		}

		public Vocom2V3Exception(string message) : base(message) {
		}

		public Vocom2V3Exception(string message, Exception innerException) : base(message, innerException) {

		}
    }
}
