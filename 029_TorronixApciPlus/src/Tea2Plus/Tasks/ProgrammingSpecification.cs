/*
 * Holds the programming package to apply for each node, keyed by the node it targets.
 */
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture.Commands.SoftwareDownload;
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    internal class ProgrammingSpecification
    {
        public IDictionary<INode, IProgrammingPackage> Packages { get; set; }
    }
}
