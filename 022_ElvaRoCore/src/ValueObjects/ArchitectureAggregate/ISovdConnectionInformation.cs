using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ValueObjects.ArchitectureAggregate
{
    /// <summary>
    /// Represents the SOVD layer which all communication with the ECUs are made.
    /// One SOVD instance is on every VIN.
    /// Attributes which is attached to vin is found here.
    /// </summary>
    public interface ISovdConnectionInformation : IEquatable<ISovdConnectionInformation>,
                                                  IIso15765ConnectionInformation
    {
        /// <summary>
        /// One SOVD server per chassis. AccessUrl is the full server path, while IpAddress names
        /// the host. Both are exposed so callers need not build one from the other.
        /// </summary>
        public IChassisIdentifier ChassisIdentifier { get; }
        /// <summary>
        /// Resource is accessible by the ip address and port.
        /// </summary>
        public string IpAddress { get; }
        /// <summary>
        /// The full access url path to the SOVD server.
        /// </summary>
        public string AccessUrl { get; }
    }
}
