/*
 * Two node roles; master is zero and the default value.
 */
namespace Torronix.ApciPlus.Uwa0020;

public enum UwaNodeType
{
    NODE_TYPE_MASTER = 0,
    NODE_TYPE_STATION = 1
}
