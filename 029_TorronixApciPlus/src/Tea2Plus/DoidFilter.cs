/*
 * Immutable fault filter that pairs a DOID string with a failure type byte. Clone builds a new
 * value from the same two fields, which gives the same result as plain struct copying.
 */
using System;
using Torronix.ApciPlus.Architecture.Commands.Fault;

namespace Torronix.ApciPlus.Tea2Plus
{
    public struct DoidFilter : IFaultFilter, ICloneable
    {
        public DoidFilter(string doid, byte failureTypeByte)
        {
            Doid = doid;
            FailureTypeByte = failureTypeByte;
        }

        public string Doid { get; }

        public byte FailureTypeByte { get; }

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        public DoidFilter Clone()
        {
            return new DoidFilter(Doid, FailureTypeByte);
        }
    }
}
