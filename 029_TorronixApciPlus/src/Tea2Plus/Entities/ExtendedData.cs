/*
 * Wraps one raw extended-data record of a diagnostic trouble code, keyed by its record number, and
 * turns the bytes into a typed value record for some record numbers. The constructor first checks
 * the byte count against GetRecordLength and keeps its own copy of the bytes. If
 * ShallBeInterpreted accepts the number, it then picks one of the SetInterpreted helpers by record
 * number. Each helper configures a Tea2PlusScalarRecord or Tea2PlusDateTimeRecord, hands it the
 * bytes and stores it as InterpretedValue. Only the date path catches failures and keeps them in
 * Error. Equality and hashing use only the record number and the raw bytes.
 */
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;
using System;
using System.Linq;

namespace Torronix.ApciPlus.Tea2Plus.Entities
{
    public class ExtendedData : ICloneable
    {
        private static readonly DoubleLog log = new DoubleLog(typeof(ExtendedData));
        /// <summary>
        /// Stays null when the record number is not interpreted, or when reading the decoded
        /// timestamp failed.
        /// </summary>
        private IValueRecord interpretedValue;
        /// <summary>
        /// Set only by SetInterpretedDateTime; exceptions from the scalar helpers are not caught
        /// and escape the constructor.
        /// </summary>
        private Exception error;
        /// <summary>
        /// Private copy of the raw bytes; the Data property hands out further copies, so outside
        /// code never holds this array.
        /// </summary>
        protected byte[] data;
        public ExtendedData(ExtendedDataRecordNumber recordNumber, byte[] data)
        {
            // Rejects data whose length differs from the fixed size for its record number. Record
            // numbers that GetRecordLength does not list need an empty array, and a null array
            // fails when data.Length is read.
            if (GetRecordLength(recordNumber, data) != data.Length)
            {
                throw log.Private.Error(new ArgumentOutOfRangeException("data", $"Wrong {nameof(data)}.Length: Expected: {GetRecordLength(recordNumber, data)}, Actual: {data.Length}"));
            }

            RecordNumber = recordNumber;
            // Copied so that later changes to the caller's array cannot alter this record, its
            // equality or its hash.
            this.data = data.Clone() as byte[];

            if (ShallBeInterpreted(RecordNumber))
            {
                // These branches cover the same record numbers as ShallBeInterpreted: a two-byte
                // unsigned counter, a one-byte signed counter, one-byte unsigned counters,
                // six-byte timestamps and four-byte scaled hours, matching the sizes in
                // GetRecordLength.
                if (RecordNumber == ExtendedDataRecordNumber.OccurrenceCounter)
                {
                    this.SetInterpretedValueUint16Type(data);
                }
                else if (RecordNumber == ExtendedDataRecordNumber.FaultDetectionCounter)
                {
                    this.SetInterpretedValueSint8Type(data);
                }
                else if (RecordNumber == ExtendedDataRecordNumber.HighestFaultDetectionCounter
                    || RecordNumber == ExtendedDataRecordNumber.NumberOfOperationCyclesSinceLastValidatedTestFailed
                    || RecordNumber == ExtendedDataRecordNumber.NumberOfValidatedTestOperationsCyclesSinceLastValidatedTestFailed
                    || RecordNumber == ExtendedDataRecordNumber.NumberOfOperationCyclesSinceFirstValidatedTestFailed
                    || RecordNumber == ExtendedDataRecordNumber.NumberOfValidatedTestPassedOperationCyclesSinceLastTestFailed
                    || RecordNumber == ExtendedDataRecordNumber.NumberOperationCyclesWithTestFailed
                    || RecordNumber == ExtendedDataRecordNumber.NumberOfConsecutiveOperationCyclesWithTestFailed
                    || RecordNumber == ExtendedDataRecordNumber.NumberOfWarmUpCyclesSinceTheFaultWasLatestDetected
                    )
                {
                    this.SetInterpretedValueUint8Type(data);
                }
                else if (RecordNumber == ExtendedDataRecordNumber.UtcTimestampDtcFirstFailed
                    || recordNumber == ExtendedDataRecordNumber.UtcTimestampDtcEveryTimeFailed)
                {
                    this.SetInterpretedDateTime(data);
                }
                else if (RecordNumber == ExtendedDataRecordNumber.EngineHoursDtcFirstFailed
                    || recordNumber == ExtendedDataRecordNumber.EngineHoursDtcEveryTimeFailed)
                {
                    // Two decimals with resolution 0.05; by the formula in
                    // SetInterpretedValueScaledIntType a raw count of 100 becomes 5.
                    this.SetInterpretedValueScaledUint32Type(data, 2, 0.05);
                }
            }
        }

        private void SetInterpretedDateTime(byte[] data)
        {
            var rec = new Tea2PlusDateTimeRecord()
            {
                PrimitiveDataType = PrimitiveDataType.DateTime,
            };
            rec.BuildParameterDefinition();
            rec.SetData(data, true);
            try
            {
                // Reading Value inside the try means any decoding exception is caught here, so a
                // bad timestamp is kept in error and InterpretedValue stays null.
                _ = rec.Value;
                this.interpretedValue = rec;
            }
            catch (Exception e)
            {
                this.error = e;
            }
        }

