/*
 * Compares doubles in two ways. One rounds both values to a number of significant figures and
 * checks that the rounded values match. The other measures the distance between their IEEE 754 bit
 * patterns in units in the last place (ULPs) and accepts a gap up to a tolerance.
 */
using System;

namespace Torronix.ApciPlus.Utilities
{
    public class FloatingPointComparer
    {
        readonly long tolerance;

        public const int Float64Tolerance = 2;           // As regards double, 2 ULPs has been found to be a good tolerance (but not for all cases)
        public const int Float32Tolerance = 29;          // As regards float, the precision is assessed at 5 bits, i.e. 2^5-1 = 31 ULPs, so in order to avoid spurious failing the tolerance is set to 31-2 = 29

        public FloatingPointComparer(int toleranceBits)
        {
            // The tolerance is 2^toleranceBits ULPs. For example, passing Float64Tolerance (2)
            // allows a gap of 4.
            tolerance = 1 << toleranceBits;
        }

        public static double RoundToSignificantFigures(double num, int significantFigures)
        {
            // Only zero has a magnitude below Double.Epsilon, the smallest positive double, so
            // this branch keeps Log10 from being called with 0.
            if (Math.Abs(num) < Double.Epsilon)
            {
                return 0;
            }

            double absNum = Math.Abs(num);
            double log10 = Math.Log10(absNum);
            double ceilLog10 = Math.Ceiling(log10);
            // Example: 123.456 to 4 figures gives log10 ≈ 2.09, ceiling 3, scale 1 and factor 10.
            // Rounding 1234.56 gives 1235, and dividing by 10 gives 123.5.
            int scale = significantFigures - (int)ceilLog10;
            double factor = Math.Pow(10, scale);
            double result = (long)Math.Round(num * factor) / factor;

            return result;
        }

        public static bool Approximates(double value1, double value2)
        {
            return Approximates(value1, value2, 15);
        }

        public static bool Approximates(double value1, double value2, int significantFigs)
        {
            double lValue1 = RoundToSignificantFigures(value1, significantFigs);
            double lValue2 = RoundToSignificantFigures(value2, significantFigs);
            // After rounding, the Epsilon test accepts only rounded values that are equal or
            // differ by less than the smallest positive double.
            return Math.Abs(lValue1 - lValue2) < Double.Epsilon;
        }

        public bool AreEqualWithinTolerance(double value1, double value2)
        {
            long lValue1 = BitConverter.DoubleToInt64Bits(value1);
            long lValue2 = BitConverter.DoubleToInt64Bits(value2);

            // Bit patterns of negative doubles run opposite to their values. Subtracting from
            // Int64.MinValue makes the order continuous across zero. Example: -0.0 has bits
            // Int64.MinValue, which maps to 0, the same as +0.0.
            if (lValue1 < 0)
            {
                lValue1 = TransformToTwoComplement(lValue1);
            }
            if (lValue2 < 0)
            {
                lValue2 = TransformToTwoComplement(lValue2);
            }
            if (Math.Abs(lValue1 - lValue2) <= tolerance)
            {
                return true;
            }
            return false;
        }

        private static long TransformToTwoComplement(long lValue1)
        {
            return Int64.MinValue - lValue1;
        }
    }
}
