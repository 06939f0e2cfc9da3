/*
 * Holds a conversion outcome: the converted value, the decimal count adjusted for the target unit,
 * and that target unit, all fixed at construction.
 */
namespace Torronix.ApciPlus.Architecture.ValueRecord;

public class UnitConversionResult
{
    public UnitConversionResult(PrimitiveValue value, int numberOfDecimals, Unit unit)
    {
        Value = value;
        NumberOfDecimals = numberOfDecimals;
        Unit = unit;
    }

    public PrimitiveValue Value { get; private set; }

    public int NumberOfDecimals { get; private set; }

    public Unit Unit { get; private set; }
}
