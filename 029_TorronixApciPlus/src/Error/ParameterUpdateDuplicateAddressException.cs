/*
 * Reports two parameters sharing a memory range in one node. Codes "P1" and "P2" with node "N"
 * give "The parameter P1 has the same memory range as P2 in node N." All three strings are also
 * kept.
 */
using System;

namespace Torronix.ApciPlus.Error
{
    public class ParameterUpdateDuplicateAddressException : Exception
    {
        public ParameterUpdateDuplicateAddressException(string pCode1, string pCode2, string node)
            : base(string.Format("The parameter {0} has the same memory range as {1} in node {2}.",
                                pCode1,
                                pCode2,
                                node))
        {
            ParameterCode1 = pCode1;
            ParameterCode2 = pCode2;
            Node = node;
        }

        public string ParameterCode1 { get; private set; }
        public string ParameterCode2 { get; private set; }
        public string Node { get; private set; }
    }
}
