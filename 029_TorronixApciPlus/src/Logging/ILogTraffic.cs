namespace Torronix.ApciPlus.Logging
{
	/// <summary>
	/// A sent or received message that BothLogs.Traffic writes to the private and the public log.
	/// </summary>
	internal interface ILogTraffic
	{
	}
}
