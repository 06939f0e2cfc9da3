/*
 * Vehicle mode bit flags; the zero member means no mode, and HasFlag with it always returns true.
 */
using System;

namespace Torronix.ApciPlus.Architecture;

[Flags]
public enum VehicleModeFlag
{
	Living = 0x1,
	Running = 0x2,
	PreRunning = 0x4,
	Accessory = 0x8,
	Parking = 0x10,
	Cranking = 0x20,
	NO_MODE_FLAG_IS_SET = 0x0
}
