/*
 * Describes one build component by module type, part number, revision and BuildId, with an
 * Exception slot alongside.
 */
using System;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public class BuildComponent : IBuildComponent
    {
        public Tea2PlusModuleType ModuleType { get; set; }
        public string PartNumber { get; set; }
        public string Revision { get; set; }
        public string BuildId { get; set; }
        public Exception Exception { get; set; }
    }
}
