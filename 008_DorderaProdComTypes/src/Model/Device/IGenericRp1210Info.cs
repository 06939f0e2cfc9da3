using System;
using System.Collections.Generic;

namespace Dordera.ProdCom.Types.Model.Device;

/// <summary>
///     Interface for information related to a generic RP1210 adapter.
/// </summary>
public interface IGenericRp1210Info : IAdapterInfo, IEquatable<IGenericRp1210Info>
{
    /// <summary>
    ///     Gets the name of the adapter.
    /// </summary>
    string Name { get; }

    /// <summary>
    ///     Gets the RP1210 name.
    /// </summary>
    string Rp1210Name { get; }

    /// <summary>
    ///     Gets the first address line.
    /// </summary>
    string Address1 { get; }

    /// <summary>
    ///     Gets the second address line.
    /// </summary>
    string Address2 { get; }

    /// <summary>
    ///     Gets the city.
    /// </summary>
    string City { get; }

    /// <summary>
    ///     Gets the state.
    /// </summary>
    string State { get; }

    /// <summary>
    ///     Gets the country.
    /// </summary>
    string Country { get; }

    /// <summary>
    ///     Gets the postal code.
    /// </summary>
    string Postal { get; }

    /// <summary>
    ///     Gets the telephone number.
    /// </summary>
    string Telephone { get; }

    /// <summary>
    ///     Gets the fax number.
    /// </summary>
    string Fax { get; }

    /// <summary>
    ///     Gets the URL for the vendor.
    /// </summary>
    string VendorUrl { get; }

    /// <summary>
    ///     Gets the message string.
    /// </summary>
    string MessageString { get; }

    /// <summary>
    ///     Gets the error string.
    /// </summary>
    string ErrorString { get; }

    /// <summary>
    ///     Gets the timestamp weight.
    /// </summary>
    int TimestampWeight { get; }

    /// <summary>
    ///     Gets a value indicating whether auto-detect is capable.
    /// </summary>
    bool AutoDetectCapable { get; }

    /// <summary>
    ///     Gets the version.
    /// </summary>
    string Version { get; }

    /// <summary>
    ///     Gets the RP1210 instance.
    /// </summary>
    string Rp1210 { get; }

    /// <summary>
    ///     Gets the debug level.
    /// </summary>
    int DebugLevel { get; }

    /// <summary>
    ///     Gets the debug file name.
    /// </summary>
    string DebugFile { get; }

    /// <summary>
    ///     Gets the debug mode.
    /// </summary>
    int DebugMode { get; }

    /// <summary>
    ///     Gets the debug file size.
    /// </summary>
    int DebugFileSize { get; }

    /// <summary>
    ///     Gets the number of RTS/CTS sessions.
    /// </summary>
    int NumberOfRtsCtsSessions { get; }

    /// <summary>
    ///     Gets the CAN formats supported.
    /// </summary>
    IReadOnlyList<int> CanFormatsSupported { get; }

    /// <summary>
    ///     Gets the J1939 addresses.
    /// </summary>
    int J1939Addresses { get; }

    /// <summary>
    ///     Gets a value indicating whether the adapter is capable of CAN auto-baud.
    /// </summary>
    bool CanAutoBaud { get; }

    /// <summary>
    ///     Gets the J1708 formats supported.
    /// </summary>
    IReadOnlyList<int> J1708FormatsSupported { get; }

    /// <summary>
    ///     Gets the ISO15765 formats supported.
    /// </summary>
    IReadOnlyList<int> Iso15765FormatsSupported { get; }

    /// <summary>
    ///     Gets the list of devices.
    /// </summary>
    IReadOnlyList<IGenericRp1210DeviceInfo> Devices { get; }

    /// <summary>
    ///     Gets the list of protocols.
    /// </summary>
    IReadOnlyList<IGenericRp1210ProtocolInfo> Protocols { get; }

    /// <summary>
    ///     Gets the driver path.
    /// </summary>
    string DriverPath { get; }
}
