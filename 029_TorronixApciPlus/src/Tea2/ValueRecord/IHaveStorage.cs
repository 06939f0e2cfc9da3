/*
 * Exposes the backing doubles as an array and replaces them through SetValue.
 */
namespace Torronix.ApciPlus.Tea2.ValueRecord;

internal interface IHaveStorage
{
    double[] DataArray { get; }
    void SetValue(double[] values);
}
