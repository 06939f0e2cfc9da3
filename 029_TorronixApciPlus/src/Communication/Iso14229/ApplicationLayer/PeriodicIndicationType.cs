namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    /// <summary>
    /// How periodic data (service 0x2A) reaches the client: as USDT responses or as single UUDT frames.
    /// </summary>
    public enum PeriodicIndicationType
    {
        USDTIndication,
        UUDTIndication,
    }
}
