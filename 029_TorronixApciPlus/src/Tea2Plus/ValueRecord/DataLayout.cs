using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Tea2Plus.ValueRecord
{
    /// <summary>
    /// Represents a data layout for a specific data definition.
    /// </summary>
    public struct DataLayout
    {
        /// <summary>
        /// Static logger shared by all instances; the range checks in the constructor report
        /// through it.
        /// </summary>
        private static readonly BothLogs log = new(new DoubleLog(typeof(DataLayout)));

        /// <summary>
        /// Initializes a new instance of the <see cref="DataLayout"/> struct with the parameters specified.
        /// </summary>
        /// <param name="isBigEndian"><b>True</b> if it is big endian data layout.</param>
        /// <param name="alignment2"><i>Alignment2</i> bytes (valid range 0 &lt; alignment2 &lt;= 2).</param>
        /// <param name="alignment4"><i>Alignment4</i> bytes (valid range 0 &lt; alignment4 &lt;= 4).</param>
        /// <param name="alignment8"><i>Alignment8</i> bytes (valid range 0 &lt; alignment8 &lt;= 8).</param>
        /// <param name="structAlignment"><i>StructAlignment</i> bytes (valid range 0 &lt; structAlignment).</param>
        public DataLayout(bool isBigEndian, int alignment2, int alignment4, int alignment8, int structAlignment) : this()
        {
            // Check
            Check.InRange.Require(log, alignment2 > 0 && alignment2 <= 2, nameof(alignment2), alignment2, "valid range for alignment2: 0 < alignment2 <= 2");
            // Each alignment must lie between 1 and its type size, e.g. alignment4 accepts 1, 2, 3
            // or 4.
            Check.InRange.Require(log, alignment4 > 0 && alignment4 <= 4, nameof(alignment4), alignment4, "valid range for alignment8: 0 < alignment4 <= 4");
            Check.InRange.Require(log, alignment8 > 0 && alignment8 <= 8, nameof(alignment8), alignment8, "valid range for alignment8: 0 < alignment8 <= 8");

            // Initialize
            IsBigEndian = isBigEndian;
            // Only the three alignment values are range-checked above; structAlignment is stored
            // as given.
            Alignment2 = alignment2;
            Alignment4 = alignment4;
            Alignment8 = alignment8;
            StructAlignment = structAlignment;
        }

        /// <summary>
        /// Initializes a new instance of <see cref="DataLayout"/> struct with the parameters specified.
        /// It only specifies the Endian of the layout, the other parameters will have a value that equals one to ensure no alignment.
        /// </summary>
        /// <param name="isBigEndian"><b>True</b> if it is big endian data layout.</param>
        public DataLayout(bool isBigEndian) : this()
        {
            // Initialize
            IsBigEndian = isBigEndian;
            // An alignment of 1 lets every value start at any byte, so a layout built this way
            // never inserts padding.
            Alignment2 = 1;
            Alignment4 = 1;
            Alignment8 = 1;
            StructAlignment = 1;
        }

        /// <summary>
        /// Overloads the operator.
        /// </summary>
        /// <param name="dl1">A data layout.</param>
        /// <param name="dl2">Another data layout.</param>
        /// <returns>True if the data layouts are equal.</returns>
        public static bool operator ==(DataLayout dl1, DataLayout dl2)
        {
            // Equality covers all five fields, the same fields used by GetHashCode, so equal
            // layouts always hash equal.
            return (dl1.IsBigEndian == dl2.IsBigEndian
                && dl1.Alignment2 == dl2.Alignment2
                && dl1.Alignment4 == dl2.Alignment4
                && dl1.Alignment8 == dl2.Alignment8
                && dl1.StructAlignment == dl2.StructAlignment);
        }

        /// <summary>
        /// Overloads the operator.
        /// </summary>
        /// <param name="dl1">A data layout.</param>
        /// <param name="dl2">Another data layout.</param>
        /// <returns>True if the data layouts are not equal.</returns>
        public static bool operator !=(DataLayout dl1, DataLayout dl2)
        {
            return !(dl1 == dl2);
        }

        /// <summary>
        /// Indicates whether this instance and a specified object are equal.
        /// </summary>
        /// <param name="obj">Another object to compare to.</param>
        /// <returns> <b>True</b> if obj and this instance are the same type and represent the same value; otherwise, <b>False</b>.</returns>
        public override bool Equals(object obj)
        {
            // The pattern match returns false for null and for boxed values of any other type.
            return (obj is DataLayout dl) && (this == dl);
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>A 32-bit signed integer hash code.</returns>
        public override int GetHashCode()
        {
            // XOR of the field hashes; equal values cancel out. Example: new DataLayout(true)
            // gives 1^1^1^1^1 = 1 and new DataLayout(false) gives 0^1^1^1^1 = 0, so collisions are
            // common and Equals decides.
            return IsBigEndian.GetHashCode()
                   ^ Alignment2.GetHashCode()
                   ^ Alignment4.GetHashCode()
                   ^ Alignment8.GetHashCode()
                   ^ StructAlignment.GetHashCode();
        }

        /// <summary>
        /// Gets a <see cref="bool"/> that indicates if it is big endian.
        /// </summary>
        /// <value><b>True</b> if it is big endian, <b>false</b> otherwise.</value>
        public bool IsBigEndian { get; private set; }

        /// <summary>
        /// Gets the <i>Alignment2</i> number of bytes for the data layout.
        /// </summary>
        /// <value>the <i>Alignment2</i> number of bytes for the data layout.</value>
        public int Alignment2 { get; private set; }

        /// <summary>
        /// Gets the <i>Alignment4</i> number of bytes for the data layout.
        /// </summary>
        /// <value>the <i>Alignment4</i> number of bytes for the data layout.</value>
        public int Alignment4 { get; private set; }

        /// <summary>
        /// Gets the <i>Alignment8</i> number of bytes for the data layout.
        /// </summary>
        /// <value>the <i>Alignment8</i> number of bytes for the data layout.</value>
        public int Alignment8 { get; private set; }

        /// <summary>
        /// Gets the <i>StructAlignment</i> number of bytes for the data layout.
        /// </summary>
        /// <value>the <i>StructAlignment</i> number of bytes for the data layout.</value>
        public int StructAlignment { get; private set; }
    }
}
