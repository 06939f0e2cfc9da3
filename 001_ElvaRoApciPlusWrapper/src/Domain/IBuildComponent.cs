/*
 * One build component: module type, part number, revision and BuildId, plus an Exception for that
 * entry.
 */
using System;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IBuildComponent
    {
        Tea2PlusModuleType ModuleType { get; }
        string PartNumber { get; }
        string Revision { get; }
        string BuildId { get; }
        Exception Exception { get; }
    }
}
