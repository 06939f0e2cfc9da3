/*
 * Names the axis an axis record describes: X, Y, Z or other.
 */
namespace Torronix.ApciPlus.Architecture.ValueRecord;

public enum AxisType
{
    X,
    Y,
    Z,
    Other
}
