using System;

namespace Torronix.ApciPlus.Tea2Plus.Entities
{
    /// <summary>
    /// A node Id in Tea2+.
    /// </summary>
    public struct Tea2PlusNodeId : ITea2PlusNodeId, Architecture.Entities.INodeId, ICloneable
    {  
        /// <summary>
        /// Create an instance of <see cref="Tea2PlusNodeId"/>
        /// </summary>
        /// <param name="physicalAddress">The physical address</param>
        public Tea2PlusNodeId(ushort physicalAddress)
        {
            this.PhysicalAddress = physicalAddress;
        }

        /// <summary>
        /// Gets the present physical address
        /// </summary>
        public ushort PhysicalAddress { get; }

        /// <summary>
        /// Implementation of <see cref="object.ToString" />
        /// </summary>
        public override string ToString()
        {
            // X2 is a minimum width: 0x40 gives "40(hex)" and 0x1234 gives "1234(hex)".
            return string.Format("{0:X2}(hex)", PhysicalAddress);
        }

        /// <summary>
        /// Returns a Hex string representation of this Id
        /// </summary>
        /// <returns></returns>
        internal string ToHexString()
        {
            // Same digits with a 0x prefix, for example "0x40".
            return string.Format("0x{0:X2}", PhysicalAddress);
        }

        /// <summary>
        /// Implementation of <see cref="object.Equals(object)" />
        /// </summary>
        public override bool Equals(object obj)
        {
            // Only a boxed Tea2PlusNodeId can be equal. Other INodeId implementations with the
            // same address never are.
            if (obj is Tea2PlusNodeId)
            {
                Tea2PlusNodeId other = (Tea2PlusNodeId)obj;
                return this.PhysicalAddress == other.PhysicalAddress;
            }
            return false;
        }

        /// <summary>
        /// Implementation of <see cref="object.GetHashCode" />
        /// </summary>
        public override int GetHashCode()
        {
            // The address widens to int, so distinct addresses always get distinct hashes.
            return PhysicalAddress;
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// A struct is already copied on assignment; this returns a fresh value with the same
        /// address.
        /// </summary>
        public Tea2PlusNodeId Clone()
        {
            return new Tea2PlusNodeId(PhysicalAddress);
        }
    }
}
