/*
 * Presents one adapter diagnostic trouble code record by wrapping an internal FaultData value. The
 * identifier, state and counters are read straight from the wrapped value. Description maps the
 * identifier through a large switch to fixed user-facing text, and reserved codes in each category
 * share one message. Nothing is cached, so every property reflects what the wrapped value holds
 * when it is read.
 */
using System;

namespace Torronix.ApciPlus.Uwa0020
{
    public class UwaFaultData
    {
        /// <summary>
        /// The wrapped record is set once in the constructor and never replaced, and every public
        /// property reads from it.
        /// </summary>
        private readonly FaultData faultData;

        /// <summary>
        /// Because the constructor is internal, instances come only from within this assembly, and
        /// the record is stored as given without validation.
        /// </summary>
        internal UwaFaultData(FaultData faultData)
        {
            this.faultData = faultData;
        }

        /// <summary>
        /// Returns the raw identifier, even for values where Description would throw.
        /// </summary>
        public DtcId Id => faultData.id;

        /// <summary>
        /// This is recomputed on every read through GetDescription, so reading it for an identifier
        /// the switch does not list throws rather than returning a fallback.
        /// </summary>
        public string Description => GetDescription(faultData.id);

        /// <summary>
        /// Each known identifier maps to a fixed English sentence. Specific faults get their own
        /// advice, while each reserved slot falls through to a category-wide message pointing to
        /// support. The two boundary markers return "Start" and "End" instead of a fault text. A
        /// DtcId member with no case here reaches the default branch and throws.
        /// </summary>
        private string GetDescription(DtcId id)
        {
            switch (id)
            {
                // This is the lower boundary marker of the identifier range, not a real fault, so
                // it gets a placeholder word rather than advice.
                case DtcId._DTC_FIRST_: return "Start";
                // Flash, RAM and peripheral access failures each name the failing part and all end
                // with the same repair advice.
                case DtcId.DTC_ID_APPL_FLASH_FAULT: return "Application flash area fault. Send your adapter to be repaired.";
                case DtcId.DTC_ID_BOOT_FLASH_FAULT: return "Bootstrap flash area fault. Send your adapter to be repaired.";
                case DtcId.DTC_ID_PARAM_FLASH_FAULT: return "Parameter flash area fault. Send your adapter to be repaired.";
                case DtcId.DTC_ID_PARAM_FLASH_WORN_OUT: return "Parameter flash area worn-out. Send your adapter to be repaired.";
                case DtcId.DTC_ID_INT_RAM_FAULT: return "Internal RAM fault. Send your adapter to be repaired.";
                case DtcId.DTC_ID_EXT_RAM_FAULT: return "External RAM fault. Send your adapter to be repaired.";
                case DtcId.DTC_ID_USB_HW: return "There is some problem accessing the USB chip. Send your adapter to be repaired.";
                case DtcId.DTC_ID_TEMP_SENSOR: return "There is some problem accessing the temp sensor. Send your adapter to be repaired.";
                case DtcId.DTC_ID_SDIO_HW: return "There is some problem accessing the SDIO serial bus. Send your adapter to be repaired.";
                case DtcId.DTC_ID_SPI_HW: return "There is some problem accessing the SPI bus serial bus. Send your adapter to be repaired.";
                case DtcId.DTC_ID_SPURIOUS_IRQ_RESET: return "There is some problem in the CPU. Send your adapter to be repaired.";
                // An address fault and the seven hardware reserved slots all fall through to the
                // generic hardware repair message.
                case DtcId.DTC_ID_ADDRESS_FAULT:
                case DtcId.DTC_ID_HW_RESERVED1:
                case DtcId.DTC_ID_HW_RESERVED2:
                case DtcId.DTC_ID_HW_RESERVED3:
                case DtcId.DTC_ID_HW_RESERVED4:
                case DtcId.DTC_ID_HW_RESERVED5:
                case DtcId.DTC_ID_HW_RESERVED6:
                case DtcId.DTC_ID_HW_RESERVED7: return "There is some problem with the HW. Send your adapter to be repaired.";
                // Power and temperature codes tell the user to fix supply or ambient conditions
                // first; only power-fail also suggests repair if the supply is fine.
                case DtcId.DTC_ID_POWER_FAIL: return "There is a power fail, detected in the adapter. Check the voltage supply to the adapter first. If supply OK send your adapter to be repaired.";
                case DtcId.DTC_ID_LOW_SUPPLY_VOLTAGE: return "Supply-voltage is too low. Check the voltages supply to the adapter.";
                case DtcId.DTC_ID_HIGH_SUPPLY_VOLTAGE: return "Supply-voltage is too high. Check the voltages supply to the adapter.";
                case DtcId.DTC_ID_LOW_TEMP: return "Temperature is too low. Warm up the adapter and try again";
                case DtcId.DTC_ID_HIGH_TEMP: return "Temperature is too high. Cool the adapter and try again";
                // The two shutdown codes describe what happened at a critical temperature instead
                // of giving a user action.
                case DtcId.DTC_ID_TEMP_LOADS_SHUTDOWN: return "The temperature was measured above the critical limit for when we decide to shut down all loads (WLAN, external USB Host).";
                case DtcId.DTC_ID_TEMP_LIMIT_SHUTDOWN: return "The temperature was measured above the critical limit for when we decide " +
                                                                     "to end any session and save skin.";
                case DtcId.DTC_ID_ENVIRONMENT_RESERVED1:
                case DtcId.DTC_ID_ENVIRONMENT_RESERVED2:
                case DtcId.DTC_ID_ENVIRONMENT_RESERVED3: return "There is some problem with the adapter environment. Consult the support for further information";

                // The surge and unsupported-device codes distinguish host ports 1 and 2, and the
                // two timeout texts quote a one-second limit.
                case DtcId.DTC_ID_NO_USB_POWER: return "No USB supply current available";
                case DtcId.DTC_ID_POWER_SURGE_1: return "Power surge on USB host port #1. The USB device that is inserted in host port #1 draws to much current and is powered down.";
                case DtcId.DTC_ID_POWER_SURGE_2: return "Power surge on USB host port #2. The USB device that is inserted in host port #2 draws to much current and is powered down.";
                case DtcId.DTC_ID_UNSUPP_USB_DEVICE_1: return "Unsupported USB device in host port #1. The USB device that is inserted in host port #1 is not supported by this firmware. Change firmware or see if you may get a device that is supported.";
                case DtcId.DTC_ID_UNSUPP_USB_DEVICE_2: return "Unsupported USB device in host port #2. The USB device that is inserted in host port #2 is not supported by this firmware. Change firmware or see if you may get a device that is supported.";
                case DtcId.DTC_ID_HOST_TIMEOUT_TX: return "The USB Host timed out during wait of TX transaction. A TX transaction timeed out (1s) elapsed with no event received from the HC.";
                case DtcId.DTC_ID_HOST_TIMEOUT_RX: return "The USB Host timed out during wait of RX transaction. A RX transaction timeed out (1s) elapsed with no event received from the HC.";
                case DtcId.DTC_ID_USB_COMMUNICATION_ERR: return "There is some problem with the USB connections. USB Host was not able to communicate with the attached device.";
                case DtcId.DTC_ID_USB_RESERVED4:
                case DtcId.DTC_ID_USB_RESERVED5: return "There is some problem with the USB connections. Consult the support for further information";

                // The three specific SD card codes advise changing or emptying the card, and seven
                // reserved slots share the support message.
                case DtcId.DTC_ID_UNSUPP_SDCARD: return "Unsupported SD card. Change the SD card.";
                case DtcId.DTC_ID_ACCESS_SDCARD: return "Error accessing SD card. There is a problem reading or writing the SD card. Change SD card.";
                case DtcId.DTC_ID_FULL_SDCARD: return "SD card is FULL. Empty the SD card or exchange to am other SD Card.";
                case DtcId.DTC_ID_SDCARD_RESERVED1:
                case DtcId.DTC_ID_SDCARD_RESERVED2:
                case DtcId.DTC_ID_SDCARD_RESERVED3:
                case DtcId.DTC_ID_SDCARD_RESERVED4:
                case DtcId.DTC_ID_SDCARD_RESERVED5:
                case DtcId.DTC_ID_SDCARD_RESERVED6:
                case DtcId.DTC_ID_SDCARD_RESERVED7: return "There is some problem with the SDCard. Consult the support for further information";

                // These codes cover a missing card, a missing access point, weak signal, handler
                // errors, authentication and initialization; three reserved slots share a handler
                // message.
                case DtcId.DTC_ID_NO_WLAN_PRESENT: return "There is no Wlan card present. Insert a WLAN card into any  host port.";
                case DtcId.DTC_ID_NO_WLAN_FUNCTION: return "The Wlan card is not working correctly. Change the WLAN card";
                case DtcId.DTC_ID_NO_AP_PRESENT: return "There where no access point reachable. Move the adapter to where it is better reception.";
                case DtcId.DTC_ID_LOW_SIGNAL_STRENGTH: return "Wlan signal strength is too low. Move the adapter to where it is better reception.";
                case DtcId.DTC_ID_WLAN_GENERAL_ERROR: return "An error was detected by the Wlan handler. Restart the adapter.";
                case DtcId.DTC_ID_WLAN_AUTENTICATION_ERROR: return "An error was detected during authentication to the network. Consult the configuration " +
                                                                        " and verify correct parameter setup for current network.";
                case DtcId.DTC_ID_WLAN_INIT: return "There was a problem when initializing the WLAN function";
                case DtcId.DTC_ID_WLAN_RESERVED3:
                case DtcId.DTC_ID_WLAN_RESERVED4:
                case DtcId.DTC_ID_WLAN_RESERVED5: return "An error was detected by the Wlan handler. Consult the support for further information";

                // Security codes point the user at the authentication or encryption method and
                // keys; four reserved slots share one support message.
                case DtcId.DTC_ID_SEC_AUTHENTICATION: return "There was a problem during the authentication process. Check the authentication method and involved security keys.";
                case DtcId.DTC_ID_SEC_ENCRYPTION: return "There was a problem during the encryption process. Check the encryption method and involved security keys.";
                case DtcId.DTC_ID_SEC_RESERVED1:
                case DtcId.DTC_ID_SEC_RESERVED2:
                case DtcId.DTC_ID_SEC_RESERVED3:
                case DtcId.DTC_ID_SEC_RESERVED4: return "There was a problem with the security manager. Consult the support for further information.";

                // Only the timeout text in this group tells the user to continue normal use; the
                // others advise a restart, a different number or support.
                case DtcId.DTC_ID_TCPIP_OPEN_PORT: return "There was a problem when accessing the TCPIP port. The port may already been opened for transfer. Restart the adapter.";
                case DtcId.DTC_ID_TCPIP_COLLISION: return "There is a TCPIP collision on the network. Change the TCPIP number to avoid the collision.";
                case DtcId.DTC_ID_TCPIP_TIMEOUT: return "Timeout occurred during wait for a TCPIP package. Communication has been lost. This DTC is just for tracing problems. Continue normal usage of the adapter.";
                case DtcId.DTC_ID_TCPIP_GENERAL_ERROR: return "There was a error reported from the TCPIP stack. Restart the adapter";
                case DtcId.DTC_ID_TCPIP_RESERVED1:
                case DtcId.DTC_ID_TCPIP_RESERVED2:
                case DtcId.DTC_ID_TCPIP_RESERVED3:
                case DtcId.DTC_ID_TCPIP_RESERVED4:
                case DtcId.DTC_ID_TCPIP_RESERVED5:
                case DtcId.DTC_ID_TCPIP_RESERVED6: return "There is a problem related to the TCPIP stack. Consult the support for further information";

                // The SAE J1708, ISO 9141, ISO 9141 5 V and CAN bus errors, plus wrong login, get
                // short texts with no advice; nine reserved slots share a general message.
                case DtcId.DTC_ID_SAE_J1708_BUS_ERROR: return "There is some trouble with the SAE J1708 communication";
                case DtcId.DTC_ID_ISO_9141_BUS_ERROR: return "There is some trouble with the ISO 9141 communication";
                case DtcId.DTC_ID_ISO_9141_5V_BUS_ERROR: return "There is some trouble with the ISO 9141 5Volt communication";
                case DtcId.DTC_ID_CAN_BUS_ERROR: return "There is some trouble with the CAN communication";
                case DtcId.DTC_ID_WRONG_LOGIN: return "Wrong login.";
                case DtcId.DTC_ID_RESERVED1:
                case DtcId.DTC_ID_RESERVED2:
                case DtcId.DTC_ID_RESERVED3:
                case DtcId.DTC_ID_RESERVED4:
                case DtcId.DTC_ID_RESERVED5:
                case DtcId.DTC_ID_RESERVED6:
                case DtcId.DTC_ID_RESERVED7:
                case DtcId.DTC_ID_RESERVED8:
                case DtcId.DTC_ID_RESERVED9: return "There is a general fault. Consult the support for further information.";
                // This is the upper boundary marker, paired with "Start" above.
                case DtcId._DTC_LAST_VALUE_: return "End";
                // Any value without a case, such as an integer cast to DtcId that names no member,
                // throws ArgumentOutOfRangeException carrying the value's name or number.
                default: throw new ArgumentOutOfRangeException(string.Format("{0} is not supported.", id));
            }
        }

        /// <summary>
        /// State and the three counters pass through from the record without interpretation or
        /// range checks.
        /// </summary>
        public DtcState State => faultData.state;
        public byte ActiveCount => faultData.activeCount;
        public byte PendingCount => faultData.pendingCounter;
        public byte MinPendingCount => faultData.minPendingCount;
        /// <summary>
        /// Each read builds a new FreezeData wrapper, so two reads give distinct objects; compare
        /// property values, not references. LastFreezeData works the same way.
        /// </summary>
        public FreezeData FirstFreezeData => new FreezeData(faultData.first);
        public FreezeData LastFreezeData => new FreezeData(faultData.last);
    }
}
