/*
 * Data source for node name captions, for one node name or as a dictionary covering many.
 */
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Tea2Plus;

public interface INodeNameCaptionSource : IDataSource
{
    Dictionary<NodeName, NodeNameCaptions> GetCaptions(IEnumerable<NodeName> nodeNames);
    NodeNameCaptions GetCaptions(NodeName nodeName);
}
