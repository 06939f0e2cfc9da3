namespace Torronix.ApciPlus.ApciPorted.Communication;

/// <summary>
/// Vehicle power as the adapter reports it; unknown when the adapter's hardware status can't be read.
/// </summary>
public enum TorronixAdapterPowerState
{
    PowerUnknown,
    PowerOn,
    PowerOff
}
