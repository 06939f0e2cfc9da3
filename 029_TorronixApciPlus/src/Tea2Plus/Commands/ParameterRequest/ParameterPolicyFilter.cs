using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Tea2Plus.Commands.ParameterRequest
{
    /// <summary>
    /// A parameter filter based on ParameterPlicy
    /// </summary>
    public class ParameterPolicyFilter : ITea2PlusParameterFilter, ICloneable
    {
        /// <summary>
        /// Policies to use as the policy filter
        /// </summary>
        public List<ParameterPolicy> Policies { get; } = new List<ParameterPolicy>();

        /// <summary>
        /// Creates a new instance of ParamaterPolicyFilter
        /// </summary>
        public ParameterPolicyFilter()
        {}

        /// <summary>
        /// Creates a new instance of ParamaterPolicyFilter with a set of Policies
        /// </summary>
        public ParameterPolicyFilter(IEnumerable<ParameterPolicy> policies)
        {
            // The list is copied, not referenced; a null sequence throws.
            Policies.AddRange(policies);
        }
        object ICloneable.Clone()
        {
            return Clone();
        }

        public ParameterPolicyFilter Clone()
        {
            // Each policy is cloned, so changes to the copy do not reach the original's policies.
            return new ParameterPolicyFilter(Policies.Select(x => x.Clone()).ToArray());
        }

        public override string ToString()
        {
            var i = 0;
            var builder = new StringBuilder();
            // Brackets are only needed when OR joins several policies that contain commas.
            var multiplePolicies = Policies.Count > 1;
            foreach (var policy in Policies)
            {
                if (i++ > 0)
                {
                    builder.Append(" OR ");
                }
                var policyDescription = policy.ToString();
                // A comma-containing description becomes "[a,b]" so that "[a,b] OR c" reads
                // without ambiguity.
                if (multiplePolicies && policyDescription.Contains(','))
                {
                    builder.Append($"[{policyDescription}]");
                }
                else
                {
                    builder.Append(policyDescription);
                }
            }
            return $"{this.GetType().Name}({builder})";
        }
    }
}
