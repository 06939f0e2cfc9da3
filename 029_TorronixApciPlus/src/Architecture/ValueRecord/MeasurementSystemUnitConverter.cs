using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using Torronix.ApciPlus.Tea2.DataSource;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;

using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    /// <summary>
    /// Converts a ScalarValue with unit and value into the same unit and value for another
    /// measurement system.
    /// </summary>
    public class MeasurementSystemUnitConverter
    {
        /// <summary>
        /// One static logger shared by every converter instance.
        /// </summary>
        private static readonly BothLogs Log = new BothLogs(new DoubleLog("MeasurementSystemUnitConverter"));

        /// <summary>
        /// The data source for Tea2Plus machines (not nullable).
        /// </summary>
        public IUnitDataSource Tea2PlusDataSource { get; private set; }

        /// <summary>
        /// The data source for Tea2 machines.
        /// </summary>
        /// <remarks>This may be set to null in the constructor. In that case Tea2 measurement systems
        /// can not be used.</remarks>
        public IUnitConversionDataSource Tea2DataSource { get; private set; }

        /// <summary>
        /// Instantiates a new instance and initializes data sources.
        /// </summary>
        /// <param name="tea2PlusDataSource">Non-null.</param>
        /// <param name="tea2DataSource">May be null.</param>
        public MeasurementSystemUnitConverter(IUnitDataSource tea2PlusDataSource, IUnitConversionDataSource tea2DataSource)
        {
            this.Tea2PlusDataSource = tea2PlusDataSource;
            this.Tea2DataSource = tea2DataSource;
        }

        /// <summary>
        /// Constructs a list of measurement systems supported by both Tea2 and Tea2+ data sources.
        /// </summary>
        /// <remarks>Tea2 support
        /// is defined which hardcoded systems have the same name as queried from Tea2Plus data source (not case-sensitive).</remarks>
        /// <returns>List of matching MeasurementSystem objects.</returns>
        public List<MeasurementSystem> GetSharedMeasurementSystems()
        {
            // Hardcoded systems are used here without checking Tea2DataSource, so this works even
            // when the tea2 source is null.
            List<MeasurementSystem> tea2Systems = GetHardcodedTea2Systems();
            List<MeasurementSystem> tea2PlusSystems = GetTea2PlusMeasurementSystems();
            List<MeasurementSystem> shared = new List<MeasurementSystem>();

            // Result order follows the tea2+ source. Only tea2+ systems with a tea2 name match are
            // kept, and each one is mutated to carry tea2 support.
            foreach (MeasurementSystem tea2PlusSystem in tea2PlusSystems)
            {
                // If several tea2 systems match by name, the first one in the hardcoded list wins.
                MeasurementSystem tea2System = tea2Systems.FirstOrDefault(s => s.IsNameSame(tea2PlusSystem));
                if (tea2System != null)
                {
                    tea2PlusSystem.AddTea2Support(tea2System);
                    shared.Add(tea2PlusSystem);
                }
            }

            return shared;
        }

        /// <summary>
        /// Queries Tea2Plus for a list of supported measurement systems.
        /// </summary>
        /// <remarks>All returned systems are at least Tea2PlusSupported.</remarks>
        /// <returns>List of Tea2Plus supported MeasurementSystem objects.</returns>
        public List<MeasurementSystem> GetTea2PlusMeasurementSystems()
        {
            if (Tea2PlusDataSource == null)
            {
                throw Log.Error(new DataSourceMissingException(typeof(IUnitDataSource)));
            }

            return Tea2PlusDataSource.GetMeasurementSystems();
        }

        /// <summary>
        /// Gets the list of Tea2 measurement systems. Requires a Tea2 data source.
        /// </summary>
        public List<MeasurementSystem> GetTea2MeasurementSystems()
        {
            if (Tea2DataSource == null)
            {
                throw Log.Error(new DataSourceMissingException(typeof(IUnitConversionDataSource)));
            }

            return GetHardcodedTea2Systems();
        }

        /// <summary>
        /// Hardcoded Tea2 measurement systems: Metric, US and SI.
        /// </summary>
        static List<MeasurementSystem> GetHardcodedTea2Systems()
        {
            // A new list and new instances are built on every call, so callers can mutate them
            // without affecting each other.
            return new List<MeasurementSystem>
            {
                CreateTea2System("Metric"),
                CreateTea2System("US"),
                CreateTea2System("SI")
            };
        }

        [ExcludeFromCodeCoverage]
        static MeasurementSystem CreateTea2System(string name)
        {
            return new MeasurementSystem(name, new TextPropertyValue(name), true, false);
        }

        /// <summary>
        /// Gets a list of alternative units for a unit and a measurement system.
        /// </summary>
        /// <param name="from">The unit.</param>
        /// <param name="measurementSystem">The measurement system.</param>
        /// <returns>The alternative units.</returns>
        public List<Unit> GetAlternativeUnitsByMeasurementSystem(Unit from, MeasurementSystem measurementSystem)
        {
            // The unit's architecture decides which data source is asked, so the system must
            // support that same architecture.
            if (from.IsTea2 && !measurementSystem.IsTea2Supported)
            {
                throw Log.Error(new ArgumentException("Unit is TEA2 but measurement system does not support TEA2."));
            }
            if (!from.IsTea2 && !measurementSystem.IsTea2PlusSupported)
            {
                throw Log.Error(new ArgumentException("Unit is TEA2+ but measurement system does not support TEA2+."));
            }

            if (from.IsTea2)
            {
                if (Tea2DataSource == null)
                {
                    throw Log.Error(new DataSourceMissingException(typeof(IUnitConversionDataSource)));
                }
                // Tea2 ids are byte-sized numbers kept as strings. For example "12" parses, while
                // "256" or "abc" throws.
                if (!Byte.TryParse(from.PhysicalDimension.Id, out byte physDimId))
                {
                    throw Log.Error(new ArgumentException("Property PhysicalDimension.Id cant be parsed as a byte.", "from"));
                }
                if (!Byte.TryParse(from.Id, out byte fromId))
                {
                    throw Log.Error(new ArgumentException("Property Id cant be parsed as a byte.", "from"));
                }

                // The tea2 source is given Tea2Id, which may differ from Id once the system has
                // been merged through GetSharedMeasurementSystems.
                return Tea2DataSource.GetAlternativeUnitsByMeasurementSystem(fromId, physDimId, measurementSystem.Tea2Id);
            }
            else
            {
                if (Tea2PlusDataSource == null)
                {
                    throw Log.Error(new DataSourceMissingException(typeof(IUnitDataSource)));
                }

                return Tea2PlusDataSource.GetAlternativeUnitsByMeasurementSystem(from.Id, measurementSystem.Id);
            }
        }

        /// <summary>
        /// Converts the value in <paramref name="record"/> to the correct value in <paramref name="measurementSystem"/>.
        /// </summary>
        /// <param name="record">The record containing a value and a unit. Usually a PhysicalDataValue, but may be cast as a ScalarValue or QualifiedPhysicalRecord.</param>
        /// <param name="measurementSystem">The target measurementSystem to use when converting.</param>
        /// <returns>The conversion result.</returns>
        /// <exception cref="ArgumentException"><paramref name="record"/> has no value</exception>
        /// <exception cref="ArgumentNullException"><paramref name="record"/> is null</exception>
        /// <exception cref="ArgumentNullException"><paramref name="measurementSystem"/> is null</exception>
        /// <remarks>This method may throw any exception that <seealso cref="GetAlternativeUnitsByMeasurementSystem" /> does.</remarks>
        public UnitConversionResult Convert(IScalarRecord record, MeasurementSystem measurementSystem)
        {
            Check.NotNull.Require(Log,record, "record");
            Check.NotNull.Require(Log,measurementSystem, "measurementSystem");

            if (record.HasValue)
            {
                // The record's own number of decimals is passed along, so the precision in the
                // result is derived from it.
                return Convert(record.Value, record.Unit, measurementSystem, record.NumberOfDecimals);
            }
            else
            {
                throw Log.Error(new ArgumentException("Record has no value"));
            }
        }

        /// <summary>
        /// Converts the value <paramref name="val"/> to the correct value in <paramref name="measurementSystem"/>.
        /// </summary>
        /// <param name="val">The value</param>
        /// <param name="from">The unit to convert from</param>
        /// <param name="measurementSystem">The target measurementSystem to use when converting.</param>
        /// <param name="numberOfDecimals">The number of decimals of the value.</param>
        /// <returns>The conversion result.</returns>
        /// <exception cref="ArgumentException">No alternative units for the selected measurement system</exception>
        /// <remarks>This method may throw any exception that <seealso cref="GetAlternativeUnitsByMeasurementSystem" /> does.</remarks>
        public UnitConversionResult Convert(PrimitiveValue val, Unit from, MeasurementSystem measurementSystem, int numberOfDecimals)
        {
            // Only the first alternative is used as the target unit, so the order returned by the
            // data source decides the result.
            List<Unit> alternatives = GetAlternativeUnitsByMeasurementSystem(from, measurementSystem);
            if (alternatives.Count < 1)
            {
                throw Log.Error(new ArgumentException(string.Format(
                    "The unit [{0}] (id={1}) does not have any alternative units for selected measurement system.", from.Caption, from.Id)));
            }

            // The converter must use the data source of the unit's architecture, because unit ids
            // are only meaningful within their own source.
            UnitConverter converter = new UnitConverter();
            if (from.IsTea2)
            {
                converter.DataSource = Tea2DataSource;
            }
            else
            {
                converter.DataSource = Tea2PlusDataSource;
            }

            return converter.Convert(val, from, alternatives.First(), numberOfDecimals);
        }

        /// <summary>
        /// The inverse of Convert: it converts from the measurement system's first alternative back
        /// to the given unit.
        /// </summary>
        internal UnitConversionResult Restore(PrimitiveValue val, Unit to, MeasurementSystem measurementSystem, int numberOfDecimals)
        {
            List<Unit> alternatives = GetAlternativeUnitsByMeasurementSystem(to, measurementSystem);
            if (alternatives.Count < 1)
            {
                throw Log.Error(new ArgumentException(string.Format(
                    "The unit [{0}] (id={1}) does not have any alternative units for selected measurement system.", to.Caption, to.Id)));
            }

            UnitConverter converter = new UnitConverter();
            if (to.IsTea2)
            {
                converter.DataSource = Tea2DataSource;
            }
            else
            {
                converter.DataSource = Tea2PlusDataSource;
            }

            // The arguments are swapped relative to Convert, so the value goes from the
            // alternative unit back to the unit.
            return converter.Convert(val, alternatives.First(), to, numberOfDecimals);
        }

        /// <summary>
        /// Enable automatic unit conversions based on the settings in unitConverter and measurementSystem
        /// </summary>
        /// <param name="measurementSystem">The measurement system to convert to</param>
        /// <param name="unitConverter">The converter to use</param>
        public static void EnableAutoConversions(MeasurementSystem measurementSystem, MeasurementSystemUnitConverter unitConverter)
        {
            AutoConverter.Enable(measurementSystem, unitConverter);
        }

        /// <summary>
        /// Disable automatic unit conversion
        /// </summary>
        public static void DisableAutoConversions()
        {
            AutoConverter.Disable();
        }

        /// <summary>
        /// Gets the measurement system used for automatic unit conversions.
        /// </summary>
        /// <value>
        /// The measurement system, or null if automatic unit conversions are disabled.
        /// </value>
        public static MeasurementSystem AutoMeasurementSystem => AutoConverter.AutoMeasurementSystem;

        internal UnitInfo GetUnitInfo(int fromNumberOfDecimals, Unit fromUnit, MeasurementSystem measurementSystem)
        {
            if (fromUnit.IsTea2)
            {
                return GetTea2UnitInfo(fromNumberOfDecimals, fromUnit, measurementSystem);
            }
            else
            {
                return GetTea2PlusUnitInfo(fromNumberOfDecimals, fromUnit, measurementSystem);
            }
        }

        private UnitInfo GetTea2UnitInfo(int fromNumberOfDecimals, Unit fromUnit, MeasurementSystem measurementSystem)
        {
            // The tea2 path runs a real conversion of the value 1, only to learn the target unit
            // and its decimals; the converted value itself is discarded.
            UnitConversionResult result = Convert(1, fromUnit, measurementSystem, fromNumberOfDecimals);
            return new UnitInfo(result.Unit, result.NumberOfDecimals);
        }

        private UnitInfo GetTea2PlusUnitInfo(int fromNumberOfDecimals, Unit fromUnit, MeasurementSystem measurementSystem)
        {
            List<Unit> alternativeUnits = GetAlternativeUnitsByMeasurementSystem(fromUnit, measurementSystem);
            // Unlike Convert, no alternatives is not an error here: the unit and decimals are
            // returned unchanged.
            if (alternativeUnits.Count == 0)
            {
                return new UnitInfo(fromUnit, fromNumberOfDecimals);
            }
            else
            {
                Unit toUnit = alternativeUnits[0];

                return GetUnitInfo(fromNumberOfDecimals, fromUnit, toUnit);
            }
        }

        private static UnitInfo GetUnitInfo(int fromNumberOfDecimals, Unit fromUnit, Unit toUnit)
        {
            return new UnitInfo(toUnit, UnitConverter.CalculateNumberOfDecimals(fromNumberOfDecimals, fromUnit, toUnit));
        }
    }

    /// <summary>
    /// An immutable pair of a target unit and the number of decimals to show with it.
    /// </summary>
    internal class UnitInfo
    {
        public Unit Unit { get; private set; }

        public int NumberOfDecimals { get; private set; }

        public UnitInfo(Unit unit, int numberOfDecimals)
        {
            this.Unit = unit;
            this.NumberOfDecimals = numberOfDecimals;
        }
    }

    /// <summary>
    /// Process-wide automatic conversion state. A single instance holds the chosen system and
    /// converter, or the field is null when the feature is disabled.
    /// </summary>
    internal class AutoConverter
    {
        private readonly MeasurementSystem measurementSystem;
        private readonly MeasurementSystemUnitConverter converter;
        private static readonly Lock SyncObject = new Lock();
        private static AutoConverter autoConverter = null;

        private AutoConverter(MeasurementSystem measurementSystem, MeasurementSystemUnitConverter converter)
        {
            this.measurementSystem = measurementSystem;
            this.converter = converter;
        }

        private PrimitiveValue InternalConvert(PrimitiveValue value, Unit unit)
        {
            // Decimals are fixed at 0 and only the value is kept, so precision information from
            // the conversion is dropped.
            return converter.Convert(value, unit, measurementSystem, 0).Value;
        }

        private PrimitiveValue InternalRestore(PrimitiveValue value, Unit unit)
        {
            return converter.Restore(value, unit, measurementSystem, 0).Value;
        }

        private UnitInfo InternalGetUnitInfo(int numberOfDecimals, Unit unit)
        {
            return converter.GetUnitInfo(numberOfDecimals, unit, measurementSystem);
        }

        public static MeasurementSystem AutoMeasurementSystem
        {
            // Reads a single snapshot, so Enable or Disable running concurrently cannot produce a
            // half-updated result.
            get { return GetConverter()?.measurementSystem; }
        }

        public static void Enable(MeasurementSystem measurementSystem, MeasurementSystemUnitConverter unitConverter)
        {
            lock (SyncObject)
            {
                // The converter is swapped in as a whole instance, so readers see either the old
                // settings or the new ones, never a mix.
                autoConverter = new AutoConverter(measurementSystem, unitConverter);
            }
        }

        public static void Disable()
        {
            lock (SyncObject)
            {
                autoConverter = null;
            }
        }

        private static AutoConverter GetConverter()
        {
            // The reference is copied under the lock and used outside it, so a conversion in
            // progress keeps its snapshot even if Disable runs meanwhile.
            AutoConverter converter;
            lock (SyncObject)
            {
                converter = autoConverter;
            }
            return converter;
        }

        public static PrimitiveValue Convert(PrimitiveValue value, Unit unit)
        {
            var converter = GetConverter();
            if (converter != null)
            {
                return converter.InternalConvert(value, unit);
            }
            // When disabled, values pass through unchanged.
            return value;
        }
        public static PrimitiveValue Restore(PrimitiveValue value, Unit unit)
        {
            var converter = GetConverter();
            if (converter != null)
            {
                return converter.InternalRestore(value, unit);
            }
            return value;
        }

        public static UnitInfo GetUnitInfo(int numberOfDecimals, Unit unit)
        {
            var converter = GetConverter();
            if (converter != null)
            {
                return converter.InternalGetUnitInfo(numberOfDecimals, unit);
            }
            // When disabled, the unit and decimals are returned unchanged.
            return new UnitInfo(unit, numberOfDecimals);
        }
    }
}
