/*
 * Holds a byte MID and an optional MSW string, and keeps copying, cloning, equality and hashing
 * consistent with each other. Two tuples are equal when their MIDs match and their MSWs are either
 * both null or equal strings.
 */
using System;
using System.Text;

namespace Torronix.ApciPlus.Tea2
{
    /// <summary>
    /// A MID optionally combined with an MSW.
    /// </summary>
    public class MidMswTuple : ICloneable
    {
        /// <summary>Creates a copy of another tuple.</summary>
        public MidMswTuple(MidMswTuple tuple)
        {
            Mid = tuple.Mid;
            Msw = tuple.Msw;
        }

        /// <summary>Creates a new instance with a MID only.</summary>
        public MidMswTuple(byte mid) : this(mid, null)
        {
        }

        /// <summary>Creates a new instance with a MID and an MSW.</summary>
        public MidMswTuple(byte mid, string msw)
        {
            Msw = msw;
            Mid = mid;
        }

        public string Msw { get; set; }

        public byte Mid { get; set; }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            // For example, a Mid of 12 with an Msw of "AB" gives "12,AB", and a Mid of 12 with a
            // null Msw gives "12".
            builder.Append(String.Format("{0}", Mid));
            if (Msw != null)
            {
                builder.Append(',');
                builder.Append(Msw);
            }
            return builder.ToString();
        }

        public virtual object Clone()
        {
            return new MidMswTuple(this);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as MidMswTuple);
        }

        public virtual bool Equals(MidMswTuple other)
        {
            return CheckIfEqual(other);
        }

        /// <summary>
        /// This is internal so that MidMswDst1Tuple can reuse the MID and MSW comparison before it
        /// compares its own Dst1.
        /// </summary>
        internal bool CheckIfEqual(MidMswTuple other)
        {
            if (other == null)
            {
                return false;
            }

            if (Mid != other.Mid)
            {
                return false;
            }

            // A null Msw matches only another null Msw. Otherwise the string == operator compares
            // the text by value.
            if (Msw != null)
            {
                return Msw == other.Msw;
            }

            return other.Msw == null;
        }

        public override int GetHashCode()
        {
            // A null Msw adds 0 to the XOR, so tuples that Equals treats as equal also produce the
            // same hash.
            return Mid.GetHashCode() ^ (Msw == null ? 0 : Msw.GetHashCode());
        }
    }
}
