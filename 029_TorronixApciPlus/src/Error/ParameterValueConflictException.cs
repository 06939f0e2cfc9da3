/*
 * Reports nodes whose values for one parameter disagree. The parameter is named from the first
 * entry, and every node key is listed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Error
{
    public class ParameterValueConflictException : Exception
    {
        internal ParameterValueConflictException(IDictionary<INodeId, IParameter> nodeParameters) : base(GetMessage(nodeParameters))
        {
            NodeParameters = nodeParameters;
        }

        private static string GetMessage(IDictionary<INodeId, IParameter> nodeParameters)
        {
            var builder = new StringBuilder();
            // The dictionary needs at least one entry, because First throws on an empty one.
            builder.AppendFormat("Value conflict for parameter {0} on the following nodes:", nodeParameters.First().Value.Id);

            // The counter adds a comma after every key but the last, so nodes N1, N2 and N3 end
            // the text with "following nodes: N1, N2, N3".
            int i = 1;
            foreach (var nodeParameter in nodeParameters)
            {
                builder.AppendFormat(" {0}", nodeParameter.Key);
                if (i++ < nodeParameters.Count)
                {
                    builder.Append(',');
                }
            }
            return builder.ToString();
        }

        public IDictionary<INodeId, IParameter> NodeParameters { get; private set; }
    }
}
