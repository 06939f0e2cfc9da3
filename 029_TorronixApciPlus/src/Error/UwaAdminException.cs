using System;
using System.Globalization;

namespace Torronix.ApciPlus.Error
{
	/// <summary>
	/// This exception will be thrown if the UWA Admin function returns an error code.
	/// </summary>
	public class UwaAdminException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="UwaAdminException"/> class using the specified parameters.
		/// </summary>
		/// 
		/// <param name="functionName">
		///     The function name.
		/// </param>
		/// <param name="retVal">
		///     The error code.
		/// </param>
		internal UwaAdminException(string functionName, short retVal)
			: base(CreateMessage(functionName, retVal))
		{
			// Function name and raw code stay visible to subclasses only; callers see just
			// ErrorCode.
			FunctionName = functionName;
			RetVal = retVal;
			// The cast keeps the raw number even if no ErrorCodes member matches it.
			ErrorCode = (ErrorCodes)retVal;
		}

		private static string CreateMessage(string functionName, short retVal)
		{
			// The lowercase x2 format prints a negative short as its 16-bit pattern, so -1 shows
			// as 0xffff.
			return string.Format(CultureInfo.InvariantCulture, "UWA Admin API function \"{0}\" returned 0x{1:x2}.", functionName, retVal);
		}

		/// <summary>
		/// Gets the function name.
		/// </summary>
		protected string FunctionName { get; private set; }

		/// <summary>
		/// Gets the return code.
		/// </summary>
		protected short RetVal { get; private set; }

		/// <summary>
		/// Gets the <see cref="ErrorCodes"/> value of the error code.
		/// </summary>
		public ErrorCodes ErrorCode { get; private set; }
	}
}
