/*
 * Declares the read, write or read-write access of a parameter.
 */
using System;

namespace ElvaRo.ApciPlus.Domain.Models.Iso15765;

[Serializable]
public enum AccessModeType
{
    ReadOnly,
    WriteOnly,
    ReadWrite
}
