/*
 * Flags choosing which TEA2PLUS node identification parts to fetch, each a single bit from 0x01 to
 * 0x100.
 */
using System;

namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// TEA2PLUS capability flags.
	/// </summary>
	[Flags]
	public enum Tea2PlusNodeProperties
	{
		None = 0x00,
		HardwareComponents = 0x01,
		SoftwareComponents = 0x02,
		DataComponents = 0x04,
		ChassisId = 0x08,
		NodeName = 0x10,
		NodeNameCaption = 0x20,
		VIN = 0x40,
		ComponentCaptions = 0x80,
		BuildId = 0x0100,

		[Obsolete("Deprecated, Use AllExceptCaptionsAndBuildId instead")]
		AllExceptCaptions = AllExceptCaptionsAndBuildId,
		/// <summary>
		/// Keeps every bit but 0x20, 0x80 and 0x100, giving int -417, so undefined high bits are
		/// set too.
		/// </summary>
		AllExceptCaptionsAndBuildId = -1 & ~(ComponentCaptions | NodeNameCaption | BuildId),
		/// <summary>
		/// 0xFFFF covers all defined flags.
		/// </summary>
		AllWithCaptions = 0xFFFF
	}
}
