/*
 * Describes one application component by module type, part number and revision, with an Exception
 * slot alongside.
 */
using System;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public class ApplicationComponent : IApplicationComponent
    {
        public Tea2PlusModuleType ModuleType  { get; set; }
        public string PartNumber  { get; set; }
        public string Revision { get; set; }
        public Exception Exception  { get; set; }
    }
}
