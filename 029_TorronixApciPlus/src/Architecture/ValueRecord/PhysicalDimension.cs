using System;
using System.Runtime.Serialization;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;

namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    /// <summary>
    /// Implementation of IPhysicalDimension for both Tea2 and Tea2+
    /// </summary>
    [DataContract(Namespace = "Torronix.ApciPlus.Architecture.ValueRecord.UnitTests", Name = "PhysicalDimension", IsReference = true)]
    public class PhysicalDimension : IEquatable<PhysicalDimension>
    {
        /// <summary>
        /// Internal member.
        /// </summary> 
        [DataMember]
        internal TextPropertyValue caption;

        /// <summary>
        /// Instantiates a new instance that is not an apcidb quantity.
        /// </summary>
        public PhysicalDimension(string id, TextPropertyValue caption): this(id, caption, false)
        {
           
        }

        /// <summary>
        /// Instantiates a new instance.
        /// </summary>
        public PhysicalDimension(string id, TextPropertyValue caption, bool isApcidbQuantity)
        {
            // Id has no public setter, so it is fixed here for the lifetime of the object. Equality and
            // hashing rely on that.
            this.Id = id;
            this.caption = caption;
            this.IsApcidbQuantity = isApcidbQuantity; 
        }

        /// <summary>
        /// Gets the caption
        /// </summary>
        public string Caption
        {
            get
            {
                // Explicit conversion of the stored caption to a string.
                return (string)this.caption;
            }
        }

        /// <summary>
        /// Gets the id
        /// </summary>
        [DataMember]
        public string Id { get; private set; }
               
        ///<summary>
        /// Gets or sets a value indicating whether the physical dimension associated with this Unit is a valid apcidb quantity
        /// </summary>
        [DataMember]
        public bool IsApcidbQuantity { get; set; }

        /// <summary>
        /// Tests if an other PhysicalDimension is equals to this.
        /// </summary>
        /// <param name="other">Another PhysicalDimension</param>
        /// <returns>True if the two objects are equal.</returns>
        public bool Equals(PhysicalDimension other)
        {
            // Equality is by Id only: caption and IsApcidbQuantity are ignored.
            return other != null && this.Id == other.Id;
        }

        /// <summary>
        /// Tests is an other object is equal to this instance.
        /// </summary>
        /// <param name="obj">Another object</param>
        /// <returns>True if the objects are equals, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            PhysicalDimension that = obj as PhysicalDimension;
            // Any object that is not a PhysicalDimension, including null, is unequal.
            return that != null && Equals(that);
        }

        /// <summary>
        /// Gets the hash code for this instance.
        /// </summary>
        /// <returns>The hash code of the Id.</returns>
        public override int GetHashCode()
        {
            // Hashes Id only, matching Equals. Hashing fails if Id is null.
            return Id.GetHashCode();
        }

        /// <summary>
        /// Converts the object to it's string representation
        /// </summary>
        /// <returns>The caption.</returns>
        public override string ToString()
        {
            return this.Caption;
        }
    }
}
