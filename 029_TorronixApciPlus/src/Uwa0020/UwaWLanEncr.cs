/*
 * Lists WLAN encryption kinds, numbered from 0 for none through 4 for TKIP with CCMP.
 */
namespace Torronix.ApciPlus.Uwa0020 {
	public enum UwaWlanEncr {
		WLAN_ENCR_NONE,
		WLAN_ENCR_WEP,
		WLAN_ENCR_TKIP,
		WLAN_ENCR_CCMP,
		WLAN_ENCR_TKIP_CCMP
	}
}
