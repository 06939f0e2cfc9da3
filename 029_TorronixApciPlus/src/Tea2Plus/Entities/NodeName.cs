using System;

namespace Torronix.ApciPlus.Tea2Plus.Entities
{
    /// <summary>
    /// Represents the identity of a unique TEA2Plus device.
    /// <para>
    /// A <see cref="NodeName"/> object contains the family, type and position of a device.<br/>
    /// A <see cref="NodeName"/> object is stored in the persistent memory of a device
    /// and defines it identity.
    /// </para>
    /// </summary>
    public class NodeName
    {
        private const int Length = 8;

        /// <summary>
        /// Initializes a new instance of the <see cref="NodeName"/> class with no data.
        /// </summary>
        public NodeName()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NodeName"/> class with data.
        /// </summary>
        internal NodeName(byte[] messageData, ref int index)
        {
            // The checks run in this order so that indexing below can read all 8 bytes. Only 6 of
            // them are decoded; the last 2 are skipped by the index advance.
            if (messageData == null || messageData.Length == 0)
            {
                throw new ArgumentException("Can't create NodeName whithout data.", "messageData");
            }

            if (index >= messageData.Length)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            if (index + Length > messageData.Length)
            {
                throw new ArgumentException("Data is too short to be interpreted as a NodeName.", "messageData");
            }

            // Each field is a big-endian 16-bit value; for example, bytes 0x01 0x02 give 258.
            NodeFamily = (ushort) ((messageData[index] << 8) + messageData[1 + index]);
            NodeType = (ushort) ((messageData[2 + index] << 8) + messageData[3 + index]);
            NodePosition = (ushort) ((messageData[4 + index] << 8) + messageData[5 + index]);
            // The caller's index moves past the full 8-byte record, so the following field can be
            // parsed from the same buffer.
            index = index + Length;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NodeName"/> class
        /// using the family, type and position.
        /// </summary>
        public NodeName(ushort family, ushort type, ushort position)
        {
            NodeFamily = family;
            NodeType = type;
            NodePosition = position;
        }

        /// <summary>
        /// Position defaults to 0.
        /// </summary>
        public NodeName(ushort family, ushort type)
            : this(family, type, 0)
        {
        }

        /// <summary>
        /// A shallow copy constructor - create a new instance of <see cref="NodeName"/> with
        /// the same values as the existing one.
        /// </summary>
        public NodeName(NodeName other)
        {
            NodeFamily = other.NodeFamily;
            NodeType = other.NodeType;
            NodePosition = other.NodePosition;
        }

        /// <summary>
        /// Gets or sets the node family.
        /// </summary>
        public ushort NodeFamily { get; set; }

        /// <summary>
        /// Gets or sets the node type.
        /// </summary>
        public ushort NodeType { get; set; }

        /// <summary>
        /// Gets or sets the node position.
        /// </summary>
        public ushort NodePosition { get; set; }

        /// <summary>
        /// Returns a string representation of this <see cref="NodeName"/> object.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}.{1}.{2}", NodeFamily, NodeType, NodePosition);
        }

        /// <summary>
        /// Determines whether the specified object is equal to this one.
        /// </summary>
        public override bool Equals(object obj)
        {
            NodeName nodeName = obj as NodeName;
            return Equals(nodeName);
        }

        /// <summary>
        /// Determines whether the specified <see cref="NodeName"/> object is equal
        /// to this one.
        /// </summary>
        public bool Equals(NodeName other)
        {
            if (other == null)
            {
                return false;
            }

            return NodeFamily == other.NodeFamily
                   && NodePosition == other.NodePosition
                   && NodeType == other.NodeType;
        }

        /// <summary>
        /// Determines whether the specified <see cref="NodeName"/> object is equal
        /// to this one.
        /// </summary>
        /// <param name="nodeName"> Node name to compare with. In format: "[NodeFamily].[NodeType]", or
        /// "[NodeFamily].[NodeType].[NodePosition]". </param>
        public bool Equals(string nodeName)
        {
            // The two-part form ignores NodePosition, so "1.2" matches 1.2.7. Null input throws
            // NullReferenceException, and a non-numeric or out-of-range part makes ushort.Parse
            // throw.
            var nodeNameComponents = nodeName.Split('.');
            if (nodeNameComponents.Length == 2)
            {
                var nodeFamily = ushort.Parse(nodeNameComponents[0]);
                var nodeType = ushort.Parse(nodeNameComponents[1]);
                return ((nodeFamily == NodeFamily) && (nodeType == NodeType));
            }
            else if (nodeNameComponents.Length == 3)
            {
                var nodeFamily = ushort.Parse(nodeNameComponents[0]);
                var nodeType = ushort.Parse(nodeNameComponents[1]);
                var nodePosition = ushort.Parse(nodeNameComponents[2]);
                return ((nodeFamily == NodeFamily) && (nodeType == NodeType) && (nodePosition == NodePosition));
            }
            else
            {
                throw new FormatException("Illegal number of dots.");
            }
        }

        /// <summary>
        /// Returns a hash code of this kind: Hash = Family + Type.
        /// Two <see cref="NodeName"/> objects with the same <see cref="NodeFamily"/>
        /// and the same <see cref="NodeType"/> will return the same hash code.
        /// </summary>
        public override int GetHashCode()
        {
            // NodePosition is left out, which is consistent with Equals because it only makes the
            // hash coarser. For example, family 3 and type 2 give 3 + (2 << 16) = 131075.
            return NodeFamily + (NodeType << 16);
        }

        /// <summary>
        /// Create a new <see cref="NodeName"/> object from this one.
        /// <para>
        /// The clone and this one can be compared with Equals(),
        /// but can't be compared with ReferenceEquals()!
        /// </para>
        /// </summary>
        public NodeName Clone()
        {
            return new NodeName(this);
        }
    }
}
