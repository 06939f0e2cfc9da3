/*
 * Holds PID and MID numbers as a Tea2 parameter filter, copies itself and renders itself as text.
 * The list constructor keeps the caller's lists, while Clone builds new ones so the copy shares no
 * list with the original.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Tea2Plus;

namespace Torronix.ApciPlus.Tea2
{
    public class PidFilter : ITea2ParameterFilter
    {
        public List<Int16> Pids { get; } = new List<Int16>();
        public List<Byte> Mids { get; } = new List<Byte>();



        public PidFilter() { }

        public PidFilter(List<Int16> pids, List<Byte> mids)
        {
            // The given lists are stored, not copied, so later changes by the caller show up in
            // this filter.
            Pids = pids;
            Mids = mids;
        }

        #region IFilter Members

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public object Clone()
        {
            // Copies both lists, so changing the clone leaves this instance unchanged.
            return new PidFilter(
                new List<Int16>(Pids),
                new List<Byte>(Mids));
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            if (Pids.Count > 0) {
                sb.Append("[Pids:");
                Boolean isFirst = true;
                foreach (Int16 pid in Pids) {
                    isFirst = AddCommaIfNeeded(sb, isFirst);
                    sb.Append(pid);
                }
                sb.Append(']');
            }

            if (Mids.Count > 0) {
                sb.Append("[Mids:");
                Boolean isFirst = true;
                foreach (Byte mid in Mids) {
                    isFirst = AddCommaIfNeeded(sb, isFirst);
                    sb.Append(mid);
                }
                sb.Append(']');
            }

            // Empty lists add nothing, so for a PidFilter, Pids {5, 7} with no Mids gives
            // PidFilter([Pids:5,7]), and two empty lists give PidFilter().
            return string.Format("{0}({1})", GetType().Name, sb);
        }

        /// <summary>
        /// Appends a comma before every item but the first. It returns false after the first call,
        /// so the caller feeds the flag back through its loop.
        /// </summary>
        private static Boolean AddCommaIfNeeded(StringBuilder builder, Boolean isFirst)
        {
            if (isFirst) {
                isFirst = false;
            } else {
                builder.Append(',');
            }
            return isFirst;
        }
        #endregion
    }
}
