/*
 * Looks up part number captions one at a time, or in a batch whose results also report errors.
 */
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture;

namespace Torronix.ApciPlus.Tea2
{
    public interface IPartCaptionResults : ICanHaveErrors
    {
        IDictionary<string, string> Captions { get; }
    }

    public interface IPartnumberCaptionDataSource
    {
        IPartCaptionResults GetPartCaptions(IList<string> partNumbers);
        string GetPartCaption(string partNumber);
    }
}
