/*
 * Status codes of a firmware update. 0x00 to 0x06 report success or progress, while codes from
 * 0x80 upward, which have the high bit set, report busy, rejection or failure.
 */
namespace Torronix.ApciPlus.Uwa0020;

public enum FirmwareUpgradeStatus
{
    PROG_RESULT_OK = 0x00,
    PROG_RESULT_DOWNLOADING = 0x01,
    PROG_RESULT_ERASING = 0x02,
    PROG_RESULT_PROGRAMMING = 0x03,
    PROG_RESULT_USER_ABORT = 0x04,
    PROG_RESULT_ERASE_OK = 0x05,
    PROG_RESULT_WRITE_OK = 0x06,
    /// <summary>
    /// A test such as (value &amp; 0x80) != 0 separates this and every later code from the progress
    /// codes above.
    /// </summary>
    PROG_RESULT_BUSY = 0x80,
    PROG_RESULT_WRONG_KEY = 0x81,
    PROG_RESULT_WRONG_AREA = 0x82,
    PROG_RESULT_NOT_DOWNLOADING = 0x83,
    PROG_RESULT_NO_SPACE = 0x84,
    PROG_RESULT_TOO_LARGE_PACKET = 0x85,
    PROG_RESULT_ERASE_FAULT = 0x86,
    PROG_RESULT_WRITE_FAULT = 0x87,
    PROG_RESULT_WRONG_PACKETTYPE = 0x88,
    PROG_RESULT_CRC_FAULT = 0x89,
    PROG_RESULT_COM_TIMEOUT = 0x8A,
    PROG_RESULT_FAILURE = 0x8B,
    PROG_RESULT_INCOMPATIBLE_FIRMWARE = 0x8C,
    PROG_RESULT_BLOCKED = 0xFF
}
