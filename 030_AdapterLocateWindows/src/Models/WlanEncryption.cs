namespace AdapterLocate.Windows.Models;

public enum WlanEncryption: byte
{
    /// <summary>
    /// Zero means encryption was not reported.
    /// </summary>
    Unknown = 0,  // Unknown encryption
    Tkip = 1,     // Encryption type TKIP
    Ccmp = 2,     // Encryption type CCMP
    Both = 3      // Encryption type TKIP+CCMP
}
