/*
 * Bundles several exceptions into one. Its message lists each inner message after an "Error(s):"
 * prefix, and the collection itself is kept in Errors.
 */
using System.Collections.Generic;
using System.Text;

namespace Torronix.ApciPlus.Error
{
    public class FillException : System.Exception
    {
        public FillException(IEnumerable<System.Exception> errors)
            : base(GetErrorMessages(errors))
        {
            Errors = errors;
        }

        private static string GetErrorMessages(IEnumerable<System.Exception> exceptions)
        {
            var builder = new StringBuilder();

            builder.Append("Error(s):");

            // Each message gets a leading space, so two errors "A" and "B" give "Error(s): A B".
            // An empty collection leaves just the prefix.
            foreach (var e in exceptions)
            {
                builder.AppendFormat(" {0}", e.Message);
            }

            return builder.ToString();
        }

        public IEnumerable<System.Exception> Errors
        {
            get;
            
        }
    }
}
