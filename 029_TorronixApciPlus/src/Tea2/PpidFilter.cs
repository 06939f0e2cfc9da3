using System.Collections.Generic;
using System.Text;

namespace Torronix.ApciPlus.Tea2 {

    /// <summary>
    /// Holds the PPIDs and MSW tuples a parameter filter selects; an empty list adds nothing to the
    /// text form.
    /// </summary>
    public class PpidFilter : ITea2ParameterFilter
    {
        public List<short> Ppids { get; } = new List<short>();
        public List<MidMswDst1Tuple> Msws { get; } = new List<MidMswDst1Tuple>();

        public PpidFilter()
        {
            // default constructor
        }

        /// <summary>
        /// The given lists are stored as they are, not copied, so later changes by the caller show
        /// through this filter.
        /// </summary>
        public PpidFilter(List<short> ppids, List<MidMswDst1Tuple> msws) {
            Ppids = ppids;
            Msws = msws;
        }

        /// <summary>
        /// Performs a deep clone of the instance, ensuring that changes made to the cloned object do not affect the original.
        /// </summary>
        /// <returns>A new <see cref="PpidFilter"/> instance that is a deep copy of the current instance.</returns>
        public object Clone()
        {
            // Both lists are copied, so adding or removing entries on the clone leaves this filter
            // untouched; the tuples themselves are shared, not copied.
            return new PpidFilter(new List<short>(Ppids), new List<MidMswDst1Tuple>(Msws));
        }

        /// <summary>
        /// Returns a string representation of the <see cref="PpidFilter"/> instance, including its class name and
        /// contained PPIDs and MSWs.
        /// </summary>
        /// <returns>A string that represents the current <see cref="PpidFilter"/> object.</returns>
        public override string ToString()
        {
            // Each non-empty list becomes one bracketed group, e.g. PPIDs 5 and 7 give
            // "PpidFilter([Ppids:5,7])"; with both lists empty the result is "PpidFilter()".
            var representation = new StringBuilder();
            if (Ppids.Count > 0)
            {
                representation.Append("[Ppids:");
                var isFirst = true;
                foreach (var ppid in Ppids)
                {
                    isFirst = AddCommaIfNeeded(representation, isFirst);
                    representation.Append(ppid);
                }
                representation.Append(']');
            }
            if (Msws.Count > 0)
            {
                representation.Append("[Msws:");
                var isFirst = true;
                foreach (var msw in Msws)
                {
                    isFirst = AddCommaIfNeeded(representation, isFirst);
                    representation.Append(msw);
                }
                representation.Append(']');
            }
            return $"{GetType().Name}({representation})";
        }

        /// <summary>
        /// Returns the new isFirst state: the first call writes nothing and returns false, and
        /// every later call writes a comma before the next item.
        /// </summary>
        private static bool AddCommaIfNeeded(StringBuilder builder, bool isFirst)
        {
            if (isFirst)
            {
                isFirst = false;
            }
            else
            {
                builder.Append(',');
            }
            return isFirst;
        }
    }
}
