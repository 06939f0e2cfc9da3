using System.Text;

namespace Torronix.ApciPlus.Tea2
{
    /// <summary>
    /// A MID optionally combined with an MSW and a DST1.
    /// </summary>
    public class MidMswDst1Tuple : MidMswTuple
    {
        private MidMswDst1Tuple(MidMswDst1Tuple tuple) : base(tuple)
        {
            Dst1 = tuple.Dst1;
        }

        /// <summary>Creates a new instance with a MID only.</summary>
        public MidMswDst1Tuple(byte mid) : this(mid, null, null)
        {
        }

        /// <summary>Creates a new instance with a MID and an MSW.</summary>
        public MidMswDst1Tuple(byte mid, string msw) : this(mid, msw, null)
        {
        }

        /// <summary>Creates a new instance with a MID, an MSW and a DST1.</summary>
        public MidMswDst1Tuple(byte mid, string msw, string dst1) : base(mid, msw)
        {
            Dst1 = dst1;
        }

        public string Dst1 { get; set; }

        public override object Clone()
        {
            return new MidMswDst1Tuple(this);
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(Mid);
            if (Msw != null)
            {
                builder.Append(',');
                builder.Append(Msw);
            }
            if (Dst1 != null)
            {
                builder.Append(',');
                builder.Append(Dst1);
            }
            return builder.ToString();
        }

        /// <summary>
        /// The other object must also be a MidMswDst1Tuple. A plain MidMswTuple with the same MID
        /// and MSW is not equal, so this comparison is not symmetric with the base class.
        /// </summary>
        public override bool Equals(object obj)
        {
            MidMswDst1Tuple other = obj as MidMswDst1Tuple;
            return other != null && Equals(other);
        }

        public override bool Equals(MidMswTuple other)
        {
            return Equals(other as MidMswDst1Tuple);
        }

        /// <summary>
        /// The DST1 check follows the MSW rule: null equals only null. When other is null,
        /// CheckIfEqual returns false first, so other.Dst1 is never read.
        /// </summary>
        public bool Equals(MidMswDst1Tuple other)
        {
            if (!CheckIfEqual(other))
            {
                return false;
            }

            if (Dst1 != null)
            {
                return Dst1 == other.Dst1;
            }

            return other.Dst1 == null;
        }

        public override int GetHashCode()
        {
            // The DST1 hash is XORed onto the base hash. Equal tuples therefore always get equal
            // hashes.
            return base.GetHashCode() ^ (Dst1 == null ? 0 : Dst1.GetHashCode());
        }
    }
}
