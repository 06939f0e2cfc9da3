/*
 * Two values; Physical is zero, so it is the default when unset.
 */
namespace Torronix.ApciPlus.Utilities;

public enum TAType
{
    Physical = 0,
    Functional = 1,
}
