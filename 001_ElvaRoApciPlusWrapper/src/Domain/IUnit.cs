namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// Unit.
	/// </summary>
	/// <remarks>
	/// Such as 'meters per second'. Base SI units are more or less the same, however some applications
	/// claim using 'per hour' as the base instead of 'per second'.
	/// </remarks>
	public interface IUnit
	{
		/// <summary>
		/// True if the unit comes from apcidb
		/// </summary>
		bool IsApciDbUnit { get; }

		/// <summary>
		/// The unit name in the user language as given from Tea2/Tea2Plus/Apcidb.
		/// </summary>
		string Caption { get; }

		/// <summary>
		/// Physical Dimension. For example "pressure". PhysicalDimension Id is in english.
		/// </summary>
		IPhysicalDimension PhysicalDimension { get; }

		/// <summary>
		/// (from Tea2/Tea2Plus/Apcidb)
		/// Factor needed to multiply <see cref="Parameter"/> value with when converting
		/// from SI representation to current representation. This factor is always in terms of 1.
		/// </summary>
		double FactorSIToUnit { get; }

		/// <summary>
		/// (from Tea2/Tea2Plus/Apcidb)
		/// Offset needed to add to get SI value representation to current representation.
		/// This offset is actually always expressed as 1 degree.
		/// </summary>
		double OffsetSIToUnit { get; }

		/// <summary>
		/// (from Tea2/Tea2Plus/Apcidb)
		/// The NumberOfDecimals that can be evaluated to: NumberOfDecimals - DeltaNumberOfDecimals
		/// </summary>
		int DeltaNumberOfDecimals { get; }

		/// <summary>
		/// Tells whether PC-calculation has to be done witch invert in conversion from SI to unit or not.
		/// </summary>
		/// <remarks>
		/// To ease calculatioms of units that has temperature, no one must do conversion if invert (CelciusFactor = -1).
		/// Deg =  (SIValue) + hmiOffset when this is FALSE (data-base holds factor != -1).
		/// Deg = -(SIValue) + hmiOffset when this is TRUE  (data-base hold factor = -1).
		/// For other units such as pressure it doesn't matter if <see cref="InvertCalculationSIToUnit"/> is on or off.
		/// </remarks>
		bool InvertCalculationSIToUnit { get; }
		/// <summary>
		/// Unit identifier string, next to the localized Caption. A value in the current unit is SI
		/// value × FactorSIToUnit + OffsetSIToUnit. For example, with factor 1 and offset −273.15,
		/// 300 K gives 26.85. The number of decimals shown is NumberOfDecimals −
		/// DeltaNumberOfDecimals.
		/// </summary>
		string Id { get; }
		/// <summary>
		/// Tells whether the unit comes from TEA2. IsApciDbUnit gives the other source.
		/// </summary>
		bool IsTea2 { get; }
	}
}
