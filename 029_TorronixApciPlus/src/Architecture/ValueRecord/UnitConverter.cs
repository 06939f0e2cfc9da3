using System.Collections.Generic;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2.DataSource;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Architecture.ValueRecord;

/// <summary>
/// Converts values between units of one physical dimension and caches every unit it looks up, keyed
/// by dimension id and then unit id.
/// </summary>
public class UnitConverter
{
    /// <summary>
    /// Filled only by GetAndCacheUnit; a unit looked up twice is overwritten with the fresh
    /// instance.
    /// </summary>
    private readonly Dictionary<string, Dictionary<string, Unit>> unitsPerDimension = new Dictionary<string, Dictionary<string, Unit>>();
    private static readonly BothLogs Log = new BothLogs(new DoubleLog(nameof(UnitConverter)));

    public IDataSource DataSource { get; set; }

    /// <summary>
    /// Will convert the value of a scalar record to the specified unit.
    /// It is up to the user to ensure that the new unit is in the same physical dimension as the current one
    /// The original record will not be changed
    /// </summary>
    /// <param name="record"></param>Scalar record to convert
    /// <param name="toUnit"></param>Unit to convert the record to
    /// <returns></returns>A new conversion result with the recalculated unit and any correction of number of decimals in the record
    public UnitConversionResult Convert(IScalarRecord record, Unit toUnit)
    {
        Check.NotNull.Require(Log, record, nameof(record));
        Check.NotNull.Require(Log, toUnit, nameof(toUnit));

        // A record without a value cannot be converted, so this throws instead of returning an
        // empty result.
        if (!record.HasValue) throw Log.Error(new System.ArgumentException("Record has no value"));

        return Convert(record.Value, record.Unit, toUnit, record.NumberOfDecimals);
    }
    
    /// <summary>
    /// Convert between two given units and the explicitly provided value.
    /// The converter will throw an exception if the two units are not in the same physical dimension.
    /// It is up to the user to ensure that the new number of decimals is in the context of the record.
    /// </summary>
    /// <param name="val"></param>Value to convert
    /// <param name="from"></param>Current unit of the value
    /// <param name="to"></param>Unit to convert to
    /// <param name="numberOfDecimals"></param>New number of decimals in the context of the record
    /// <returns></returns>
    public UnitConversionResult Convert(PrimitiveValue val, Unit from, Unit to, int numberOfDecimals)
    {
        // Equal ids return the value unchanged with the caller's number of decimals, and no data
        // source is needed.
        if (from.Id.Equals(to.Id))
        {
            return new UnitConversionResult(val, numberOfDecimals, to);
        }
        else if (from.PhysicalDimension.Id.Equals(to.PhysicalDimension.Id))
        {
            // Units flagged as Tea2 are converted by the data source; all other units use their
            // own factor and offset.
            if (from.IsTea2)
            {
                return ConvertTea2Unit(from.PhysicalDimension.Id, from, to, val, numberOfDecimals);
            }
            else
            {
                return ConvertTea2PlusUnit(from, to, val, numberOfDecimals);
            }
        }
        else
        {
            // Units of different dimensions are never converted; the error names both dimensions.
            throw Log.Error(new PhysicalDimensionDoesNotMatchException(from.PhysicalDimension, to.PhysicalDimension));
        }
    }

    private UnitConversionResult ConvertTea2Unit(string quantity, Unit from, Unit to, PrimitiveValue value, int numberOfDecimals)
    {
        // This is the old unit accessor calculation
        if (DataSource is not IUnitConversionDataSource dataSource)
        {
            throw Log.Error(new DataSourceMissingException(typeof(IUnitConversionDataSource)));
        }

        // The data source takes byte ids, so dimension and unit ids above 255 or not numeric are
        // rejected here.
        if (!byte.TryParse(quantity, out byte quantityByte))
        {
            throw Log.Error(new System.ArgumentException("quantity cant be parsed as a byte."));
        }

        if (!byte.TryParse(from.Id, out byte fromByte))
        {
            throw Log.Error(new System.ArgumentException("from.Id cant be parsed as a byte."));
        }

        if (!byte.TryParse(to.Id, out byte toByte))
        {
            throw Log.Error(new System.ArgumentException("to.Id cant be parsed as a byte."));
        }

        // The data source reports a change in decimals that is added to the caller's count, so 2
        // decimals and a delta of -1 give 1.
        dataSource.ConvertToUnit((double)value, quantityByte, fromByte, toByte, out double resultValue, out short resultNumberOfDeltaDecimals);
        return new UnitConversionResult((PrimitiveValue)resultValue, numberOfDecimals + resultNumberOfDeltaDecimals, to);
    }

