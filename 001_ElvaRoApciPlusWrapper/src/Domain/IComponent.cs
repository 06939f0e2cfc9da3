/*
 * A Tea2 component: part number, issue, caption and a Tea2ModuleType, unlike the Tea2Plus
 * component types, plus an Exception.
 */
using System;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IComponent
    {
        string PartNumber { get; }
        string Issue { get; }
        Tea2ModuleType ModuleType { get; }
        string Caption { get; }
        Exception Exception { get; }
    }
}
