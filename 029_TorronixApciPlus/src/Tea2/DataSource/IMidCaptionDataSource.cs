/*
 * Batch caption lookup for MID and product id arguments; the results carry errors alongside the
 * caption dictionary.
 */
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture;

namespace Torronix.ApciPlus.Tea2.DataSource
{
    public interface IMidCaptionResults : ICanHaveErrors
    {
        IDictionary<MidProductIdCaptionArgument, string> Captions { get; }
    }

    public interface IMidCaptionDataSource
    {
        IMidCaptionResults GetMidCaptions(IList<MidProductIdCaptionArgument> mids);
    }
}