    private static UnitConversionResult ConvertTea2PlusUnit(Unit from, Unit to, PrimitiveValue val, int numberOfDecimals)
    {
        // Forces the value to a floating-point primitive so the divisions below are not done in
        // integer arithmetic.
        val = (PrimitiveValue)(double)val;

        // Unit accessor algorithm
        PrimitiveValue newValue = val;

        // Both factors are divisors in the ratio below, so a zero factor is rejected before any
        // arithmetic.
        Check.Require(Log, !FloatingPointComparer.Approximates(from.FactorSIToUnit, 0.0), "FromUnit FactorSIToUnit", "From unit FactorSIToUnit must not be zero");
        Check.Require(Log, !FloatingPointComparer.Approximates(to.FactorSIToUnit, 0.0), "ToUnit FactorSIToUnit", "To unit FactorSIToUnit must not be zero");

        // With no inversion, value = (val - fromOffset) * (toFactor / fromFactor) + toOffset. For
        // example 20 with from factor 1, offset 0 and to factor 1.8, offset 32 gives 68.
        if (!from.InvertCalculationSIToUnit && !to.InvertCalculationSIToUnit)
        {
            newValue = ((val - (PrimitiveValue)from.OffsetSIToUnit) * (PrimitiveValue)(to.FactorSIToUnit / from.FactorSIToUnit)) + (PrimitiveValue)to.OffsetSIToUnit;
        }
        else if (!from.InvertCalculationSIToUnit && to.InvertCalculationSIToUnit)
        {
            // The target unit is the reciprocal of the linear result; a zero difference maps to 0
            // instead of dividing by zero.
            if (val - (PrimitiveValue)from.OffsetSIToUnit == (PrimitiveValue)0)
            {
                newValue = (PrimitiveValue)0;
            }
            else
            {
                newValue = (PrimitiveValue)1 / (((val - (PrimitiveValue)from.OffsetSIToUnit) * (PrimitiveValue)(to.FactorSIToUnit / from.FactorSIToUnit)) + (PrimitiveValue)to.OffsetSIToUnit);
            }
        }
        else if (from.InvertCalculationSIToUnit && !to.InvertCalculationSIToUnit)
        {
            // The source unit is a reciprocal, so val is inverted first; a zero value maps to 0
            // instead of dividing by zero.
            if (val == (PrimitiveValue)0)
            {
                newValue = (PrimitiveValue)0;
            }
            else
            {
                newValue = (PrimitiveValue)(to.FactorSIToUnit / from.FactorSIToUnit) * ((PrimitiveValue)1 / val - (PrimitiveValue)from.OffsetSIToUnit) + (PrimitiveValue)to.OffsetSIToUnit;
            }
        }
        else if (from.InvertCalculationSIToUnit && to.InvertCalculationSIToUnit)
        {
            // Both units are reciprocals; a zero input or a zero intermediate result gives 0 so
            // neither inversion divides by zero.
            if (val == (PrimitiveValue)0 || ((PrimitiveValue)(to.FactorSIToUnit / from.FactorSIToUnit) * ((PrimitiveValue)1 / val - (PrimitiveValue)from.OffsetSIToUnit) + (PrimitiveValue)to.OffsetSIToUnit == (PrimitiveValue)0))
            {
                newValue = (PrimitiveValue)0;
            }
            else
            {
                newValue = (PrimitiveValue)1 / ((PrimitiveValue)(to.FactorSIToUnit / from.FactorSIToUnit) * ((PrimitiveValue)1 / val - (PrimitiveValue)from.OffsetSIToUnit) + (PrimitiveValue)to.OffsetSIToUnit);
            }
        }

        var result = new UnitConversionResult(newValue, CalculateNumberOfDecimals(numberOfDecimals, from, to), to);

        return result;
    }

