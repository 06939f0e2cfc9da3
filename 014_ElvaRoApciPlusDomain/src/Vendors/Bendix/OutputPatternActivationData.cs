/*
 * Holds a 7-byte output pattern: a 3-byte OutputSelection, a one-byte duration in steps of 0.025
 * and a second 3-byte OutputSelection at offset 4.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElvaRo.ApciPlus.Domain.Vendors.Bendix
{
    public class OutputPatternActivationData : ByteData
    {
        const int Length = 7;
        static readonly decimal DurationResolution = 0.025m;

        public OutputPatternActivationData(OutputSelection selection1, decimal durationTimeMs, OutputSelection selection2)
            : base(Length, ToByteArray(selection1, durationTimeMs, selection2))
        { }

        static byte[] ToByteArray(OutputSelection selection1, decimal durationTime, OutputSelection selection2)
        {
            var list = new List<byte>();
            list.AddRange(selection1.Bytes);
            list.Add(UnscaleFromMs(durationTime));
            list.AddRange(selection2.Bytes);
            return list.ToArray();
        }

        public OutputPatternActivationData(byte[] data)
            : base(Length, data)
        { }

        public OutputSelection Selection1 { get { return GetSelection(0); } }
        public OutputSelection Selection2 { get { return GetSelection(4); } }

        OutputSelection GetSelection(int index)
        {
           return new OutputSelection(this[index], this[index + 1], this[index + 2]);
        }

        public Decimal DurationTimeMs { get { return ScaleToMs(this[3]); } }

        decimal ScaleToMs(byte durationTime)
        {
            return durationTime * DurationResolution;
        }

        static byte UnscaleFromMs(decimal durationTimeMs)
        {
            // Decimal.Round rounds halves to even, so 0.0375 gives 2 steps. A duration above 6.375
            // (256 or more steps) or below zero makes the byte conversion throw OverflowException.
            return (byte)Decimal.Round(durationTimeMs / DurationResolution);
        }

        public override string ToString()
        {
            return $"{nameof(Selection1)}={Selection1}, {nameof(DurationTimeMs)}={DurationTimeMs}, {nameof(Selection2)}={Selection2} ({base.ToString()})";
        }
    }
}
