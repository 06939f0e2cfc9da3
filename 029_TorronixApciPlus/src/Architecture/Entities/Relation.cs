using System;

namespace Torronix.ApciPlus.Architecture.Entities
{
    [Serializable]
    public class Relation
    {
        /// <summary>
        /// Greater and Less hold parameter codes. Two relations are equal only when both codes
        /// match in the same order.
        /// </summary>
        public readonly string Greater;
        public readonly string Less;
        
        public Relation(string greater, string less)
        {
            Greater = greater;
            Less = less;
        }

        /// <summary>
        /// Determines whether another object is equal to this instance.
        /// </summary>
        /// <param name="obj">The object to compare with the current instance.</param>
        /// <returns>
        /// true if the specified object is equal to the current object; otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Requires the exact same runtime type, so a subclass instance never equals a base
            // instance.
            if (obj == null || (GetType() != obj.GetType()))
            {
                return false;
            }

            Relation? param = obj as Relation;
            if (param == null)
            {
                return false;
            }

            // Throws NullReferenceException when this instance's codes are null.
            return this.Less.Equals(param.Less) && this.Greater.Equals(param.Greater);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        /// <exception cref="T:System.NullReferenceException">
        /// The Less or Greater property is null.
        /// </exception>
        public override int GetHashCode()
        {
            // XOR is symmetric, so (a, b) and (b, a) get the same hash without being equal. A
            // relation with equal codes hashes to 0.
            return Less.GetHashCode() ^ Greater.GetHashCode();
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Prints the smaller code first, for example "p1 < p2" for Relation("p2", "p1").
            return string.Format("{0} < {1}", Less, Greater);
        }
    }
}
