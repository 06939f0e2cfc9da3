/*
 * Contract for a data source that converts values between units and lists units by quantity code,
 * by measurement locale or in full.
 */
using System.Collections.Generic;

namespace Torronix.ApciPlus.Tea2.DataSource;

public interface IUnitConversionDataSource : Architecture.IDataSource
{
    /// <summary>
    /// Returns both the converted value and the change in decimal count through out parameters.
    /// </summary>
    void ConvertToUnit(double value, byte quantityCode, byte unitCode, byte unitToCode, out double outValue,
        out short deltaNumberOfDecimals);

    List<Architecture.ValueRecord.Unit> GetUnitsForPhysicalDimension(byte quantityCode);

    List<Architecture.ValueRecord.Unit> GetAllUnits();

    List<Architecture.ValueRecord.Unit> GetAlternativeUnitsByMeasurementSystem(byte unitCode,
        byte quantityCode,
        string measurementLocaleCode);
}
