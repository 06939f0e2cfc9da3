namespace ElvaRo.ApciPlusWrapper.Domain;

using global::Torronix.ApciPlus.Communication;

/// <summary>
/// This object holds settings for Generic RP1210-B adapter.
/// </summary>
internal class GenericRP1210BAdapterSettings : IGenericRP1210BAdapterSettings
{
    /// <inheritdoc/>
    public bool EchoOn { get; set; }

    /// <inheritdoc/>
    public bool SetAllFiltersToPass { get; set; }

    /// <inheritdoc/>
    public bool InclusiveFiltering { get; set; }

    /// <inheritdoc/>
    public int TxBufferSize { get; set; }

    /// <inheritdoc/>
    public int RxBufferSize { get; set; }

    /// <inheritdoc/>
    public uint BusSpeed { get; set; }

    /// <inheritdoc />
    public bool ForceEolOff { get; set; }

    /// <inheritdoc/>
	public int? Channel { get; set; }

    /// <summary>Updates the Information.</summary>
    /// <param name="busSpeed">The bus speed.</param>
    /// <param name="channel">The channel.</param>
    public void UpdateInformation(uint busSpeed, int? channel)
    {
        // Only bus speed and channel change; other settings keep their current values.
        this.BusSpeed = busSpeed;
        // Null clears any channel set earlier.
        this.Channel = channel;
    }
}
