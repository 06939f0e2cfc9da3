/*
 * Bit flags for editability and visibility per tool. Bit 3 is unused, so the visible flags start
 * at 16.
 */
using System;

namespace ElvaRo.ApciPlus.Domain.Models.Iso15765;

[Serializable]
[Flags]
public enum PresentationFlags
{
    NoFlags = 0,
    OtDToolEditable = 1 << 0,
    DtRToolEditable = 1 << 1,
    PdToolEditable = 1 << 2,
    OtDToolVisible = 1 << 4,
    DtRToolVisible = 1 << 5,
    PdToolVisible = 1 << 6
}
