using Torronix.ApciPlus.Architecture.ValueRecord;

namespace Torronix.ApciPlus.Data;

/// <summary>
/// The data identifier (DID) through which a parameter is read, and its data size.
/// </summary>
internal class ParameterDidInfo : IParameterDidInfo
{
	public ParameterDidInfo()
	{
	}

	public ParameterDidInfo(string parameterCode, ushort did, uint dataSize)
	{
		ParameterCode = parameterCode;
		DID = did;
		DataSize = dataSize;
	}

	public string ParameterCode { get; set; }
	public ushort DID { get; set; }
	public uint DataSize { get; set; }
}
