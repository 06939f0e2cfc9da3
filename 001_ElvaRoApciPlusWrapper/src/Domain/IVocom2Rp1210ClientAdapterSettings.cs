namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// Vocom 2 adapter setup.
/// </summary>
public interface IVocom2Rp1210ClientAdapterSettings : IAdapterSettings
{
    /// <summary>
    /// Host IP address.
    /// </summary>
    string IpAddress { get; }
    
    /// <summary>
    /// Same meaning as in IRp1210AdapterSettings, with shorter buffer names.
    /// </summary>
    bool SetAllFiltersToPass { get; }

    bool InclusiveFiltering { get; }
    
    bool EchoOn { get; }
    
    /// <summary>
    /// Sizes of the transmit and receive buffers.
    /// </summary>
    int TxBufSize { get; }
    
    int RxBufSize { get; }
    
    /// <summary>
    /// Connect to IpAddress over SSL when true.
    /// </summary>
    bool UseSsl { get; }
}
