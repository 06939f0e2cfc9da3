namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// PObject Struct
	/// </summary>
	/// <remarks>
	/// Parameter: 1948186
	/// </remarks>
	public interface IParameterStruct
	{
		/// <summary>
		/// Minimum (saturation) value in floating-point representation.
		/// </summary>
		double DMin { get; }

		/// <summary>
		/// Maximum (saturation) value in floating-point representation.
		/// </summary>
		double DMax { get; }

		/// <summary>
		/// Min parameter that defines this min value for the parameter.
		/// </summary>
		string SzMinParameterCode { get; }

		/// <summary>
		/// Max parameter that defines this max value for the parameter.
		/// </summary>
		string SzMaxParameterCode { get; }

		/// <summary>
		/// A value with bits to decide what kind of parameter, int, float, bitfield.
		/// </summary>
		int NMask { get; }

		/// <summary>
		/// Defines format for number of digits.
		/// </summary>
		byte BFormat { get; }

		/// <summary>
		/// Value Security level (0..15)
		/// </summary>
		byte BLevel { get; }

		/// <summary>
		/// Size of the variable.
		/// </summary>
		byte BDataSize { get; }
		/// <summary>
		/// Edit level, held as a raw byte of the PObject struct. Unlike BLevel, no range is stated
		/// for it, so don't assume 0..15 when comparing the two levels.
		/// </summary>
		byte BEditLevel { get; }

		/// <summary>
		/// X-axis parameter code, if this is a 2D/3D-parameter.
		/// </summary>
		string SzXAxisParameterCode { get; }

		/// <summary>
		/// Y-axis parameter code, if this is a 3D-parameter.
		/// </summary>
		string SzYAxisParameterCode { get; }

		/// <summary>
		/// Project calculated X-axis data count for 2D/3D-parameters.
		/// </summary>
		short SXAxisNumberOfData { get; }

		/// <summary>
		/// Project calculated Y-axis data count for 3D-parameters.
		/// </summary>
		short SYAxisNumberOfData { get; }

		/// <summary>
		/// Unit code.
		/// </summary>
		byte BUnitCode { get; }

		/// <summary>
		/// Physical quantity code.
		/// </summary>
		byte BQuantityCode { get; }

		/// <summary>
		/// Enum code
		/// </summary>
		/// <remarks>
		/// From V. 12.0 Made out of BEnumCode (byte) and BUsbCode (byte)
		/// </remarks>
		int NEnumCode { get; }
		/// <summary>
		/// Area number, held as a raw byte of the struct. It sits between NEnumCode and
		/// BNumberOfDecimals, and nothing here gives it a unit or range.
		/// </summary>
		byte BAreaNumber { get; }

		/// <summary>
		/// Number of decimals for PC calculation: NumberOfDecimals - DeltaNumberOfDecimals
		/// </summary>
		byte BNumberOfDecimals { get; }

		/// <summary>
		/// PObject Struct in raw byte form.
		/// </summary>
		byte[] BBuffer { get; }
	}
}
