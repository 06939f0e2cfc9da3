using System;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    struct DidItem : IComparable<DidItem>, IEquatable<DidItem>
    {
        public DidItem(ushort did, int size) : this()
        {
            Did = did;
            Size = size;
        }

        public ushort Did { get; private set; }
        public int Size { get; private set; }

        /// <summary>
        /// Negative when this item is larger, which puts larger sizes first.
        /// </summary>
        public int CompareTo(DidItem other)
        {
            // Sort in descending length order. This will result in more tasks being combined into
            // one and thus fewer 15765 messages being used. (Probably faster.)
            int ret = other.Size.CompareTo(Size);
            if (ret == 0)
            {
                // Same length. Then sort by did value. So many diagnostics will use consecutive dids.
                // ECU:s are often optimized to handle consecutive dids faster.
                ret = Did.CompareTo(other.Did);
            }
            return ret;
        }

        /// <summary>
        /// Only the identifier counts, so Contains ignores size. GetHashCode matches this.
        /// </summary>
        public bool Equals(DidItem other)
        {
            return Did == other.Did;
        }

        public override bool Equals(object? obj)
        {
            if(obj is DidItem)
            {
                DidItem item = (DidItem)obj;
                return Equals(item);
            }
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return Did;
        }
    }
}
