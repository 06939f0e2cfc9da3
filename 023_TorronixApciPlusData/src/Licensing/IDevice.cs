/*
 * Internal interface that returns a DeviceId, either by default or for a given spec.
 */
namespace Torronix.ApciPlus.Data.Licensing
{
	internal interface IDevice
	{
		DeviceId GetId();
		DeviceId GetId(DeviceIdSpec spec);
	}
}
