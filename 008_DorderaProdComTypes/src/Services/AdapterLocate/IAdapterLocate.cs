using System.Collections.Generic;
using Dordera.ProdCom.Types.Model.Device;

namespace Dordera.ProdCom.Types.Services.AdapterLocate;

/// <summary>
/// AdapterLocate provides a service to detect if any VOCOM adapter is connected to the computer
/// and also provides some details about the VOCOM.
/// </summary>
public interface IAdapterLocate
{
    /// <summary>
    /// Returns the adapters found together with their details.
    /// </summary>
    public IReadOnlyList<IAdapterInfo> GetDeviceListEx();

    /// <summary>
    /// Learn details about a specific VOCOM.
    /// </summary>
    /// <param name="ipAddress"> ip address of the VOCOM. </param>
    /// <returns> object containing all details about the VOCOM. </returns>
    public IVocom2Info GetDevice(string ipAddress);

    /// <summary>
    /// Connects to an adapter over Wi-Fi Direct, using its MAC address.
    /// </summary>
    public void ConnectWiFiDirect(string macAddress);

    /// <summary>
    /// Takes no argument, so it ends whichever Wi-Fi Direct link is currently active.
    /// </summary>
    public void DisconnectWiFiDirect();
}
