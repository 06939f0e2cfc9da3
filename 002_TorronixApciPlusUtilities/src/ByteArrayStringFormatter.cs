/*
 * Builds a bracketed text form of a byte array for display, passing element formatting to
 * FormattedArray<byte> as two-digit lowercase hex or its default format, with an optional trailing
 * ellipsis.
 */
namespace Torronix.ApciPlus.Utilities
{
	internal class ByteArrayStringFormatter
	{
		public static string ByteArrayToFormattedString(byte[] byteArray, bool isHexFormat, bool bytesExcluded = false)
		{
			// A null array gets length zero, so the overload below prints "[null]" instead of
			// throwing.
			int length = byteArray?.Length ?? 0;
			return ByteArrayToFormattedString(byteArray!, length, isHexFormat, bytesExcluded);
		}

		public static string ByteArrayToFormattedString(byte[] byteArray, int length, bool isHexFormat, bool bytesExcluded = false)
		{
			string formattedArray = "[";

			if (byteArray is null)
			{
				formattedArray += "null";
			}
			else if (isHexFormat)
			{
				formattedArray += new FormattedArray<byte>("{0:x2}", byteArray, length).ToString();
			}
			else
			{
				formattedArray += new FormattedArray<byte>(byteArray, length).ToString();
			}

			if (bytesExcluded)
			{
				formattedArray += " ...";
			}

			formattedArray += "]";
			return formattedArray;
		}
	}
}
