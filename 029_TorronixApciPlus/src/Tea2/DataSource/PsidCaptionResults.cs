/*
 * Caption result for Int16 PSID codes. Captions returns the stored dictionary, not a copy.
 */
using System;
using System.Collections.Generic;

namespace Torronix.ApciPlus.Tea2.DataSource
{

    public class PsidCaptionResults : CaptionResultsBase<Int16, string>
    {
        public PsidCaptionResults(List<Exception> errors, Dictionary<Int16, string> captions) : base(errors, captions)
        {
        }

        public override IDictionary<Int16, string> Captions
        {
            get { return captions; }
        }
    }
}
