/*
 * Fault request options for TEA2PLUS: DTC format, and which snapshot and extended data records to
 * read.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// TEA2PLUS Fault properties.
	/// </summary>
	public interface ITea2PlusFaultProperties : IFaultProperties
	{
		DtcFormat DtcFormat { get; }
		SnapshotRecordNumber SnapshotRecordNumber { get; }
		ExtendedDataRecordNumber ExtendedDataRecordNumber { get; }
	}
}
