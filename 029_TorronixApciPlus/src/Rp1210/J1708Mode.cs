/*
 * Raw is zero, so an unset mode is Raw.
 */
namespace Torronix.ApciPlus.Rp1210
{
    public enum J1708Mode { Raw, Converted }
}
