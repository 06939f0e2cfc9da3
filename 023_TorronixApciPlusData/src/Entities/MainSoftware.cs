using System;

namespace Torronix.ApciPlus.Data.Entities;

/// <summary>
/// One main software (MSW) of the diagnostic specification with its parameters, routines,
/// failure components and DTC texts; DatabaseMsw.MainSoftwareDict holds them by part number.
/// </summary>
[Serializable]
public class MainSoftware
{
	public int PartNumberFk { get; set; }
	public string PartNumberValue { get; set; } = null!;
	public PartNumber PartNumber { get; set; } = null!;
	public List<MswToParameter> MswToParameters { get; set; } = [];
	public List<MswToRoutine> MswToRoutines { get; set; } = [];
	public List<MswToFailureComponent> MswToFailureComponents { get; set; } = [];
	public List<DTCImplementationInfoText> DTCImplementationInfoTexts { get; set; } = [];
	public List<DTCImplementationInfoFlag> DTCImplementationInfoFlags { get; set; } = [];
	public List<DTCImplementationInfoRootCause> DTCImplementationInfoRootCauses { get; set; } = [];
	public List<DTCImplementationInfoSymptom> DTCImplementationInfoSymptoms { get; set; } = [];
	public Dictionary<byte, Tuple<byte[], byte[]>> RsaKeys { get; set; } = [];
	public bool IsBigEndian { get; set; }
	public byte AddressAlignment2 { get; set; }
	public byte AddressAlignment4 { get; set; }
	public byte AddressAlignment8 { get; set; }
	public byte StructAlignment { get; set; }
	public string? VapVersion { get; set; }
}
