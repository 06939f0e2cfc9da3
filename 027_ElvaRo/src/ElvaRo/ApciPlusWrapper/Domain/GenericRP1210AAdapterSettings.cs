namespace ElvaRo.ApciPlusWrapper.Domain;

using global::Torronix.ApciPlus.Communication;

/// <summary>
/// This object holds settings for Generic RP1210-A adapter.
/// </summary>
internal class GenericRP1210AAdapterSettings : IGenericRP1210AAdapterSettings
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

    /// <summary>Updates the information contained in the adapter settings.</summary>
    /// <param name="busSpeed">The bus speed to use with the adapter.</param>
    /// <param name="channel">The channel. Null if the channel should not be set by the adapter (leaving it default).</param>
    public void UpdateInformation(uint busSpeed, int? channel)
    {
        // Only bus speed and channel change; filtering, echo and buffer sizes keep their current
        // values.
        this.BusSpeed = busSpeed;
        // A null channel leaves the channel to the adapter's default.
        this.Channel = channel;
    }
}
