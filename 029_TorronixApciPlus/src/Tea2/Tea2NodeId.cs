/*
 * An immutable value-type key for a TEA2 node that holds only the one-byte MID. A default instance
 * has MID 0, and Clone returns a new key with the same MID.
 */
using System;
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Tea2
{
    public struct Tea2NodeId : INodeId, ICloneable
    {
        public Tea2NodeId(byte mid)
            : this()
        {
            this.Mid = mid;
        }

        public byte Mid
        {
            get;
        }

        public override string ToString()
        {
            return Mid.ToString();
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        public Tea2NodeId Clone()
        {
            return new Tea2NodeId(Mid);
        }
    }
}
