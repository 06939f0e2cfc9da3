/*
 * Describes a trailer node by its identification, its own and gateway addresses, and two raw byte
 * fields each paired with a string form, plus collected exceptions.
 */
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Architecture.Entities;

public interface ITrailerNode : IElement, ICloneable
{
    VehicleIdentificationNumber VIN { get; }
    string TrailerId { get; }
    ushort Address { get; }
    ushort GatewayAddress { get; }
    byte[] BrakesAndRunningGearTrailerRemoteAddress { get; }
    string BrakesAndRunningGearTrailerRemoteAddressString { get; }
    byte[] SystemNameOrEngineType { get; }
    string SystemNameOrEngineTypeString { get; }
    /// <summary>
    /// Settable, so callers may replace the whole list of exceptions gathered for this node.
    /// </summary>
    List<Exception> Exceptions { get; set; }
}
