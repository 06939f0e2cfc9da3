/*
 * Parses a diagnostic read-data response that holds several data identifiers back to back into one
 * ECU identification record. AddData reads each two-byte identifier through GetDid and passes the
 * bytes after it to a static Create helper, which moves the shared index past the record it reads.
 * Problems are stored in the record's exception list rather than thrown. Parsing stops at the
 * first unknown identifier or thrown error. When CheckTea2Plus is set and no TEA2+ hardware has
 * been seen, some records take the rest of the message unparsed.
 */
using System.Text;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Tea2Plus.Commands.NodeRequest;

internal class VehicleAndEcuIdentification
{
	public VehicleAndEcuIdentification()
	{
		ECUIdentification = new EcuIdentification();
	}

	public VehicleAndEcuIdentification(EcuIdentification identification)
	{
		ECUIdentification = identification;
	}

	public EcuIdentification ECUIdentification { get; private set; }
	/// <summary>
	/// Off by default, so every record is parsed with its full layout whatever the hardware type.
	/// </summary>
	public bool CheckTea2Plus { get; set; } = false;


	public static readonly Encoding IsoLatin1 = Encoding.Latin1;

	public static IHardwareComponents CreateFromHWIdentification(byte[] data, ref int index)
	{
		IHardwareComponents hw;
		// Reads five bytes at index as Latin-1 text without moving index, so each parser starts at
		// the marker. Only an exact TEA2+ match picks the TEA2+ layout. With fewer than five bytes
		// left, GetString throws, and AddData records that as a parse exception.
		if (IsoLatin1.GetString(data, index, 5) == "TEA2+")
		{
			hw = new Tea2PlusHardwareComponents(data, ref index);
		}
		else
		{
			hw = new LegacyHardwareComponents(data, ref index);
		}
		return hw;
	}

	public static ApplicationComponents CreateFromApplicationIdentification(byte[] data, ref int index, ModuleType[] validModules)
	{
		return new ApplicationComponents(data, ref index, validModules);
	}
	/// <summary>
	/// Unlike the ref variant, this does not report how far it read, so AddData jumps to the end of
	/// the message after calling it.
	/// </summary>
	public static ApplicationComponents SetMessageDataApplicationIdentification(byte[] data, int start)
    {
		return new ApplicationComponents(data, start);
    }

	public static VehicleIdentificationNumber CreateFromVIN(byte[] data, ref int index)
	{
		return new VehicleIdentificationNumber(data, ref index);
	}

	public static VehicleIdentificationNumber SetDataFromVIN(byte[] data, int start)
    {
		return new VehicleIdentificationNumber(data, start);
    }

	public static ChassisIdentification CreateFromChassisIdentification(byte[] data, ref int index)
	{
		return new ChassisIdentification(data, ref index);
	}

	public static NodeName CreatFromSystemNameOrEngineType(byte[] data, ref int index)
	{
		return new NodeName(data, ref index);
	}

	/// <summary>
	/// Replacing the record also drops the exceptions gathered so far.
	/// </summary>
	public void Clear()
	{
		ECUIdentification = new EcuIdentification();
	}

