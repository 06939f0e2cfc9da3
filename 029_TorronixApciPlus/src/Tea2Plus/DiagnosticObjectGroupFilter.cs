/*
 * Parameter filter made of an inclusive group collection and an optional exclusive one. Cloning
 * copies both collections. ToString prints only the collections that are present and non-empty.
 */
using System;
using System.Text;
using Torronix.ApciPlus.Tea2Plus.Commands.ParameterRequest;

namespace Torronix.ApciPlus.Tea2Plus
{
    public class DiagnosticObjectGroupFilter : ITea2PlusParameterFilter
    {
        public DiagnosticObjectGroupFilter(DiagnosticObjectGroupCollection inclusive) 
            : this(inclusive, null)
        {}

        public DiagnosticObjectGroupFilter(DiagnosticObjectGroupCollection inclusive, DiagnosticObjectGroupCollection exclusive)
        {
            Inclusive = inclusive;
            Exclusive = exclusive;
        }

        public DiagnosticObjectGroupCollection Inclusive { get; private set; }

        public DiagnosticObjectGroupCollection Exclusive { get; private set; }

        object ICloneable.Clone()
        {
            return Clone();
        }

        public DiagnosticObjectGroupFilter Clone()
        {
            // The null-conditional calls keep an absent collection null in the copy instead of
            // throwing.
            return new DiagnosticObjectGroupFilter(Inclusive?.Clone(), Exclusive?.Clone());
        }

        /// <summary>
        /// With inclusive groups A and B and no exclusive groups the result is
        /// "DiagnosticObjectGroupFilter(Inclusive[A,B])". With both empty it is
        /// "DiagnosticObjectGroupFilter()". The comma appears only when both parts are printed.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            if (Inclusive != null && Inclusive.Count > 0)
            {
                sb.Append("Inclusive[");
                sb.Append(Inclusive);
                sb.Append(']');
            }
            if (Exclusive != null && Exclusive.Count > 0)
            {
                if (sb.Length > 0)
                {
                    sb.Append(',');
                }
                sb.Append("Exclusive[");
                sb.Append(Exclusive);
                sb.Append(']');
            }
            return string.Format("{0}({1})", GetType().Name, sb);
        }
    }
}
