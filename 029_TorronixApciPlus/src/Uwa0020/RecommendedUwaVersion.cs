/*
 * The versions are const, so callers embed them at compile time and must be rebuilt after a
 * change.
 */
namespace Torronix.ApciPlus.Uwa0020;

public static class RecommendedUwaVersion
{
    public const string FirmwareVersion = "1.27.7.0";
    public const string DllFileVersion = "2.6.7.0";
}
