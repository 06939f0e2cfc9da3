/*
 * Caption result keyed by a byte FMI code. Captions hands back the stored dictionary itself, so
 * edits through it change the shared instance.
 */
using System;
using System.Collections.Generic;

namespace Torronix.ApciPlus.Tea2.DataSource
{
    public class FmiCaptionResults : CaptionResultsBase<byte, string>
    {
        public FmiCaptionResults(List<Exception> errors, Dictionary<byte, string> captions) : base(errors, captions)
        {
        }

        public override IDictionary<byte, string> Captions
        {
            get { return captions; }
        }
    }
}
