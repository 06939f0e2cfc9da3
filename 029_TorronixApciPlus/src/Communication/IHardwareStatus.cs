namespace Torronix.ApciPlus.Communication
{
    /// <summary>
    /// The status an adapter reports for its hardware; each adapter type gives its own form
    /// (RP1210 status byte pairs, DoIP connection statuses, ...).
    /// </summary>
    public interface IHardwareStatus
    {
    }
}
