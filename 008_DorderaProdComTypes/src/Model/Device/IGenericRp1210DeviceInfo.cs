using System;

namespace Dordera.ProdCom.Types.Model.Device;

/// <summary>
///     Interface for information related to a generic RP1210 device.
/// </summary>
public interface IGenericRp1210DeviceInfo : IEquatable<IGenericRp1210DeviceInfo>
{
    /// <summary>
    ///     Gets the device identifier.
    /// </summary>
    int DeviceId { get; }

    /// <summary>
    ///     Gets the device description.
    /// </summary>
    string DeviceDescription { get; }

    /// <summary>
    ///     Gets the device name.
    /// </summary>
    string DeviceName { get; }

    /// <summary>
    ///     Gets the device parameters.
    /// </summary>
    string DeviceParams { get; }

    /// <summary>
    ///     Gets the default multi CAN channels.
    /// </summary>
    int MultiCanChannels { get; }

    /// <summary>
    ///     Gets the default multi J1939 channels.
    /// </summary>
    int MultiJ1939Channels { get; }

    /// <summary>
    ///     Gets the default multi ISO15765 channels.
    /// </summary>
    int MultiIso15765Channels { get; }

    /// <summary>
    ///     Gets the default multi J2284 channels.
    /// </summary>
    int MultiJ2284Channels { get; }

    /// <summary>
    ///     Gets the default multi I-ESCAN channels.
    /// </summary>
    int MultiIescanChannels { get; }
}
