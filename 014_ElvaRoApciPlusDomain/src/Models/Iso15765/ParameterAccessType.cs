/*
 * Bit flags for how a parameter can be reached; both bits set gives 3.
 */
using System;

namespace ElvaRo.ApciPlus.Domain.Models.Iso15765;

[Serializable]
[Flags]
public enum ParameterAccessType
{
    NoAccess = 0,
    AddressParameter = 1 << 0,
    DidParameter = 1 << 1
}
