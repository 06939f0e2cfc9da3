/*
 * Reports that MSW-specific data for a parameter code is missing. The MSWs are listed in the
 * message, and the sequence and code are kept as properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Torronix.ApciPlus.Error
{
    public class ParameterBindingMissingException : Exception
    {
        /// <summary>
        /// The msws sequence is copied to an array once for the message, so a null sequence throws
        /// here. Msws keeps the original sequence, not the array.
        /// </summary>
        internal ParameterBindingMissingException(IEnumerable<string> msws, string parameterCode) : base(GetMessage(msws.ToArray(), parameterCode))
        {
            Msws = msws;
            ParameterCode = parameterCode;
        }

        private static string GetMessage(string[] msws, string parameterCode)
        {
            var builder = new StringBuilder();
            builder.AppendFormat("MSW specific information for parameter {0} not found in database.", parameterCode);

            builder.Append("MSW(s): ");
            // Separators go only between entries, so ["A", "B", "C"] becomes "A, B, C". An empty
            // list adds nothing after the label.
            for (int i = 0; i < msws.Count(); i++)
            {
                builder.Append(msws[i]);

                if (i < msws.Count() - 1)
                    builder.Append(", ");
            }

            return builder.ToString();
        }

        public IEnumerable<string> Msws { get; private set; }

        public string ParameterCode { get; private set; }
    }
}
