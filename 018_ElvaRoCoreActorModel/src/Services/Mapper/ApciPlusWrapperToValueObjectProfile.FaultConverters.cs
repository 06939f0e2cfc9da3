/*
 * Turns wrapper-side faults, nodes, software and hardware components, snapshots and value records
 * into the core value objects, as AutoMapper converter callbacks of a partial profile. Each
 * converter takes (src, dest, ctx) and hands nested parts back to ctx.Mapper, so it depends on the
 * other maps registered in the profile being present. Faults that implement ITea2PlusFault become
 * Iso15765 types, with extended data gathered from record-numbered entries. Other faults become
 * J1587 types, whose extended data is rebuilt from packed date fields using a year offset and
 * quarter-day steps. Most converters return dest unchanged for a null source and throw on a
 * subtype they do not know.
 */
using AutoMapper;

using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate.Iso15765;
using ElvaRo.Core.ValueObjects.FaultAggregate.J1587;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.RoutineAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;
using ElvaRo.SharedKernel.Exceptions;

using System;
using System.Collections.Generic;
using System.Linq;

namespace ElvaRo.Core.ActorModel.Services.Mapper
{
    internal partial class ApciPlusWrapperToValueObjectProfile : Profile
    {
        private Iso15765Fault ConvertToIso15765Fault(ElvaRo.ApciPlusWrapper.Domain.ITea2PlusFault? src, Iso15765Fault? dest, ResolutionContext ctx)
        {
            // A null source gives back dest exactly as passed in; the ! only silences the
            // nullability warning.
            if (src == null)
            {
                return dest!;
            }

            // Extended data is first gathered by GetTea2PlusExtendedData and then mapped again to
            // the concrete FaultExtendedData type; the status byte goes through its own registered
            // map before being wrapped.
            var targetFault = new Iso15765Fault
            {
                FaultStatus = new Iso15765FaultStatus(ctx.Mapper.Map<Iso15765StatusByte>(src.DtcStatusByte)),
                FaultExtendedData = ctx.Mapper.Map<FaultExtendedData>(GetTea2PlusExtendedData(src))
            };

            // The node id is mapped once, and the same instance is set on both the fault and its
            // identifier.
            var iso15765NodeId = ctx.Mapper.Map<IIso15765NodeId>(src.NodeId);

            // A missing Dtc falls back to default bytes (0) and an empty display value, and a
            // missing Doid falls back to an empty string. The same bytes are passed to the
            // constructor and set again in the initializer.
            var faultCode = new Iso15765FaultIdentifier(src?.Dtc?.HighByte ?? default, src?.Dtc?.MiddleByte ?? default, src?.Dtc?.FailureTypeByte ?? default, src?.Doid ?? string.Empty)
            {
                NodeId = iso15765NodeId,
                HighByte = src?.Dtc?.HighByte ?? default,
                MiddleByte = src?.Dtc?.MiddleByte ?? default,
                FailureTypeByte = src?.Dtc?.FailureTypeByte ?? default,
                FailureComponentIdentifierDisplayValue = src?.Dtc?.FailureComponentIdentifierDisplayValue ?? string.Empty,
            };

            targetFault.NodeId = iso15765NodeId;
            targetFault.Identifier = faultCode;
            // With no snapshot list, Snapshots keeps whatever value the new Iso15765Fault starts
            // with.
            if (src.Snapshot?.Snapshots != null)
            {
                targetFault.Snapshots = ctx.Mapper.Map<List<IIso15765FaultSnapshotData>>(src.Snapshot.Snapshots);
            }

            return targetFault;
        }

