/*
 * Data source for units, physical dimensions and measurement systems, mostly addressed by global
 * id strings. Alternative units are found from a global id paired with a measurement system global
 * id.
 */
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.ValueRecord;

namespace Torronix.ApciPlus.Tea2Plus;

public interface IUnitDataSource : IDataSource
{
    List<Unit> GetUnitsFromPhysicalDimension(PhysicalDimension pd);

    List<Unit> GetUnitsFromPhysicalDimension(
        string globalId);

    Unit GetUnit(string globalId);
    /// <summary>
    /// Unlike the other members, this returns the fully qualified Architecture type.
    /// </summary>
    Architecture.ValueRecord.PhysicalDimension GetPhysicalDimension(string glogbalId);

    List<Unit> GetAlternativeUnitsByMeasurementSystem(
        string globalId,
        string measurmentSystemGlobalId);

    List<MeasurementSystem> GetMeasurementSystems();

    List<Unit> GetAllUnits();
}