        /// <summary>
        /// Each integer helper only sets the primitive type and its full min/max range; the
        /// identity conversion, zero decimals and unit-less unit come from
        /// SetInterpretedValueIntType.
        /// </summary>
        private void SetInterpretedValueUint8Type(byte[] data)
        {
            var rec = new Tea2PlusScalarRecord
            {
                PrimitiveDataType = PrimitiveDataType.uInt8,
            };
            rec.SetInternalMinValue(byte.MinValue);
            rec.SetInternalMaxValue(byte.MaxValue);
            this.SetInterpretedValueIntType(rec, data);
        }
        private void SetInterpretedValueSint8Type(byte[] data)
        {
            var rec = new Tea2PlusScalarRecord
            {
                PrimitiveDataType = PrimitiveDataType.sInt8,
            };
            rec.SetInternalMinValue(sbyte.MinValue);
            rec.SetInternalMaxValue(sbyte.MaxValue);
            this.SetInterpretedValueIntType(rec, data);
        }
        private void SetInterpretedValueUint16Type(byte[] data)
        {
            var rec = new Tea2PlusScalarRecord
            {
                PrimitiveDataType = PrimitiveDataType.uInt16,
            };
            rec.SetInternalMinValue(ushort.MinValue);
            rec.SetInternalMaxValue(ushort.MaxValue);
            this.SetInterpretedValueIntType(rec, data);
        }
        private void SetInterpretedValueScaledUint32Type(byte[] data, int numberOfDecimals, double scaleFactor)
        {
            var rec = new Tea2PlusScalarRecord
            {
                PrimitiveDataType = PrimitiveDataType.uInt32,
            };
            rec.SetInternalMinValue(uint.MinValue);
            rec.SetInternalMaxValue(uint.MaxValue);
            // Attaches a time unit labelled "h" to the scaled engine-hours value; its numeric
            // arguments are passed to Unit as given.
            var unit = new Unit("Unit_19", new TextPropertyValue("h"), new PhysicalDimension("Dimension_6", new TextPropertyValue("Time")), 2.77778E-4, 0, 5, invertCalculationSIToUnit: false);
            this.SetInterpretedValueScaledIntType(rec, data, numberOfDecimals, scaleFactor, unit);
        }

        private void SetInterpretedValueScaledIntType(Tea2PlusScalarRecord record, byte[] data, int numberOfDecimals, double scaleFactor, Unit unit)
        {
            record.NumberOfDecimals = numberOfDecimals;
            // Both offsets are zero, so the physical value is the raw value multiplied by
            // scaleFactor.
            var compuMethodFormula = new LinearRationalCompuMethodFormula(
                        resolution: scaleFactor,
                        preOffset: 0d,
                        offset: 0d,
                        invert: false,
                        globalId: "0");

            // The forward formula is paired with its reverse, so the record gets both conversion
            // directions.
            record.CompuMethod = new CompuMethod(compuMethodFormula, compuMethodFormula.GetReverse());
            record.Unit = unit;
            // Every helper builds the definition after type, decimals, conversion and unit are
            // set, and before SetData.
            record.BuildParameterDefinition();
            record.SetData(data, true);
            this.interpretedValue = record;
        }
        private void SetInterpretedValueIntType(Tea2PlusScalarRecord record, byte[] data)
        {
            record.NumberOfDecimals = 0;
            // Identity conversion with no decimals and the "None" unit, so the physical value
            // equals the raw integer.
            record.CompuMethod = IdenticalCompuMethod.CreateIdenticalCompuMethod("0");
            record.Unit = new Unit("Unit_0", new TextPropertyValue("None"), new PhysicalDimension("Dimension_0", new TextPropertyValue("None")), 1, 0, 0, invertCalculationSIToUnit: false);
            record.BuildParameterDefinition();
            record.SetData(data, true);
            this.interpretedValue = record;
        }

