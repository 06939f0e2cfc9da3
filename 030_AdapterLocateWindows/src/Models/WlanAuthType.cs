namespace AdapterLocate.Windows.Models;

public enum WlanAuthType: byte
{
    /// <summary>
    /// Zero here is a real type, WPA-PSK, not an unknown value.
    /// </summary>
    WpaPsk = 0,   // Authentication type WPA_PSK
    EapPeap = 1,  // Extensible Authentication Protocol-Protected EAP
    EapTls = 2    // Extensible Authentication Protocol-Transport Layer Security
}
