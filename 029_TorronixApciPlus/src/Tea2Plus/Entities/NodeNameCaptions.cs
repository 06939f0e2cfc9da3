/*
 * Holds the caption and description texts for a node's family, type and position, or instead an
 * exception when they could not be obtained. Value equality and hashing cover the six texts but
 * not Exception. The internal setters let the library fill in values after construction.
 */
using System;

namespace Torronix.ApciPlus.Tea2Plus.Entities
{
    /// <summary>
    /// Provides captions and descriptions for <see cref="NodeName"/> objects.
    /// </summary>
    public class NodeNameCaptions
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NodeNameCaptions"/> class
        /// using the captions.
        /// </summary>
        public NodeNameCaptions(string familyCaption, string typeCaption, string positionCaption)
            : this(familyCaption, typeCaption, positionCaption,
                string.Empty, string.Empty, string.Empty)
        {
        }

        /// <summary>
        /// Leaves all six texts null, so ToString prints empty quotes.
        /// </summary>
        public NodeNameCaptions(Exception exception)
        {
            Exception = exception;
        }

        public NodeNameCaptions(string familyCaption, string typeCaption, string positionCaption,
            string familyDescription, string typeDescription, string positionDescription)
        {
            FamilyCaption = familyCaption;
            TypeCaption = typeCaption;
            PositionCaption = positionCaption;

            FamilyDescription = familyDescription;
            TypeDescription = typeDescription;
            PositionDescription = positionDescription;
        }

        /// <summary>
        /// Gets the family caption.
        /// </summary>
        public string FamilyCaption { get; internal set; }

        /// <summary>
        /// Gets the type caption.
        /// </summary>
        public string TypeCaption { get; internal set; }

        /// <summary>
        /// Gets the position caption.
        /// </summary>
        public string PositionCaption { get; internal set; }

        /// <summary>
        /// Gets the family description.
        /// </summary>
        public string FamilyDescription { get; internal set; }

        /// <summary>
        /// Gets the type description.
        /// </summary>
        public string TypeDescription { get; internal set; }

        /// <summary>
        /// Gets the position description.
        /// </summary>
        public string PositionDescription { get; internal set; }

        /// <summary>
        /// Not part of Equals or GetHashCode, so two error instances with null texts compare equal
        /// whatever their exceptions are.
        /// </summary>
        public Exception Exception { get; internal set; }

        /// <summary>
        /// Returns a string representation of this <see cref="NodeNameCaptions"/> object.
        /// </summary>
        public override string ToString()
        {
            // Prints only the three captions: family Bus, type Door and position Front give
            // ("Bus"."Door"."Front"). The descriptions are left out.
            return string.Format("(\"{0}\".\"{1}\".\"{2}\")", FamilyCaption, TypeCaption, PositionCaption);
        }

        public bool Equals(NodeNameCaptions other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // The two-argument Equals here is the static object.Equals, which treats two nulls as
            // equal and otherwise compares the strings by value.
            return Equals(other.FamilyCaption, FamilyCaption)
                   && Equals(other.TypeCaption, TypeCaption)
                   && Equals(other.PositionCaption, PositionCaption)
                   && Equals(other.FamilyDescription, FamilyDescription)
                   && Equals(other.TypeDescription, TypeDescription)
                   && Equals(other.PositionDescription, PositionDescription);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requires the exact runtime type, so an instance of a derived class never equals a
            // NodeNameCaptions.
            if (obj.GetType() != typeof (NodeNameCaptions))
            {
                return false;
            }

            return Equals((NodeNameCaptions) obj);
        }

        public override int GetHashCode()
        {
            // Combines the six text hashes by multiplying the running value by 397 and XOR-ing in
            // the next one, using 0 for null. Because the setters are internal, the hash changes
            // if the library updates a text after the object has been hashed.
            return ((((((((((FamilyCaption != null ? FamilyCaption.GetHashCode() : 0)*397) ^
                         (TypeCaption != null ? TypeCaption.GetHashCode() : 0))*397) ^
                       (PositionCaption != null ? PositionCaption.GetHashCode() : 0))*397) ^
                     (FamilyDescription != null ? FamilyDescription.GetHashCode() : 0))*397) ^
                   (TypeDescription != null ? TypeDescription.GetHashCode() : 0))*397) ^
                   (PositionDescription != null ? PositionDescription.GetHashCode() : 0);
        }
    }
}
