using System;

namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// Primitive element of a value record.
	/// </summary>
	/// <remarks>
	/// Mainly used for signals (Prt), DIDs, but may also appear in other application record probes.
	/// </remarks>
	public interface IPrimitiveValue
	{
		/// <summary>
		/// Value type.
		/// </summary>
		Type Type { get; }

		/// <summary>
		/// Value.
		/// </summary>
        /// <remarks>
        /// Casting e.g. to be displayed needed to display string formatting .
        /// </remarks>
        object Value { get; }

		/// <summary>
		/// Number format provider.
		/// </summary>
		IFormatProvider FormatProvider { get; }

		/// <summary>
		/// Returns true if <see cref="Type"/> is 'numeric'.
		/// </summary>
		bool IsNumericType { get; }
	}
}
