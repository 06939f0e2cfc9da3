namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// This object holds settings for the Vocom 2 RP1210 client adapter (the domain side of the
/// library's Vocom2Rp1210ClienAdapterSettings).
/// </summary>
public class Vocom2Rp1210ClientAdapterSettings : IVocom2Rp1210ClientAdapterSettings
{
    /// <inheritdoc/>
    public string IpAddress { get; set; }

    /// <inheritdoc/>
    public bool SetAllFiltersToPass { get; set; }

    /// <inheritdoc/>
    public bool InclusiveFiltering { get; set; }

    /// <inheritdoc/>
    public bool EchoOn { get; set; }

    /// <inheritdoc/>
    public int TxBufSize { get; set; }

    /// <inheritdoc/>
    public int RxBufSize { get; set; }

    /// <inheritdoc/>
    public bool UseSsl { get; set; }

    /// <inheritdoc/>
    public uint BusSpeed { get; set; }

    /// <inheritdoc />
    public bool ForceEolOff { get; set; }

    /// <inheritdoc/>
    public int? Channel { get; set; }

    /// <summary>Updates the bus speed and the channel; a null channel clears the one set before.</summary>
    public void UpdateInformation(uint busSpeed, int? channel)
    {
        this.BusSpeed = busSpeed;
        this.Channel = channel;
    }
}
