using System;
using System.Collections.Generic;

namespace Torronix.ApciPlus.Tea2.DataSource
{

    public class SidCaptionResults : CaptionResultsBase<Int16, string>
    {
        public SidCaptionResults(List<Exception> errors, Dictionary<Int16, string> captions) : base(errors, captions)
        {
        }

        public override IDictionary<Int16, string> Captions
        {
            get { return captions; }
        }
    }
}
