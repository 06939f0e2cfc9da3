/*
 * Holds parameter couplings whose parent ids link them into a tree rooted at parent id 0, and
 * renders that tree as a boolean expression string. Siblings are joined with ||, and each child
 * subtree is joined to its parent with &&.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torronix.ApciPlus.Tea2
{
    internal class Coupling
    {
        internal int couplingId;
        internal int couplingParentId;
        internal double coupledValue;
        internal BinaryOperator bOperator;
        internal string coupledParameterCode;

        internal Coupling(int couplingId, int couplingParentId, double coupledValue, BinaryOperator bOperator, string coupledParameterCode)
        {
            this.couplingId = couplingId;
            this.couplingParentId = couplingParentId;
            this.coupledValue = coupledValue;
            this.bOperator = bOperator;
            this.coupledParameterCode = coupledParameterCode;
        }

        internal static string ConvertToString(List<Coupling> couplings)
        {
            return GetSubSet(couplings, 0);
        }

        /// <summary>
        /// Example: A(id 1, parent 0, "P1" == 5), B(id 2, parent 1, "P2", non-Equal, 3) and C(id 3,
        /// parent 0, "P3" == 7) give "(P1 == 5 &amp;&amp; (P2 != 3)) || P3 == 7". A coupling whose
        /// parent chain never reaches 0 is left out, and an id with no children yields "". The
        /// value is formatted with double.ToString, so the current culture applies.
        /// </summary>
        private static string GetSubSet(List<Coupling> couplings, int currentId)
        {
            var subSet = couplings.Where(c => c.couplingParentId == currentId);
            var count = subSet.Count();
            var co = 1;
            var result = "";

            if (count == 0)
            {
                return "";
            }

            foreach (var coupling in subSet)
            {
                var recurse = GetSubSet(couplings, coupling.couplingId);
                // Any operator other than Equal is rendered as " != ".
                result += (recurse == "" ? "" : "(") + coupling.coupledParameterCode + (coupling.bOperator == BinaryOperator.Equal ? " == " : " != ") + coupling.coupledValue.ToString() + (recurse != "" ? " && (" + recurse + "))" : "") + (co < count ? " || " : "");
                co++;
            }
            return result;
        }
    }
}
