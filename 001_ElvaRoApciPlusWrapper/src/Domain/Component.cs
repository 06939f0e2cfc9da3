/*
 * Describes one Tea2 module component by part number, issue, module type and caption, with an
 * Exception slot.
 */
using System;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public class Component : IComponent
    {
        public string PartNumber { get; set; }

        public string Issue { get; set; }

        public Tea2ModuleType ModuleType { get; set; }

        public string Caption { get; set; }

        public Exception Exception { get; set; }
    }
}
