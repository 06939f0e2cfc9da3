/*
 * Gives names to numeric result codes so that a status number can be compared and logged by name.
 * Zero is the only success value and every failure is 128 or above. The numbers are set by hand
 * and have gaps, so they are not a continuous range.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public enum ErrorCodes
    {
        /// <summary>
        /// This is the only success value, so any nonzero code counts as a failure within this
        /// enum.
        /// </summary>
        NO_ERROR = 0,
        /// <summary>
        /// The first failure block runs without gaps from 128 to 162. Casting any number from 1 to
        /// 127 gives a value for which Enum.IsDefined is false, and ToString prints that value as a
        /// bare number.
        /// </summary>
        ERR_DLL_NOT_INITIALIZED = 128,
        ERR_INVALID_CLIENT_ID = 129,
        ERR_CLIENT_ALREADY_CONNECTED = 130,
        ERR_CLIENT_AREA_FULL = 131,
        ERR_FREE_MEMORY = 132,
        ERR_NOT_ENOUGH_MEMORY = 133,
        ERR_INVALID_DEVICE = 134,
        ERR_DEVICE_IN_USE = 135,
        ERR_INVALID_PROTOCOL = 136,
        ERR_TX_QUEUE_FULL = 137,
        ERR_TX_QUEUE_CORRUPT = 138,
        ERR_RX_QUEUE_FULL = 139,
        ERR_RX_QUEUE_CORRUPT = 140,
        ERR_MESSAGE_TOO_LONG = 141,
        ERR_HARDWARE_NOT_RESPONDING = 142,
        ERR_COMMAND_NOT_SUPPORTED = 143,
        ERR_INVALID_COMMAND = 144,
        ERR_TXMESSAGE_STATUS = 145,
        ERR_ADDRESS_CLAIM_FAILED = 146,
        ERR_CANNOT_SET_PRIORITY = 147,
        ERR_CLIENT_DISCONNECTED = 148,
        ERR_CONNECT_NOT_ALLOWED = 149,
        ERR_CHANGE_MODE_FAILED = 150,
        ERR_BUS_OFF = 151,
        ERR_COULD_NOT_TX_ADDRESS_CLAIMED = 152,
        ERR_ADDRESS_LOST = 153,
        ERR_CODE_NOT_FOUND = 154,
        ERR_BLOCK_NOT_ALLOWED = 155,
        ERR_MULTIPLE_CLIENTS_CONNECTED = 156,
        ERR_ADDRESS_NEVER_CLAIMED = 157,
        ERR_WINDOW_HANDLE_REQUIRED = 158,
        ERR_MESSAGE_NOT_SENT = 159,
        ERR_MAX_NOTIFY_EXCEEDED = 160,
        ERR_MAX_FILTERS_EXCEEDED = 161,
        ERR_HARDWARE_STATUS_CHANGE = 162,
        /// <summary>
        /// A second block starts here after a gap from 163 to 193. Later numbers also skip values
        /// such as 203, 212, 214 to 219, 221, 223 and 228 to 229, so a loop or range check over
        /// codes cannot assume they are contiguous.
        /// </summary>
        ERR_WRONG_KEY = 194,
        ERR_NEWER_FIRMWARE_EXIST = 195,
        ERR_INCOMPATIBLE_FIRMWARE = 196,
        ERR_ISO9141_WRONG_KEYWORD = 197,
        ERR_LOST_COMMUNICATION_WITH_ECU = 198,
        ERR_WZC = 199,
        ERR_WLAN = 200,
        ERR_TCPIP = 201,
        ERR_INI_FILE_NOT_IN_WIN_DIR = 202,
        ERR_INI_SECTION_NOT_FOUND = 204,
        ERR_INI_KEY_NOT_FOUND = 205,
        ERR_INVALID_KEY_STRING = 206,
        ERR_DEVICE_NOT_SUPPORTED = 207,
        ERR_INVALID_PORT_PARAM = 208,
        ERR_KEY_OFF = 209,
        ERR_TCP_TIMEOUT = 210,
        ERR_TCP_SETUP = 211,
        ERR_COMMAND_TIMED_OUT = 213,
        ERR_OS_NOT_SUPPORTED = 220,
        ERR_COMMAND_QUEUE_IS_FULL = 222,
        ERR_CANNOT_SET_CAN_BAUDRATE = 224,
        ERR_CANNOT_CLAIM_BROADCAST_ADDRESS = 225,
        ERR_OUT_OF_ADDRESS_RESOURCES = 226,
        ERR_ADDRESS_RELEASE_FAILED = 227,
        ERR_COMM_DEVICE_IN_USE = 230,
        /// <summary>
        /// The numbers jump from 230 to 441 here. Give every new member an explicit value, because
        /// an implicit one takes the previous value plus one. For example, an unnumbered member
        /// added after 453 would become 454 and repeat ERR_CAN_BAUD_SET_NONSTANDARD.
        /// </summary>
        ERR_DATA_LINK_CONFLICT = 441,
        ERR_ADAPTER_NOT_RESPONDING = 453,
        ERR_CAN_BAUD_SET_NONSTANDARD = 454,
        ERR_MULTIPLE_CONNECTIONS_NOT_ALLOWED_NOW = 455,
        ERR_J1708_BAUD_SET_NONSTANDARD = 456,
        ERR_J1939_BAUD_SET_NONSTANDARD = 457,
        ERR_ISO15765_BAUD_SET_NONSTANDARD = 458,
        ERR_TRANSMISSION_ABORTED = 493,
        ERR_NOT_SUPPORTED_YET = 494,
        ERR_FAILURE = 495,
        ERR_INVALID_PARAMETERS = 496,
        ERR_CONNECTION_BUSY = 497,
        ERR_COM_PORT_UNAVAILABLE = 499,
        ERR_MODULE_INITIALIZATION_ERROR = 500,
        ERR_INCOMPATIBLE_WLAN_DRIVER = 501,
        ERR_ADAPTER_BUSY = 502,
        ERR_CHECKSUM_ERROR = 503,
        ERR_NEEDS_VEHIC_POWER = 504,
        ERR_COMMAND_ABORTED = 505,
        ERR_COMMAND_DELAYED_REPLY = 506,
        ERR_PIN_SELECTION_ERROR = 507,
        ERR_PIN_SELECTION_IN_USE_ERROR = 508,
        ERR_PIN_SELECTION_FORMAT_ERROR = 509,
        ERR_INVALID_IOCTL_ID = 600,
        ERR_NULL_PARAMETER = 601,
        ERR_HARDWARE_NOT_SUPPORTED = 602,
        ERR_TCP_NOT_CONNECTED = 720,
    }
}
