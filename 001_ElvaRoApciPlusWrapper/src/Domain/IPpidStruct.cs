namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// CAN parameter structure.
	/// </summary>
	public interface IPpidStruct
	{
		/// <summary>
		/// BOD Number
		/// </summary>
		short SPpidNumber { get; }

		/// <summary>
		/// Number of decimals that are transmitted.
		/// </summary>
		byte BNumberOfDecimals { get; }

		/// <summary>
		/// Defines if PObject value shall be inverted or not in VT, DIS, TPC. By default: False.
		/// </summary>
		byte BInvert { get; }

		/// <summary>
		/// Pre sales offset to be added to transmitted value.
		/// </summary>
		float SPreOffset { get; }

		/// <summary>
		/// Offset to be added to the transmitted value.
		/// </summary>
		float SOffset { get; }

		/// <summary>
		/// Resolution of received datavalue.
		/// </summary>
		float SResolution { get; }

		/// <summary>
		/// Defines if data is signed. 0 = unsigned, <>0 = signed (Two's complement).
		/// Signed applies for all non-floating point numbers.
		/// </summary>
		byte BSigned { get; }

		/// <summary>
		/// Is the transmission update rate for the CAN-parameter
		/// </summary>
		int NTransmissionUpdatePeriod { get; }

		/// <summary>
		/// Minimum (saturation) value in floating-point representation.
		/// </summary>
		double DMin { get; }

		/// <summary>
		/// Maximum (saturation) value in floating-point representation.
		/// </summary>
		double DMax { get; }

		/// <summary>
		/// Defines format for number of digits.
		/// </summary>
		byte BFormat { get; }
		/// <summary>
		/// Type bitmask deciding int, float or bitfield, as in the PID structure. The value is
		/// stored as transmitted value times SResolution plus the offsets.
		/// </summary>
		int NMask { get; }

		/// <summary>
		/// Unit code
		/// </summary>
		byte BUnitCode { get; }

		/// <summary>
		/// Physical quantity code
		/// </summary>
		byte BQuantityCode { get; }
	}
}
