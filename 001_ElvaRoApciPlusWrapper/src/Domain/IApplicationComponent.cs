/*
 * One application component: module type, part number and revision, plus an Exception for that
 * entry.
 */
using System;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IApplicationComponent
    {
        Tea2PlusModuleType ModuleType { get; }
        string PartNumber { get; }
        string Revision { get; }
        Exception Exception { get; }
    }
}
