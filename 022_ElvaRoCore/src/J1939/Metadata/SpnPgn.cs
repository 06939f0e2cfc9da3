/*
 * Describes where and how one SPN is encoded in a PGN payload, and which slot supplies its
 * scaling.
 */
using ElvaRo.Core.ValueObjects.ValueAggregate;

namespace ElvaRo.Core.J1939.Metadata
{
    public class SpnPgn
    {
        public int Pgn { get; set; }

        public int DefaultPriority { get; set; }

        public string SpPositionInPg { get; set; }

        /// <summary>
        /// These are 1-based positions: one byte for Byte, the first and last byte for Bytes, a
        /// byte and a bit for Bit and Bits, and a piece index or start byte for ASCII.
        /// </summary>
        public int[] ParameterPositions { get; set; }

        public int Spn { get; set; }

        public int ParameterLength { get; set; }

        public J1939ParameterConvertionType ParameterConvertionType { get; set; }

        public J1939ParameterType ParameterType { get; set; }

        /// <summary>
        /// An empty or whitespace value makes the converter return the raw payload as a blob.
        /// </summary>
        public string Scaling { get; set; }

        public int SlotIdentifier { get; set; }

        public double RangeMaximumValue { get; set; }
    }
}
