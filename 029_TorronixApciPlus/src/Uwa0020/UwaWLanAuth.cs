/*
 * Lists WLAN authentication kinds; each WPA2 member is its WPA counterpart plus 256, so WPA (2)
 * gives WPA2 (258).
 */
namespace Torronix.ApciPlus.Uwa0020 {
	public enum UwaWlanAuth {
		WLAN_AUTH_OPEN,
		WLAN_AUTH_SHARED,
		WLAN_AUTH_WPA,
		WLAN_AUTH_WPA_PSK,
		WLAN_AUTH_PEAP,
		WLAN_AUTH_WPA2 = WLAN_AUTH_WPA + 256,
		WLAN_AUTH_WPA2_PSK = WLAN_AUTH_WPA_PSK + 256,
		WLAN_AUTH_PEAP_WPA2 = WLAN_AUTH_PEAP + 256
	}
}
