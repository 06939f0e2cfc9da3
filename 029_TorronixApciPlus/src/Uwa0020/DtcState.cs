/*
 * Three states numbered 0 to 2; inactive is the default for unset fields.
 */
namespace Torronix.ApciPlus.Uwa0020;

public enum DtcState
{
    DTC_STATE_INACTIVE = 0,
    DTC_STATE_PENDING = 1,
    DTC_STATE_ACTIVE = 2
}
