namespace ElvaRo.Core.ValueObjects.ArchitectureAggregate;

/// <summary>
/// J1939 connection details. Speed is in bits per second and Channel picks the CAN bus. An ISO
/// 15765 link can run on the same bus through VendorConnectionInformation.
/// </summary>
public interface IJ1939ConnectionInformation : IEquatable<IJ1939ConnectionInformation>,
                                               IConnectionInformation
{
    /// <summary>
    /// Gets the network speed in bits per second.
    /// </summary>
    public uint Speed { get; }

    /// <summary>
    /// Gets the CAN bus number.
    /// </summary>
    public uint Channel { get; }

    /// <summary>
    /// Gets the <see cref="IConnectionInformation"/> to be used when ISO 15765 communication is built on top of J1939.
    /// </summary>
    public IIso15765CanConnectionInformation VendorConnectionInformation { get; }
}
