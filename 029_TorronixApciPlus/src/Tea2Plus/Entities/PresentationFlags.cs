/*
 * Flags for which tool may edit or see a value: edit flags use 0x1-0x4, visible flags use
 * 0x10-0x40.
 */
using System;

namespace Torronix.ApciPlus.Tea2Plus.Entities;

[Flags]
public enum PresentationFlags
{
    NoFlags = 0,
    OtDToolEditable = 0x0001,
    DtRToolEditable = 0x0002,
    PDToolEditable = 0x0004,
    OtDToolVisible = 0x0010,
    DtRToolVisible = 0x0020,
    PDToolVisible = 0x0040
}
