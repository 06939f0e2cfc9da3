/*
 * Lists WLAN operating modes, numbered from 0 for disabled through 3 for manual ad hoc.
 */
namespace Torronix.ApciPlus.Uwa0020 {
	public enum UwaWLanMode {
		WLAN_MODE_DISABLED,
		WLAN_MODE_ADHOC,
		WLAN_MODE_INFRA,
		WLAN_MODE_ADHOC_MANUAL
	}
}
