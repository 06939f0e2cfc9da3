/*
 * Read-only view of Torronix adapter settings in which each property reads the wrapped object at
 * the moment of the call.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

internal sealed class NicAdapterSettings : INicAdapterSettings
{
    public NicAdapterSettings(Torronix.ApciPlus.Communication.IAdapterSettings wrapped)
    {
        this.Wrapped = wrapped;
    }

    internal Torronix.ApciPlus.Communication.IAdapterSettings Wrapped { get; }

    public uint BusSpeed => this.Wrapped.BusSpeed;

    public bool ForceEolOff => this.Wrapped.ForceEolOff;

    public int? Channel => this.Wrapped.Channel;

    /// <summary>
    /// Always throws NotSupportedException, so bus speed and channel cannot be changed through this
    /// view.
    /// </summary>
    public void UpdateInformation(uint busSpeed, int? channel)
    {
        throw new NotSupportedException();
    }
}
