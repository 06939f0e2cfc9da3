using Torronix.ApciPlus.Architecture.ValueRecord;

namespace Torronix.ApciPlus.Tea2Plus.ValueRecord
{
    /// <summary>
    /// Represents a field member of a struct record.
    /// </summary>
    /// <remarks>StructMemberRecord realizes value-type semantics by overloading Equals etc.</remarks>
    internal class StructMemberRecord : IStructMemberRecord
    {
        /// <summary>
        /// Caption takes no part in Equals or GetHashCode; members differing only in caption
        /// compare equal.
        /// </summary>
        internal TextPropertyValue caption;

        /// <summary>
        /// Explicit interface member exposes the interface type while internal code keeps the
        /// concrete Tea2PlusValueRecord.
        /// </summary>
        IValueRecord IStructMemberRecord.ValueRecord => ValueRecord;
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        internal Tea2PlusValueRecord ValueRecord { get; set; }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        public string Identifier { get; internal set; }

        /// <summary>
        /// Gets the caption.
        /// </summary>
        public string Caption => caption.ToString();

        /// <summary>
        /// Initializes a new instance of the <see cref="StructMemberRecord"/> class.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="identifier">The identifier.</param>
        /// <param name="caption">The caption.</param>
        internal StructMemberRecord(Tea2PlusValueRecord value, string identifier, TextPropertyValue caption)
        {
            ValueRecord = value;
            Identifier = identifier;
            this.caption = caption;
        }

        /// <summary>
        /// Returns a value indicating whether this instance is equal to a specified object.
        /// </summary>
        /// <param name="obj">An object to compare with this instance.</param>
        /// <returns>
        ///   <see langword="true" /> if <paramref name="obj" /> is not <see langword="null" /> and has the same value as this instance; otherwise, <see langword="false" />.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Also yields null for non-StructMemberRecord objects, so those compare unequal.
            var other = obj as StructMemberRecord;
            if (other == null)
            {
                return false;
            }
            // Identifier and ValueRecord must be non-null here, or a NullReferenceException is
            // thrown.
            return Identifier.Equals(other.Identifier) && ValueRecord.Equals(other.ValueRecord);
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>
        /// A 32-bit signed integer hash code.
        /// </returns>
        public override int GetHashCode()
        {
            // Hashes exactly the fields Equals compares, keeping equal members on equal hashes.
            int hash = 0;
            hash ^= Identifier.GetHashCode();
            hash ^= ValueRecord.GetHashCode();
            return hash;
        }
    }
}
