using System;
using System.Globalization;

namespace Torronix.ApciPlus.Error
{
	/// <summary>
	///  This exception will be thrown if the record number is unknown.
	/// </summary>
	public class UnknownRecordNumberException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="UnknownRecordNumberException"/> class
		/// using the specified parameters.
		/// </summary>
		/// 
		/// <param name="recordName">
		///     The record name.
		/// </param>
		/// <param name="recordNumber">
		///     The record number.
		/// </param>
		internal UnknownRecordNumberException(string recordName, uint recordNumber)
			: base(CreateMessage(recordName, recordNumber))
		{
			// Kept on the exception so callers can read the number without parsing the message.
			RecordNumber = recordNumber;
		}

		private static string CreateMessage(string recordName, uint recordNumber)
		{
			// X2 pads to at least two hex digits; larger numbers print in full, so 0x1A3 stays
			// three digits. Invariant culture keeps the text the same on every locale.
			return string.Format(CultureInfo.InvariantCulture, "{0} record number 0x{1:X2} is not known.", recordName, recordNumber);
		}

		/// <summary>
		/// Gets the record number.
		/// </summary>
		public uint RecordNumber { get; private set; }
	}
}