    internal static int CalculateNumberOfDecimals(int fromNumberOfDecimals, Unit fromUnit, Unit toUnit)
    {
        // Removes the source unit's decimal delta and applies the target's, so 3 decimals from
        // delta 1 to delta 2 gives 4.
        return fromNumberOfDecimals - fromUnit.DeltaNumberOfDecimals + toUnit.DeltaNumberOfDecimals;
    }

    /// <summary>
    /// This function verifies that the unit exists, converts it and returns the new converted value.
    /// </summary>
    /// <param name="record"></param>
    /// <param name="unitId"></param>
    /// <returns></returns>
    public UnitConversionResult Convert(IScalarRecord record, string unitId)
    {
        Unit unit;
        // Uses the cache only when the unit is listed under the record's current dimension;
        // otherwise it is fetched and cached.
        if (unitsPerDimension.TryGetValue(record.Unit.PhysicalDimension.Id, out var unitsPerDimensionIn) && unitsPerDimensionIn.TryGetValue(unitId, out Unit unitIn))
        {
            unit = unitIn;
        }
        else
        {
            unit = GetAndCacheUnit(unitId);
        }
        return Convert(record, unit);
    }

    /// <summary>
    /// Lists all possible units from a physical dimension.
    /// Check if APCIDB to handle differrently
    /// </summary>
    /// <param name="dimension"></param>
    /// <returns></returns>
    public List<Unit> GetPossibleUnitsFromPhysicalDimension(PhysicalDimension dimension)
    {
        Check.NotNull.Require(Log, dimension, nameof(dimension));

        // Dimensions from the APCIDB need the conversion data source with a byte id; other
        // dimensions use the unit data source by string id.
        if (dimension.IsApcidbQuantity)
        {
            if (DataSource is not IUnitConversionDataSource dataSource)
            {
                throw Log.Error(new DataSourceMissingException(typeof(IUnitConversionDataSource)));
            }

            if (!byte.TryParse(dimension.Id, out byte quantity))
            {
                throw Log.Error(new System.ArgumentException("PhysicalDimension.Id cant be parsed as a byte.", nameof(dimension)));
            }

            return dataSource.GetUnitsForPhysicalDimension(quantity);
        }
        else
        {
            return GetPossibleUnitsFromPhysicalDimension(dimension.Id);
        }
    }

    public List<Unit> GetPossibleUnitsFromPhysicalDimension(string dimensionId)
    {
        Check.NotNull.Require(Log, dimensionId, nameof(dimensionId));
        return CheckUnitDatasource().GetUnitsFromPhysicalDimension(dimensionId);
    }

    public Unit GetUnit(string id)
    {
        return GetAndCacheUnit(id);
    }

    /// <summary>
    /// Throws when the id is null or empty or the unit is unknown, so callers never receive null.
    /// </summary>
    internal Unit GetAndCacheUnit(string id)
    {
        if (string.IsNullOrEmpty(id))
        {
            throw Log.Error(new System.ArgumentException("Unit ID cannot be null"));
        }

        var unit = CheckUnitDatasource().GetUnit(id);

        if (unit == null)
        {
            throw Log.Error(new System.ArgumentException("Unit [" + id + "] cannot be found"));
        }

        if (!unitsPerDimension.TryGetValue(unit.PhysicalDimension.Id, out Dictionary<string, Unit>? unitsPerDimensionOut))
        {
            unitsPerDimensionOut = new Dictionary<string, Unit>();
            unitsPerDimension[unit.PhysicalDimension.Id] = unitsPerDimensionOut;
        }

        unitsPerDimensionOut[unit.Id] = unit;

        return unit;
    }

    private IUnitDataSource CheckUnitDatasource()
    {
        // DataSource may be any data source; unit lookups require it to also implement
        // IUnitDataSource.
        return DataSource as IUnitDataSource ?? throw Log.Error(new DataSourceMissingException(typeof(IUnitDataSource)));
    }
}
