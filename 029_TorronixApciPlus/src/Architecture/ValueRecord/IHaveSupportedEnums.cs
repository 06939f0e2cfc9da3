/*
 * Maps a string key to a list of supported enum strings, and also exposes node names.
 */
using System.Collections.Generic;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    internal interface IHaveSupportedEnums
    {
        Dictionary<string, List<string>> SupportedEnums { get; }
        List<NodeName> NodeTypesAndNodePositions { get; }
        NodeName NodeName { get; }
    }
}
