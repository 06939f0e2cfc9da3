/*
 * Bit flags for data sources with no zero member, so Cached | Odx gives 5.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

[Flags]
public enum DataSourceType
{
    Cached = 1 << 0, // 1,
    Memory = 1 << 1, // 2,
    Odx = 1 << 2 // 4
}
