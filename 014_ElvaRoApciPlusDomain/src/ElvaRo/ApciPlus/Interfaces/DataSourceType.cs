/*
 * Bit flags for data source kinds that can be combined, e.g. Cached | Odx = 5.
 */
using System;

namespace ElvaRo.ApciPlus.Interfaces;

[Flags]
public enum DataSourceType
{
    Cached = 1 << 0,
    Memory = 1 << 1,
    Odx = 1 << 2,
}
