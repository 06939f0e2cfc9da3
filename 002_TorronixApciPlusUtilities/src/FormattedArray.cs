using System.Text;

namespace Torronix.ApciPlus.Utilities
{
	/// <summary>
	/// Formats the elements of an array, each with a composite format, joined by a separator.
	/// </summary>
	public class FormattedArray<T>
	{
		private const string DefaultFormat = "{0}";
		private const string DefaultSeparator = " ";

		private readonly string format;
		private readonly string separator;
		private readonly T[] array;
		private readonly int length;
		private readonly int index;

		/// <summary>
		/// A null array gets length 0, so construction never throws; ToString then returns an empty
		/// string.
		/// </summary>
		public FormattedArray(T[] array) : this(DefaultFormat, DefaultSeparator, array, array?.Length ?? 0, 0) { }

		public FormattedArray(T[] array, int length) : this(DefaultFormat, DefaultSeparator, array, length, 0) { }

		public FormattedArray(string format, T[] array) : this(format, DefaultSeparator, array, array?.Length ?? 0, 0) { }

		public FormattedArray(string format, T[] array, int length) : this(format, DefaultSeparator, array, length, 0) { }

		public FormattedArray(string format, string separator, T[] array) : this(format, separator, array, array?.Length ?? 0, 0) { }

		public FormattedArray(string format, string separator, T[] array, int length, int index)
		{
			this.format = format;
			this.separator = separator;
			this.array = array;
			this.length = length;
			this.index = index;
		}

		public static string Format(T[] array) => new FormattedArray<T>(array).ToString();

		public static string Format(string format, T[] array) => new FormattedArray<T>(format, array).ToString();

		public static string Format(string format, string separator, T[] array) => new FormattedArray<T>(format, separator, array).ToString();

		public static string Format(string format, string separator, T[] array, int length) =>
			new FormattedArray<T>(format, separator, array, length, 0).ToString();

		public static string Format(string format, string separator, T[] array, int length, int index) =>
			new FormattedArray<T>(format, separator, array, length, index).ToString();

		public override string ToString()
		{
			if (array is null)
			{
				return string.Empty;
			}

			var builder = new StringBuilder();
			// end is clamped to the array. Length 5, index 3 and length 10 give end 5, so elements
			// 3 and 4 are written. A zero or negative length writes nothing. A negative index
			// throws IndexOutOfRangeException at the first element.
			int end = Math.Min(array.Length, index + length);
			for (int i = index; i < end; i++)
			{
				// The separator goes only between elements, never before the first or after the
				// last.
				if (i > index)
				{
					builder.Append(separator);
				}

				// The format is applied to one argument, so a format naming {1} or higher throws
				// FormatException.
				builder.AppendFormat(format, array[i]);
			}

			return builder.ToString();
		}
	}
}
