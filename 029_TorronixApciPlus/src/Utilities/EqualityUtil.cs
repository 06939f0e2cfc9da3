namespace Torronix.ApciPlus.Utilities;

/// <summary>
/// Tolerant comparisons of floating point values, used where a value is divided by.
/// </summary>
public static class EqualityUtil
{
    /// <summary>
    /// Magnitudes below this are taken as zero.
    /// </summary>
    private const double ZeroTolerance = 1e-12;

    /// <summary>
    /// True when the value is so close to zero that dividing by it is meaningless.
    /// </summary>
    public static bool IsRegardedAsZero(double value) => Math.Abs(value) < ZeroTolerance;

    /// <summary>
    /// True when 1 / value can be taken, i.e. the value is not regarded as zero.
    /// </summary>
    public static bool CanBeInverted(double value) => !IsRegardedAsZero(value);
}