        /// <summary>
        /// Seconds are fixed at 0. If the packed first or last date cannot form a DateTime, the
        /// failure is rethrown as a mapping error carrying the readable form. For example, raw year
        /// 30, month 2, day 120, hour 10 and minute 5 give "2015-2-30 10:5:0", which fails because
        /// February has no 30th.
        /// </summary>
        private static IFaultExtendedData? GetTea2ExtendedData(ElvaRo.ApciPlusWrapper.Domain.Fault fault)
        {
            DateTime? utcTimestampFirstOccurrence;
            try
            {
                utcTimestampFirstOccurrence = (DateTime?)GetRealDateTime(fault.FirstYear, fault.FirstMonth, fault.FirstDay, fault.FirstHour, fault.FirstMinute, 0);
            }
            catch
            {
                var value = GetRealDateTimeString(fault.FirstYear, fault.FirstMonth, fault.FirstDay, fault.FirstHour, fault.FirstMinute, 0);
                throw new AutoMapperMappingException($"'{value}' can NOT be converted to {nameof(DateTime)} to get {nameof(utcTimestampFirstOccurrence)}.");
            }

            DateTime? utcTimestampLastOccurrence;
            try
            {
                utcTimestampLastOccurrence = GetRealDateTime(fault.LastYear, fault.LastMonth, fault.LastDay, fault.LastHour, fault.LastMinute, 0);
            }
            catch
            {
                var value = GetRealDateTimeString(fault.LastYear, fault.LastMonth, fault.LastDay, fault.LastHour, fault.LastMinute, 0);
                throw new AutoMapperMappingException($"'{value}' can NOT be converted to {nameof(DateTime)} to get {nameof(utcTimestampLastOccurrence)}.");
            }

            // FirstTime and LastTime are used as engine hours without any scaling, and Counter
            // becomes the occurrence count.
            double? engineHoursSinceFirstOccurrence = fault.FirstTime;
            double? engineHoursSinceLastOccurrence = fault.LastTime;

            return new FaultExtendedData(
                utcTimestampFirstOccurrence,
                utcTimestampLastOccurrence,
                engineHoursSinceFirstOccurrence,
                engineHoursSinceLastOccurrence,
                occurrenceCount: fault.Counter);
        }

        /// <summary>
        /// Applies the same year and day conversion as GetRealDateTime but checks nothing, so it
        /// can still format the values that made the DateTime constructor throw, for use in the
        /// error message.
        /// </summary>
        private static string GetRealDateTimeString(int year, int month, int day, int hour, int minute, int second)
        {
            return $"{GetRealYear(year)}-{month}-{GetRealDay(day)} {hour}:{minute}:{second}";
        }

        private static DateTime GetRealDateTime(int year, int month, int day, int hour, int minute, int second)
        {
            // Any out-of-range part (month 0, day 0, hour 24 and so on) makes the constructor
            // throw. The exception is passed on to callers, which report it as a mapping error.
            // The result is marked Local even though callers store it in fields named utc; no
            // time-zone conversion is done here.
            return new DateTime(GetRealYear(year), month, GetRealDay(day), hour, minute, second, DateTimeKind.Local);
        }

        /// <summary>
        /// The raw year counts from 1985. For example, raw 38 gives 2023.
        /// </summary>
        private static int GetRealYear(int year)
        {
            return 1985 + year;
        }

        private static int GetRealDay(int day)
        {
            // Raw day is stored in quarter-day steps and rounded up, e.g. raw 9 gives
            // Math.Ceiling(9 / 4.0) = Math.Ceiling(2.25) = 3. Raw 0 gives day 0, which DateTime
            // rejects, so GetRealDateTime throws.
            return (int)Math.Ceiling(day / (double)4);
        }

