/*
 * One hardware component: module type, part number, revision and serial number, plus an Exception
 * for that entry.
 */
using System;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IHardwareComponent
    {
        Tea2PlusModuleType ModuleType { get; }
        string PartNumber { get; }
        string Revision { get; }
        string SerialNumber { get; }
        Exception Exception { get; }
    }
}
