using System;

namespace Torronix.ApciPlus.Utilities;

internal static class MinMaxValidator
{
    // Is notification different by 0.0001 percent compared to the values of MinValue and Maximum value
    private const double Tolerance = 0.000001;

    internal static bool IsLessThanMin(double value, double min)
    {
        // Counts as below min only if value/min differs from 1 by at least Tolerance; e.g.
        // 99.99995 against 100 is not reported.
        return value < min && (Math.Abs(Math.Abs(value/ min) - 1) >= Tolerance);
    }

    internal static bool IsGreaterThanMax(double value, double max)
    {
        return value > max && (Math.Abs(Math.Abs(value / max) - 1) >= Tolerance);
    }
}
