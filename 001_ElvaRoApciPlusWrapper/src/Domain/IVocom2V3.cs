using System;
using System.Threading.Tasks;

namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// Vocom v2.5+ adapters.
/// </summary>
public interface IVocom2V3 : IRp1210Adapter, IAdapter, IDisposable
{
    /// <summary>
    /// IP address used by the client.
    /// </summary>
    string IpAddress { get; }
    
    /// <summary>
    /// True if SSL should be used.
    /// </summary>
    bool UseSsl { get; } 

    /// <summary>
    /// Reserves the device using the actual ADS tokens.
    /// </summary>
    Task ReserveAdapterAsync(IAuthService authService);
    /// <summary>
    /// Frees the reservation made by ReserveAdapterAsync; call it when done.
    /// </summary>
    void ReleaseAdapter();
}
