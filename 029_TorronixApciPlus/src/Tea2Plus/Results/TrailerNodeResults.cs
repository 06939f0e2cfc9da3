/*
 * Wraps a list of trailer nodes as results and exposes them through the trailer node interface
 * with an index and an enumerator, each item cast to ITrailerNode.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Results;
public class TrailerNodeResults : GenericResults<Tea2PlusTrailerNode>, ITrailerNodeResults
{
    private static readonly DoubleLog log = new DoubleLog(typeof(TrailerNodeResults));

    public TrailerNodeResults(IList<Tea2PlusTrailerNode> results) : base(results)
    {
    }

    ITrailerNode ITrailerNodeResults.this[int index] => list[index];

    IEnumerator<ITrailerNode> IEnumerable<ITrailerNode>.GetEnumerator()
    {
        return list.Cast<ITrailerNode>().GetEnumerator();
    }
}
