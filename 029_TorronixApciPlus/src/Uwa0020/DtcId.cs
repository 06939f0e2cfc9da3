/*
 * Numbers the fault codes a device can report, grouped mostly in blocks of ten. Hardware starts at
 * 1, environment at 20, USB at 30, SD card at 40, WLAN at 50 and security at 60. These are
 * followed by TCP/IP at 66, bus errors at 76, a login fault and reserved slots. Unused slots are
 * named placeholders, so every number from 0 to 90 has a member and group boundaries stay fixed.
 */
namespace Torronix.ApciPlus.Uwa0020;

public enum DtcId
{
    /// <summary>
    /// Zero is a marker rather than a fault, and it is also the value of an unset DtcId field.
    /// </summary>
    _DTC_FIRST_ = 0,

    // The following Dtcs are set by vci::UwaDeviceComponent
    DTC_ID_APPL_FLASH_FAULT = 1,
    DTC_ID_BOOT_FLASH_FAULT = 2,
    DTC_ID_PARAM_FLASH_FAULT = 3,
    DTC_ID_PARAM_FLASH_WORN_OUT = 4,
    DTC_ID_INT_RAM_FAULT = 5,
    DTC_ID_EXT_RAM_FAULT = 6,
    DTC_ID_USB_HW = 7,
    DTC_ID_TEMP_SENSOR = 8,
    DTC_ID_SDIO_HW = 9,
    DTC_ID_SPI_HW = 10,
    DTC_ID_SPURIOUS_IRQ_RESET = 11,
    DTC_ID_ADDRESS_FAULT = 12,

    // Reserved up to an even 20
    DTC_ID_HW_RESERVED1 = 13,
    DTC_ID_HW_RESERVED2 = 14,
    DTC_ID_HW_RESERVED3 = 15,
    DTC_ID_HW_RESERVED4 = 16,
    DTC_ID_HW_RESERVED5 = 17,
    DTC_ID_HW_RESERVED6 = 18,
    DTC_ID_HW_RESERVED7 = 19,
    /// <summary>
    /// The environment block starts here; power and temperature faults run from 20 to 26.
    /// </summary>
    DTC_ID_POWER_FAIL = 20,
    DTC_ID_LOW_SUPPLY_VOLTAGE = 21,
    DTC_ID_HIGH_SUPPLY_VOLTAGE = 22,
    DTC_ID_LOW_TEMP = 23,
    DTC_ID_HIGH_TEMP = 24,
    DTC_ID_TEMP_LOADS_SHUTDOWN = 25,
    DTC_ID_TEMP_LIMIT_SHUTDOWN = 26,

    // Reserved up to an even 30
    DTC_ID_ENVIRONMENT_RESERVED1 = 27,
    DTC_ID_ENVIRONMENT_RESERVED2 = 28,
    DTC_ID_ENVIRONMENT_RESERVED3 = 29,
    /// <summary>
    /// USB and host-link faults begin at 30 and run to 37.
    /// </summary>
    DTC_ID_NO_USB_POWER = 30,
    DTC_ID_POWER_SURGE_1 = 31,
    DTC_ID_POWER_SURGE_2 = 32,
    DTC_ID_UNSUPP_USB_DEVICE_1 = 33,
    DTC_ID_UNSUPP_USB_DEVICE_2 = 34,
    DTC_ID_HOST_TIMEOUT_TX = 35,
    DTC_ID_HOST_TIMEOUT_RX = 36,
    DTC_ID_USB_COMMUNICATION_ERR = 37,

    // Reserved up to an even 40
    DTC_ID_USB_RESERVED4 = 38,
    DTC_ID_USB_RESERVED5 = 39,
    DTC_ID_UNSUPP_SDCARD = 40,
    DTC_ID_ACCESS_SDCARD = 41,
    DTC_ID_FULL_SDCARD = 42,

    // Reserved up to an even 50
    DTC_ID_SDCARD_RESERVED1 = 43,
    DTC_ID_SDCARD_RESERVED2 = 44,
    DTC_ID_SDCARD_RESERVED3 = 45,
    DTC_ID_SDCARD_RESERVED4 = 46,
    DTC_ID_SDCARD_RESERVED5 = 47,
    DTC_ID_SDCARD_RESERVED6 = 48,
    DTC_ID_SDCARD_RESERVED7 = 49,
    /// <summary>
    /// WLAN codes fill 50 to 59 with no separate reserved heading; 57 to 59 are placeholders.
    /// </summary>
    DTC_ID_NO_WLAN_PRESENT = 50,
    DTC_ID_NO_WLAN_FUNCTION = 51,
    DTC_ID_NO_AP_PRESENT = 52,
    DTC_ID_LOW_SIGNAL_STRENGTH = 53,
    DTC_ID_WLAN_GENERAL_ERROR = 54,
    DTC_ID_WLAN_AUTENTICATION_ERROR = 55,
    DTC_ID_WLAN_INIT = 56,
    DTC_ID_WLAN_RESERVED3 = 57,
    DTC_ID_WLAN_RESERVED4 = 58,
    DTC_ID_WLAN_RESERVED5 = 59,
    DTC_ID_SEC_AUTHENTICATION = 60,
    DTC_ID_SEC_ENCRYPTION = 61,
    DTC_ID_SEC_RESERVED1 = 62,
    DTC_ID_SEC_RESERVED2 = 63,
    DTC_ID_SEC_RESERVED3 = 64,
    DTC_ID_SEC_RESERVED4 = 65,
    /// <summary>
    /// TCP/IP takes 66 to 75, after the six security codes from 60 to 65.
    /// </summary>
    DTC_ID_TCPIP_OPEN_PORT = 66,
    DTC_ID_TCPIP_COLLISION = 67,
    DTC_ID_TCPIP_TIMEOUT = 68,
    DTC_ID_TCPIP_GENERAL_ERROR = 69,
    DTC_ID_TCPIP_RESERVED1 = 70,
    DTC_ID_TCPIP_RESERVED2 = 71,
    DTC_ID_TCPIP_RESERVED3 = 72,
    DTC_ID_TCPIP_RESERVED4 = 73,
    DTC_ID_TCPIP_RESERVED5 = 74,
    DTC_ID_TCPIP_RESERVED6 = 75,
    /// <summary>
    /// Vehicle bus errors take 76 to 79, and 80 is the last named fault before the general reserved
    /// run.
    /// </summary>
    DTC_ID_SAE_J1708_BUS_ERROR = 76,
    DTC_ID_ISO_9141_BUS_ERROR = 77,
    DTC_ID_ISO_9141_5V_BUS_ERROR = 78,
    DTC_ID_CAN_BUS_ERROR = 79,
    DTC_ID_WRONG_LOGIN = 80,
    DTC_ID_RESERVED1 = 81,
    DTC_ID_RESERVED2 = 82,
    DTC_ID_RESERVED3 = 83,
    DTC_ID_RESERVED4 = 84,
    DTC_ID_RESERVED5 = 85,
    DTC_ID_RESERVED6 = 86,
    DTC_ID_RESERVED7 = 87,
    DTC_ID_RESERVED8 = 88,
    DTC_ID_RESERVED9 = 89,
    /// <summary>
    /// One past the highest code, 89. A loop from 0 while below this value visits every member.
    /// </summary>
    _DTC_LAST_VALUE_ = 90
}
