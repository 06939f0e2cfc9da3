/*
 * Extension helpers that turn objects and string sequences into log text. MaybeNull gives "none"
 * for a null object. Format joins the items with ", " and wraps them in start and end markers.
 * FormatWithCount puts the item count and a caption in front of that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Torronix.ApciPlus.Utilities
{
    internal static class ApiLogger
    {
        public static string MaybeNull(this object item)
        {
            return item != null ? item.ToString() : "none";
        }

        public static string Format(this IEnumerable<string> strings, string start, string end)
        {
            StringBuilder builder = new StringBuilder();
            int count = 0;
            foreach (string s in strings)
            {
                // The start marker goes only before the first item; each later item is preceded by
                // ", " instead.
                builder.Append((count++ == 0) ? start : ", ");
                builder.Append(s);
            }
            // An empty sequence yields an empty string, with neither the start nor the end marker.
            if (builder.Length > 0)
                builder.Append(end);
            return builder.ToString();
        }

        public static string Format(this IEnumerable<string> strings) { return Format(strings, "", ""); }

        public static string FormatWithCount(string caption, IEnumerable<string> strings)
        {
            // Example: caption "items" with "a", "b" and "c" gives "3 items [a, b, c]"; an empty
            // sequence gives "0 items " with no brackets.
            return String.Format("{0} {1}{2}", strings.Count(), caption, Format(strings, " [", "]"));
        }
    }
}