	/// <summary>
	/// Each identifier is added to the result before its record is parsed, so one whose parse then
	/// failed is still returned. A repeated identifier overwrites the earlier record.
	/// </summary>
	public List<DataIdentifier> AddData(byte[] messageData)
	{
		List<DataIdentifier> added = new List<DataIdentifier>();
		int index = 0;
		while (index < messageData.Length)
		{
			// Example: in a 5-byte message, a 2-byte identifier with 2 payload bytes leaves index
			// 4. Since 4 + 1 equals 5, one stray byte remains.
			if (index + 1 == messageData.Length) // Needs at least two bytes for DID.
			{
				if (added.Count > 0)
				{
					ECUIdentification.Exceptions.Add(new DidDataException((ushort)added.Last(), messageData, index, "Unexpected single trailing byte in DID response."));
				}
				else
				{
					// With nothing parsed yet, the lone byte is used as the identifier in the
					// exception.
					ECUIdentification.Exceptions.Add(new DidDataException(messageData[index], messageData, index, "Unexpected single byte in DID response."));
				}

				return added;
			}

			// GetDid moves index forward by two, so the record parsers start at the payload.
			DataIdentifier DID = (DataIdentifier)GetDid(messageData, ref index);

			try
			{
				switch (DID)
				{
					case DataIdentifier.chassisIdentification:
						added.Add(DID);
						ECUIdentification.ChassisId = CreateFromChassisIdentification(messageData, ref index);
						break;
					case DataIdentifier.applicationSoftwareIdentification:
						added.Add(DID);
						// The TEA2+ layout is used only if a hardware record that reported TEA2+
						// arrived earlier, in this call or a previous one. Record order in the
						// message therefore matters.
						if (CheckTea2Plus && (ECUIdentification.HardwareComponents == null || !ECUIdentification.HardwareComponents.IsTea2Plus))
                        {
							ECUIdentification.SoftwareComponents = SetMessageDataApplicationIdentification(messageData, index);
							// The unparsed remainder counts as consumed, so the loop ends and any
							// later identifiers are not read.
							index = messageData.Length;
							break;
                        }
						else
                        {
							ECUIdentification.SoftwareComponents = CreateFromApplicationIdentification(messageData, ref index, new[] { ModuleType.MSW, ModuleType.CSW, ModuleType.PBL });
							// This parser reports failure through its Exception property instead
							// of throwing. The failure is stored with the identifier, and parsing
							// goes on with the next identifier.
							if (ECUIdentification.SoftwareComponents.Exception != null)
							{
								ECUIdentification.Exceptions.Add(new DidDataException((ushort)DID, messageData, index, "Failed to extract software components from response.", ECUIdentification.SoftwareComponents.Exception));
							}
							break;
						}
					case DataIdentifier.applicationDataIdentification:
						added.Add(DID);
						if (CheckTea2Plus && (ECUIdentification.HardwareComponents == null || !ECUIdentification.HardwareComponents.IsTea2Plus))
						{
							ECUIdentification.DataComponents = SetMessageDataApplicationIdentification(messageData, index);
							index = messageData.Length;
							break;
						}
						else
                        {
							ECUIdentification.DataComponents = CreateFromApplicationIdentification(messageData, ref index, new[] { ModuleType.Data, ModuleType.DataPatch });
							if (ECUIdentification.DataComponents.Exception != null)
							{
								ECUIdentification.Exceptions.Add(new DidDataException((ushort)DID, messageData, index, "Failed to extract data components from response.", ECUIdentification.DataComponents.Exception));
							}
							break;
						}
					case DataIdentifier.buildId:
						added.Add(DID);
						// Build identification is parsed against all eight module types, hardware
						// and software alike.
						var buildZones = new[] { ModuleType.MainHW, ModuleType.SubHW, ModuleType.PBL, ModuleType.SBL, ModuleType.MSW, ModuleType.CSW, ModuleType.Data, ModuleType.DataPatch };
						ECUIdentification.BuildComponents = new BuildComponents(messageData, ref index, buildZones);
						break;
					case DataIdentifier.VIN:
						added.Add(DID);
						if (CheckTea2Plus && (ECUIdentification.HardwareComponents == null || !ECUIdentification.HardwareComponents.IsTea2Plus))
						{
							ECUIdentification.VIN = SetDataFromVIN(messageData, index);
							index = messageData.Length;
							break;
						}
						else
                        {
							ECUIdentification.VIN = CreateFromVIN(messageData, ref index);
							break;
						}
					case DataIdentifier.vehicleManufacturerECUHardwareNumber:
						added.Add(DID);

						// This sets the hardware components that the TEA2+ checks on software,
						// data and VIN records read.
						ECUIdentification.HardwareComponents = CreateFromHWIdentification(messageData, ref index);

						if (ECUIdentification.HardwareComponents.Exception != null)
						{
							ECUIdentification.Exceptions.Add(new DidDataException((ushort)DID, messageData, index, "Failed to extract hardware components from response.", ECUIdentification.HardwareComponents.Exception));
						}
						break;
					case DataIdentifier.systemNameOrEngineTypeDataIdentification:
						added.Add(DID);
						ECUIdentification.NodeName = CreatFromSystemNameOrEngineType(messageData, ref index);
						break;
					default:
						// An unknown identifier gives no length to skip, so the rest of the
						// message is abandoned.
						ECUIdentification.Exceptions.Add(new UnexpectedDidException(DID, messageData, index, "Unknown did in data. Can't parse the rest of the data. This might be the result of wrong length in preceding did."));
						return added;
				}
			}
			catch(Exception ex)
			{
				// Any thrown error, such as a record running past the array end, is stored against
				// the current identifier with the index reached so far. Parsing then stops.
				ECUIdentification.Exceptions.Add(new DidDataException((ushort)DID, messageData, index, "Exception when parsing response.", ex));
				return added;
			}
		}

		return added;
	}

	/// <summary>
	/// Reads a big-endian identifier, so bytes 0x12 0x34 give 0x1234, and moves index forward by
	/// two. AddData checks beforehand that two bytes remain.
	/// </summary>
	private static ushort GetDid(byte[] data, ref int index)
	{
		ushort scratchWord = data[index++];
		return (ushort)((scratchWord << 8) + data[index++]);
	}
}