        /// <summary>
        /// Returns null when there is no extended-data container; otherwise every field starts as
        /// null and is filled only by entries whose record number matches. When a record number
        /// repeats, the later entry wins. Timestamps are overwritten even by a null result, while
        /// engine hours change only when a number was read. Unlisted record numbers are ignored.
        /// </summary>
        private static IFaultExtendedData? GetTea2PlusExtendedData(ElvaRo.ApciPlusWrapper.Domain.ITea2PlusFault src)
        {
            if (src.ExtendedDatas == null)
                return null;

            DateTime? utcTimestampFirstOccurrence = default;
            DateTime? utcTimestampLastOccurrence = default;
            double? engineHoursSinceFirstOccurrence = default;
            double? engineHoursSinceLastOccurrence = default;
            int? totalOccurrencesCounter = default;
            foreach (var extendedData in src.ExtendedDatas.ExtendedDataList)
            {
                switch (extendedData.RecordNumber)
                {
                    case ElvaRo.ApciPlusWrapper.Domain.ExtendedDataRecordNumber.UtcTimestampDtcFirstFailed:
                        utcTimestampFirstOccurrence = GetDateTime(extendedData.InterpretedValue);
                        break;
                    case ElvaRo.ApciPlusWrapper.Domain.ExtendedDataRecordNumber.UtcTimestampDtcEveryTimeFailed:
                        utcTimestampLastOccurrence = GetDateTime(extendedData.InterpretedValue);
                        break;
                    case ElvaRo.ApciPlusWrapper.Domain.ExtendedDataRecordNumber.EngineHoursDtcFirstFailed:
                        var valueFirst = GetEngineHoursValueRecord(extendedData.InterpretedValue);
                        if (valueFirst != null)
                            engineHoursSinceFirstOccurrence = valueFirst.Value;
                        break;
                    case ElvaRo.ApciPlusWrapper.Domain.ExtendedDataRecordNumber.EngineHoursDtcEveryTimeFailed:
                        var valueLast = GetEngineHoursValueRecord(extendedData.InterpretedValue);
                        if (valueLast != null)
                            engineHoursSinceLastOccurrence = valueLast.Value;
                        break;
                    case ElvaRo.ApciPlusWrapper.Domain.ExtendedDataRecordNumber.OccurrenceCounter:
                        // The counter is taken only from a scalar record whose value is a ushort;
                        // a value of any other type leaves the counter null.
                        if (extendedData.InterpretedValue is ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IScalarRecord record)
                        {
                            if (record.Value?.Value is not null)
                            {
                                if (record.Value.Value is ushort intValue)
                                    totalOccurrencesCounter = intValue;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }

            return new FaultExtendedData(
                utcTimestampFirstOccurrence,
                utcTimestampLastOccurrence,
                engineHoursSinceFirstOccurrence,
                engineHoursSinceLastOccurrence,
                totalOccurrencesCounter);
        }

        /// <summary>
        /// A null response returns the given list unchanged. The response error is mapped once and
        /// shared, together with Progress, by every result built here. An empty or missing fault
        /// list still yields exactly one result, holding only the error and progress.
        /// </summary>
        private IReadOnlyList<FaultResult>? ConvertToFaultResults(ElvaRo.ApciPlusWrapper.Commands.Fault.IFaultResponse? src, IReadOnlyList<FaultResult>? readOnlyList, ResolutionContext ctx)
        {
            if (src == null)
            {
                return readOnlyList;
            }

            var error = ctx.Mapper.Map<ExceptionBase>(src.Error);

            if (src.Faults == null || !src.Faults.Any())
            {
                return new List<FaultResult>()
                {
                    new FaultResult()
                    {
                        Error = error,
                        Progress = src.Progress,
                    }
                };
            }

            // The capacity is the source count, but faults matching neither branch are dropped, so
            // the list can end up shorter.
            List<FaultResult> faultResults = new(src.Faults.Count);
            foreach (var fault in src.Faults)
            {
                // The TEA2+ check runs first, and continue stops a matched fault from also
                // reaching the plain Fault check below.
                if (fault is ElvaRo.ApciPlusWrapper.Domain.ITea2PlusFault tea2PlusFault)
                {
                    var iso15765FaultResult = new FaultResult()
                    {
                        Error = error,
                        Progress = src.Progress,
                        Fault = ctx.Mapper.Map<Iso15765Fault>(tea2PlusFault),
                    };

                    faultResults.Add(iso15765FaultResult);
                    continue;
                }

                if (fault is ElvaRo.ApciPlusWrapper.Domain.Fault tea2Fault)
                {
                    var j1587FaultResult = new FaultResult()
                    {
                        Error = error,
                        Progress = src.Progress,
                        Fault = ctx.Mapper.Map<J1587Fault>(tea2Fault),
                    };

                    faultResults.Add(j1587FaultResult);
                }
            }

            return faultResults;
        }

        /// <summary>
        /// Accepts a dedicated date-time record, or a scalar whose declared primitive type is
        /// DateTime. Any other record, or a value that is not actually a DateTime, yields null. The
        /// DateTimeKind of the value is passed through untouched.
        /// </summary>
        private static DateTime? GetDateTime(ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IValueRecord valueRecord)
        {
            return valueRecord switch
            {
                ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IDateTimeRecord dateTimeRecord =>
                    dateTimeRecord.Value?.Value is DateTime recordDateTime ? (DateTime?)recordDateTime : null,
                ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IScalarRecord scalarRecord when scalarRecord.PrimitiveDataType == ElvaRo.ApciPlusWrapper.Domain.ValueRecord.PrimitiveDataType.DateTime =>
                    scalarRecord.Value?.Value is DateTime scalarDateTime ? (DateTime?)scalarDateTime : null,
                _ => null,
            };
        }

        /// <summary>
        /// Only a double or an int inside a PrimitiveValue is accepted, and an int is widened to
        /// double. Other numeric types such as float or long give null, and the caller then keeps
        /// its earlier value.
        /// </summary>
        private static double? GetEngineHoursValueRecord(ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IValueRecord valueRecord)
        {
            if (valueRecord is ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IScalarRecord record)
            {
                if (record.Value is ElvaRo.ApciPlusWrapper.Domain.PrimitiveValue primitiveValue)
                {
                    if (primitiveValue.Value is double doubleValue)
                        return doubleValue;
                    if (primitiveValue.Value is int intValue)
                        return intValue;
                }
            }

            return null;
        }

        /// <summary>
        /// A null, empty or whitespace-only part number returns dest, so a blank part number never
        /// produces a Software.
        /// </summary>
        private Software? ConvertApplicationComponentToSoftware(ElvaRo.ApciPlusWrapper.Domain.IApplicationComponent? src, Software? dest, ResolutionContext ctx)
        {
            if (src?.PartNumber == null || string.IsNullOrWhiteSpace(src.PartNumber))
            {
                return dest!;
            }

            return new Software()
            {
                PartNumber = src.PartNumber
            };
        }

        /// <summary>
        /// A null collection returns dest as given; otherwise a new list is built on every call.
        /// </summary>
        private List<Software>? ConvertSoftwareList(ElvaRo.ApciPlusWrapper.Domain.IApplicationComponents? src, List<Software>? dest, ResolutionContext ctx)
        {
            if (src == null)
            {
                return dest;
            }

            // Components without a part number map to no Software and are left out.
            return src.Select(component => ctx.Mapper.Map<Software>(component)).Where(software => software != null).ToList();
        }

        /// <summary>
        /// The part number comes from the first component marked HW and is null when there is none
        /// or no component list; the serial number is copied either way.
        /// </summary>
        private Hardware? ConvertTea2EcuIdentificationToHardware(ElvaRo.ApciPlusWrapper.Domain.ITea2EcuIdentification? src, Hardware? dest, ResolutionContext ctx)
        {
            if (src == null)
            {
                return dest!;
            }

            return new Hardware()
            {
                PartNumber = src.Components?.FirstOrDefault(c => c.ModuleType == ElvaRo.ApciPlusWrapper.Domain.Tea2ModuleType.HW)?.PartNumber,
                SerialNumber = src.SerialNumber
            };
        }

        /// <summary>
        /// A node name takes precedence, and the physical address of src.Id is used only when
        /// NodeName is null.
        /// </summary>
        private IIso15765NodeId? ConvertTea2PlusNodeToIso15765NodeId(ElvaRo.ApciPlusWrapper.Domain.ITea2PlusNode? src, IIso15765NodeId? dest, ResolutionContext ctx)
        {
            if (src == null)
            {
                return dest!;
            }

            if (src.NodeName != null)
                return ctx.Mapper.Map<INodeName>(src.NodeName);

            return new PhysicalAddressNodeId { PhysicalAddress = src.Id.PhysicalAddress };
        }

        /// <summary>
        /// Each part goes through its own registered map; the record number uses
        /// ConvertSnapshotRecordNumber's enum mapping.
        /// </summary>
        private Iso15765FaultSnapshotData? ConvertTea2PlusSnapshotData(ElvaRo.ApciPlusWrapper.Domain.ITea2PlusSnapshotData? src, Iso15765FaultSnapshotData? dest, ResolutionContext ctx)
        {
            if (src == null)
            {
                return dest!;
            }
            return new Iso15765FaultSnapshotData()
            {
                ParameterId = ctx.Mapper.Map<IParameterId>(src.ParameterId),
                RecordNumber = ctx.Mapper.Map<SnapshotRecordNumber>(src.RecordNumber),
                Value = ctx.Mapper.Map<IValue>(src.Value),
            };
        }

        /// <summary>
        /// Any value not listed throws, and the message carries only the enum's type name, not the
        /// value that failed.
        /// </summary>
        private SnapshotRecordNumber ConvertSnapshotRecordNumber(ElvaRo.ApciPlusWrapper.Domain.SnapshotRecordNumber src, SnapshotRecordNumber dest, ResolutionContext ctx)
        {
            return src switch
            {
                ElvaRo.ApciPlusWrapper.Domain.SnapshotRecordNumber.StoredWhenConfirmed => SnapshotRecordNumber.StoredWhenConfirmed, // 16 => 0
                ElvaRo.ApciPlusWrapper.Domain.SnapshotRecordNumber.StoredAtPrefailed => SnapshotRecordNumber.StoredAtPrefailed, // 32 => 1
                ElvaRo.ApciPlusWrapper.Domain.SnapshotRecordNumber.All => SnapshotRecordNumber.All, // 255 => 2
                _ => throw new ArgumentOutOfRangeException(nameof(src), $"{src.GetType().FullName}")
            };
        }

        /// <summary>
        /// Unlike the other converters, a null source returns null rather than dest. The
        /// ITea2PlusFault arm must come first, because the IFault arm matches every non-null source
        /// and would otherwise send TEA2+ faults to the J1587 map.
        /// </summary>
        private IFault? ConvertFault(ElvaRo.ApciPlusWrapper.Domain.IFault? src, IFault? dest, ResolutionContext ctx)
        {
            if (src == null)
                return null;

            return src switch
            {
                // NOTE: First TEA2+ then fallback on TEA2 faults when unsubtyped fault instance provided
                ElvaRo.ApciPlusWrapper.Domain.ITea2PlusFault tea2PlusFault => ctx.Mapper.Map<IIso15765Fault>(tea2PlusFault),
                ElvaRo.ApciPlusWrapper.Domain.IFault tea2Fault => ctx.Mapper.Map<IJ1587Fault>(tea2Fault),
                _ => throw new ArgumentOutOfRangeException(nameof(src), $"{src}")
            };
        }

        /// <summary>
        /// A null source returns dest. Arms are tried in order, so an object that implements both
        /// node-id interfaces becomes an IMid; any other node-id type fails as a mapping error.
        /// </summary>
        private INodeId? ConvertNodeId(ElvaRo.ApciPlusWrapper.Domain.INodeId? src, INodeId? dest, ResolutionContext ctx)
        {
            if (src == null)
                return dest;

            return src switch
            {
                ElvaRo.ApciPlusWrapper.Domain.ITea2NodeId tea2NodeId => ctx.Mapper.Map<IMid>(tea2NodeId),
                ElvaRo.ApciPlusWrapper.Domain.ITea2PlusNodeId tea2PlusNodeId => ctx.Mapper.Map<IPhysicalAddressNodeId>(tea2PlusNodeId),
                _ => throw new AutoMapperMappingException($"'{src.GetType().FullName}' can NOT be converted.")
            };
        }

        /// <summary>
        /// The first matching arm wins, so a record that implements several record interfaces maps
        /// as the earliest one listed. Scalar records skip ctx.Mapper and go straight to
        /// ConvertScalarRecordToScalarValue with a null destination. Unknown record types fail as a
        /// mapping error.
        /// </summary>
        private IValue? ConvertValueRecordToValue(ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IValueRecord? src, IValue? dest, ResolutionContext ctx)
        {
            if (src == null)
                return dest;

            return src switch
            {
                ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IStringRecord stringRecord => ctx.Mapper.Map<IStringValue>(stringRecord),
                ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IBoolRecord boolRecord => ctx.Mapper.Map<IBoolValue>(boolRecord),
                ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IBlobRecord blob => ctx.Mapper.Map<IBlobValue>(blob),
                ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IEnumRecord enumRecord => ctx.Mapper.Map<IEnumValue>(enumRecord),
                ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IAxisRecord axisRecord => ctx.Mapper.Map<IAxisValue>(axisRecord),
                ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IArrayRecord arrayRecord => ctx.Mapper.Map<IArrayValue>(arrayRecord),
                ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IBitFieldRecord fieldRecord => ctx.Mapper.Map<IBitfieldValue>(fieldRecord),
                ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IMatrixRecord matrixRecord => ctx.Mapper.Map<IMatrixValue>(matrixRecord),
                ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IStructRecord structRecord => ctx.Mapper.Map<IStructValue>(structRecord),
                ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IScalarRecord scalarRecord => ConvertScalarRecordToScalarValue(scalarRecord, null),
                _ => throw new AutoMapperMappingException($"'{src.GetType().FullName}' can NOT be converted.")
            };
        }
    }
}