        /// <summary>
        /// Lists the record numbers that the constructor has a branch for. Other numbers that
        /// GetRecordLength knows, such as PendingClear or ObdTestResults, are length-checked but
        /// left uninterpreted.
        /// </summary>
        private static bool ShallBeInterpreted(ExtendedDataRecordNumber recordNumber)
        {
            switch (recordNumber)
            {
                case ExtendedDataRecordNumber.UtcTimestampDtcFirstFailed:
                case ExtendedDataRecordNumber.UtcTimestampDtcEveryTimeFailed:
                case ExtendedDataRecordNumber.EngineHoursDtcFirstFailed:
                case ExtendedDataRecordNumber.EngineHoursDtcEveryTimeFailed:
                case ExtendedDataRecordNumber.OccurrenceCounter:
                case ExtendedDataRecordNumber.FaultDetectionCounter:
                case ExtendedDataRecordNumber.HighestFaultDetectionCounter:
                case ExtendedDataRecordNumber.NumberOfOperationCyclesSinceLastValidatedTestFailed:
                case ExtendedDataRecordNumber.NumberOfValidatedTestOperationsCyclesSinceLastValidatedTestFailed:
                case ExtendedDataRecordNumber.NumberOfOperationCyclesSinceFirstValidatedTestFailed:
                case ExtendedDataRecordNumber.NumberOfValidatedTestPassedOperationCyclesSinceLastTestFailed:
                case ExtendedDataRecordNumber.NumberOperationCyclesWithTestFailed:
                case ExtendedDataRecordNumber.NumberOfConsecutiveOperationCyclesWithTestFailed:
                case ExtendedDataRecordNumber.NumberOfWarmUpCyclesSinceTheFaultWasLatestDetected:
                    return true;
                default:
                    return false;
            }
        }
        public IValueRecord InterpretedValue => this.interpretedValue;

        public Exception Error => this.error;

        /// <summary>
        /// Re-runs validation and interpretation from the other record's bytes, so a copy gets its
        /// own InterpretedValue and Error objects.
        /// </summary>
        public ExtendedData(ExtendedData other) : this(other.RecordNumber, other.data)
        {
        }
        public ExtendedData Clone()
        {
            return new ExtendedData(this);
        }
        object ICloneable.Clone()
        {
            return this.Clone();
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as ExtendedData);
        }
        /// <summary>
        /// Equality depends on the record number and byte-by-byte content; interpreted values and
        /// errors are not compared.
        /// </summary>
        public bool Equals(ExtendedData? other)
        {
            if (other == null)
            {
                return false;
            }
            if (this.RecordNumber != other.RecordNumber)
            {
                return false;
            }
            if (this.data.Length != other.data.Length)
            {
                return false;
            }
            for (var i = 0; i < this.data.Length; i++)
            {
                if (this.data[i] != other.data[i])
                {
                    return false;
                }
            }
            return true;
        }
        public override int GetHashCode()
        {
            // XORs each byte's hash onto the record number's hash, so equal records hash alike;
            // the order of the bytes does not change the result.
            return Data.Aggregate(RecordNumber.GetHashCode(), (res, p) => res ^ p.GetHashCode());
        }

        /// <summary>
        /// Gives the expected byte count for each record number. The data is read only for
        /// ObdTestResults, where the first byte is multiplied by eight and one is added: data[0] =
        /// 3 gives 1 + 3 * 8 = 25, and an empty array gives 1.
        /// </summary>
        public static byte GetRecordLength(ExtendedDataRecordNumber recordNumber, byte[] data)
        {
            return recordNumber switch
            {
                ExtendedDataRecordNumber.UtcTimestampDtcFirstFailed => 6,
                ExtendedDataRecordNumber.UtcTimestampDtcEveryTimeFailed => 6,
                ExtendedDataRecordNumber.EngineHoursDtcFirstFailed => 4,
                ExtendedDataRecordNumber.EngineHoursDtcEveryTimeFailed => 4,
                ExtendedDataRecordNumber.OccurrenceCounter => 2,
                ExtendedDataRecordNumber.FaultDetectionCounter => 1,
                ExtendedDataRecordNumber.HighestFaultDetectionCounter => 1,
                ExtendedDataRecordNumber.NumberOfOperationCyclesSinceLastValidatedTestFailed => 1,
                ExtendedDataRecordNumber.NumberOfValidatedTestOperationsCyclesSinceLastValidatedTestFailed => 1,
                ExtendedDataRecordNumber.NumberOfOperationCyclesSinceFirstValidatedTestFailed => 1,
                ExtendedDataRecordNumber.NumberOfValidatedTestPassedOperationCyclesSinceLastTestFailed => 1,
                ExtendedDataRecordNumber.NumberOperationCyclesWithTestFailed => 1,
                ExtendedDataRecordNumber.NumberOfConsecutiveOperationCyclesWithTestFailed => 1,
                ExtendedDataRecordNumber.NumberOfWarmUpCyclesSinceTheFaultWasLatestDetected => 1,
                ExtendedDataRecordNumber.PendingClear => 1,
                ExtendedDataRecordNumber.AgingCounter => 1,
                ExtendedDataRecordNumber.AgingCyclesToHeal => 1,
                ExtendedDataRecordNumber.ObdFailureSpecificB1Counter => 2,
                ExtendedDataRecordNumber.ObdIUMPR => 4,
                ExtendedDataRecordNumber.ObdTestResults => (byte)(1 + (data.Length == 0 ? 0 : data[0]) * 8),
                ExtendedDataRecordNumber.ObdMonitorActivityNumerator => 2,
                _ => 0
            };
        }

        public ExtendedDataRecordNumber RecordNumber { get; }
        /// <summary>
        /// Returns a new copy on every read.
        /// </summary>
        public byte[] Data => this.data.Clone() as byte[];
    }
}
