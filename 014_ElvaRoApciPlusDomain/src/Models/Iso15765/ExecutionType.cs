/*
 * Declares whether a routine runs synchronously or asynchronously.
 */
using System;

namespace ElvaRo.ApciPlus.Domain.Models.Iso15765;

[Serializable]
public enum ExecutionType
{
    Synchronous,
    Asynchronous
}
