/*
 * Gathers negative responses from several nodes into one exception. Code in this assembly adds
 * entries to the internal list after construction, and both Message and NegativeResponses read
 * that list at access time.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Error
{
    public class Iso14229NegativeResponseExceptions : Exception
    {
        internal List<Iso14229NegativeResponseException> negativeResponse;

        internal Iso14229NegativeResponseExceptions()
        {
            negativeResponse = new List<Iso14229NegativeResponseException>();
        }

        public override string Message
        {
            get
            {
                // Zero entries give a fixed text, and one entry passes its message through
                // unchanged. Two or more hand every message to FormattedArray with a quoted item
                // format and a ", " separator.
                if (negativeResponse.Count == 0)
                    return "No negative responses.";

                if (negativeResponse.Count == 1)
                    return negativeResponse.Single().Message;

                return "Multiple negative responses: " + new FormattedArray<string>("\"{0}\"", ", ", negativeResponse.Select(n => n.Message).ToArray());
            }
        }

        /// <summary>
        /// List of negative responses sent from different nodes, in parallel, who all responded with a N.R.C.
        /// </summary>
        public ReadOnlyCollection<Iso14229NegativeResponseException> NegativeResponses 
        {
            get
            {
                // AsReadOnly wraps the live list rather than copying it, so entries added later
                // are visible through the returned collection.
                return negativeResponse.AsReadOnly();
            }
        }
    }
}
