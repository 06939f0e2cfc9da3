using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using AutoMapper;

using ElvaRo.SharedKernel.Exceptions;

using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate.Iso15765;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;
using ElvaRo.Core.Exceptions;

namespace ElvaRo.Infrastructure.Services.Mapper.Sovd;

/// <summary>
/// Automapper profile for converting SOVD data structures to ValueObjects.
/// </summary>
internal partial class SovdToValueObjectProfile : Profile
{
    #region Conversion Helpers

    private static IValue ConvertAsyncExecutionResultToValue(global::Sovd.Types.AsyncExecutionResult src, IValue dest,
        ResolutionContext ctx)
    {
        if (src is null || src.FinishResult is null || src.FinishResult.Data is null)
        {
            return dest;
        }

        // A missing finish result or missing data keeps the existing destination value.
        return ctx.Mapper.Map<IValue>(src.FinishResult.Data);
    }

    private static byte? ConvertAsyncExecutionResultToStatusByte(global::Sovd.Types.AsyncExecutionResult src, byte? dest)
    {
        if (src is null)
        {
            return dest;
        }

        if (src.FinishResult?.Execution_status is null)
        {
            return dest;
        }

        // The enum value is cast straight to a byte, so the numeric value of Execution_status
        // becomes the status byte.
        return (byte)src.FinishResult.Execution_status.Value;
    }

    private static ListParameterOutput ConvertComponentInfoReadToListParameterOutput(global::Sovd.Types.ComponentInfoRead src,
        ListParameterOutput dest, ResolutionContext ctx)
    {
        if (src is null)
        {
            return dest;
        }

        if (src.Data is not null)
        {
            // When Data is present, a new output replaces dest. When Data is null, dest is kept,
            // or a new output is made for a Node_id that follows.
            dest = ctx.Mapper
                .Map<ListParameterOutput>(
                    src.Data);
        }

        // A blank Node_id leaves whatever NodeId the mapped data already carries.
        if (!string.IsNullOrWhiteSpace(src.Node_id))
        {
            dest ??= new ListParameterOutput();
            dest.NodeId = (NodeName)src.Node_id;
        }

        return dest;
    }

    private static IReadOnlyList<ListParametersResult> ConvertToListParametersResults(global::Sovd.Types.GetAllDataResponse src,
        IReadOnlyList<ListParametersResult> dest, ResolutionContext ctx)
    {
        if (src is null || src.Items.IsNullOrEmpty())
        {
            // Falls back to dest, or to an empty list when dest is null, so callers never get null
            // from this path.
            return dest ?? [];
        }

        return src.Items.Select(item => new ListParametersResult
            { Parameter = ConvertValueMetaDataToParameter(item, ctx) }).ToList();
    }

    private static IParameter? ConvertValueMetaDataToParameter(global::Sovd.Types.ValueMetaData src, ResolutionContext ctx)
    {
        if (src is null)
        {
            return null;
        }

        // Id falls back to Name when Id is null. No values are read here, so ParameterValues
        // starts empty.
        return new Parameter
        {
            Id = new Doid { Code = src.Id ?? src.Name },
            ParameterValues = []
        };
    }

    // Helper to convert SovdData to a single-item list of ListParameterOutput
    private static IReadOnlyList<ListParameterOutput> ConvertToReadOnlyListOfListParameterOutput(global::Sovd.Types.SovdData src,
        IReadOnlyList<ListParameterOutput> dest, ResolutionContext ctx)
    {
        if (src is null)
        {
            return dest;
        }

        // A single SovdData always becomes a list of exactly one output.
        return [ctx.Mapper.Map<ListParameterOutput>(src)];
    }

    private static IParameterId? ConvertToParameterId(string src, IParameterId dest, ResolutionContext ctx)
    {
        if (string.IsNullOrWhiteSpace(src))
        {
            return dest;
        }

        return new Doid { Code = src };
    }

    private IFaultExtendedData? ConvertExtendedDataToFaultExtendedData(global::Sovd.Types.ExtendedData src,
        IFaultExtendedData dest)
    {
        if (src is null)
        {
            return dest;
        }

        // DateTimeOffset values are normalised to UTC DateTime. Missing timestamps stay null.
        return new FaultExtendedData
        {
            UtcTimestampFirstOccurrence = src.Utc_timestamp_dtc_first_failed?.UtcDateTime,
            UtcTimestampLastOccurrence = src.Utc_timestamp_dtc_every_time_failed?.UtcDateTime,
            EngineHoursFirstOccurrence = src.Engine_hours_dtc_first_failed,
            EngineHoursLastOccurrence = src.Engine_hours_dtc_every_time_failed,
            OccurrenceCount = src.Occurrence_counter
        };
    }

    private static IFaultExtendedData? ConvertEnvironmentDataToExtendedData(global::Sovd.Types.EnvironmentData src,
        IFaultExtendedData dest, ResolutionContext ctx)
    {
        if (src is null)
        {
            return dest;
        }

        if (src.Extended_data is null)
        {
            return dest;
        }

        // Environment data without extended data keeps dest rather than producing an empty
        // FaultExtendedData.
        return ctx.Mapper.Map<IFaultExtendedData>(src.Extended_data);
    }

    /// <summary>
    /// Successful reads come first and failed reads follow, so the result does not keep the
    /// original parameter order. A parameter with a non-empty Ok list counts as successful even if
    /// Not_ok also has entries. A parameter with both lists empty or null is dropped from the
    /// result. An empty or null response gives a new empty list, never dest.
    /// </summary>
    private static IReadOnlyList<ListParametersResult> ConvertBroadcastToListParametersResults(
        global::Sovd.Types.ReadVehicleParametersResponse src, IReadOnlyList<ListParametersResult> dest, ResolutionContext ctx)
    {
        if (src is null || src.Parameters.IsNullOrEmpty())
        {
            return [];
        }

        // Filter for parameters that have Ok status (successful reads)
        var successfulParameters =
            src.Parameters.Where(p => !p.Ok.IsNullOrEmpty()).ToList();

        // Filter for parameters that have NotOk status but no data in Ok array (failed reads)
        var failedParameters = src.Parameters.Where(p => p.Ok.IsNullOrEmpty() && !p.Not_ok.IsNullOrEmpty())
            .ToList();

        var successfulResults = successfulParameters.Select(sovdParameter =>
                                                                new ListParametersResult
                                                                {
                                                                    Parameter = new Parameter
                                                                    {
                                                                        Id = new Doid { Code = sovdParameter.Id },
                                                                        ParameterValues = sovdParameter.Ok.Select(c =>
                                                                                ctx.Mapper
                                                                                    .Map<ListParameterOutput>(c))
                                                                            .ToList(),
                                                                    }
                                                                })
            .ToList();

        // Each failed read keeps its Not_ok entries as values and carries a
        // MissingParameterException built from the same Doid instance used as the parameter id.
        var failedResults = failedParameters.Select(sovdParameter =>
                                                    {
                                                        var doid = new Doid { Code = sovdParameter.Id };
                                                        return new ListParametersResult
                                                        {
                                                            Parameter = new Parameter
                                                            {
                                                                Id = doid,
                                                                ParameterValues = sovdParameter.Not_ok.Select(
                                                                    c =>
                                                                        ctx.Mapper
                                                                            .Map<ListParameterOutput>(c)).ToList(),
                                                            },
                                                            Error = new MissingParameterException(doid),
                                                        };
                                                    })
            .ToList();

        return successfulResults.Concat(failedResults).ToList();
    }

    private static IReadOnlyList<ListNodesResult> ConvertToListNodesResults(global::Sovd.Types.GetNodeRequestResponse src,
        IReadOnlyList<ListNodesResult> dest, ResolutionContext ctx)
    {
        // An empty node list keeps dest, which may be null, unlike the other list conversions that
        // return an empty list.
        if (src is null || src.Nodes is null || !src.Nodes.Any())
        {
            return dest;
        }

        return src.Nodes.Select(node =>
                                {
                                    var result = new ListNodesResult();
                                    // The whole response and the single node are merged into one
                                    // node object, so response-level fields reach every node.
                                    result.Node = ctx.Mapper.MergeInto<IIso15765SovdNode>(src, node);
                                    return result;
                                })
            .ToList();
    }

    /// <summary>
    /// Converts SOVD Status object to DtcStatusByte.
    /// The SOVD status object contains flags that need to be converted to the status bitfield.
    /// </summary>
    private static DtcStatusByte ConvertToDtcStatusByte(global::Sovd.Types.Status src, DtcStatusByte dest, ResolutionContext ctx)
    {
        if (src is null)
        {
            // A null status yields None rather than dest, so any value already in the destination
            // is replaced.
            return DtcStatusByte.None;
        }

        // The status values are strings ("1" or "true") that are mapped to the appropriate bits
        DtcStatusByte status = DtcStatusByte.None;

        // Only "1" or "true" in any letter case sets a bit. Null, "0", "false" and any other text
        // leave the bit clear. Each flag is tested on its own and OR-ed in, so any combination of
        // bits can result.
        if (src.Pending_dtc == "1" || src.Pending_dtc?.ToLowerInvariant() == "true")
        {
            status |= DtcStatusByte.PendingDtc; // Pending DTC
        }

        if (src.Confirmed_dtc == "1" || src.Confirmed_dtc?.ToLowerInvariant() == "true")
        {
            status |= DtcStatusByte.ConfirmedDtc; // Confirmed DTC
        }

        if (src.Test_failed == "1" || src.Test_failed?.ToLowerInvariant() == "true")
        {
            status |= DtcStatusByte.TestFailed; // Test Failed
        }

        if (src.Test_failed_since_last_clear == "1" || src.Test_failed_since_last_clear?.ToLowerInvariant() == "true")
        {
            status |= DtcStatusByte.TestFailedSinceLastClear; // Test Failed Since Last Clear
        }

        if (src.Test_failed_this_operation_cycle == "1" ||
            src.Test_failed_this_operation_cycle?.ToLowerInvariant() == "true")
        {
            status |= DtcStatusByte.TestFailedThisOperationCycle; // Test Failed This Operation Cycle
        }

        if (src.Test_not_completed_since_last_clear == "1" ||
            src.Test_not_completed_since_last_clear?.ToLowerInvariant() == "true")
        {
            status |= DtcStatusByte.TestNotCompletedSinceLastClear; // Test Not Completed Since Last Clear
        }

        if (src.Test_not_completed_this_operation_cycle == "1" ||
            src.Test_not_completed_this_operation_cycle?.ToLowerInvariant() == "true")
        {
            status |= DtcStatusByte.TestNotCompletedThisOperationCycle; // Test Not Completed This Operation Cycle
        }

        if (src.Warning_indicator_requested == "1" || src.Warning_indicator_requested?.ToLowerInvariant() == "true")
        {
            status |= DtcStatusByte.WarningIndicatorRequested; // Warning Indicator Requested
        }

        return status;
    }

    /// <summary>
    /// Converts SOVD Status object to Iso15765StatusByte.
    /// The SOVD status object contains flags that need to be converted to the ISO 15765 bitfield.
    /// </summary>
    private static Iso15765StatusByte ConvertToIso15765StatusByte(global::Sovd.Types.Status src, Iso15765StatusByte dest, ResolutionContext ctx)
    {
        if (src is null)
        {
            // A null status yields no bits rather than dest, matching ConvertToDtcStatusByte.
            return (Iso15765StatusByte)0;
        }

        Iso15765StatusByte status = 0;

        // Same string rule as ConvertToDtcStatusByte: "1" or case-insensitive "true" sets the bit,
        // and everything else, including null, leaves it clear.
        if (src.Pending_dtc == "1" || src.Pending_dtc?.ToLowerInvariant() == "true")
        {
            status |= Iso15765StatusByte.PendingDtc; // Pending DTC
        }

        if (src.Confirmed_dtc == "1" || src.Confirmed_dtc?.ToLowerInvariant() == "true")
        {
            status |= Iso15765StatusByte.ConfirmedDtc; // Confirmed DTC
        }

        if (src.Test_failed == "1" || src.Test_failed?.ToLowerInvariant() == "true")
        {
            status |= Iso15765StatusByte.TestFailed; // Test Failed
        }

        if (src.Test_failed_since_last_clear == "1" || src.Test_failed_since_last_clear?.ToLowerInvariant() == "true")
        {
            status |= Iso15765StatusByte.TestFailedSinceLastClear; // Test Failed Since Last Clear
        }

        if (src.Test_failed_this_operation_cycle == "1" || src.Test_failed_this_operation_cycle?.ToLowerInvariant() == "true")
        {
            status |= Iso15765StatusByte.TestFailedThisOperationCycle; // Test Failed This Operation Cycle
        }

        if (src.Test_not_completed_since_last_clear == "1" || src.Test_not_completed_since_last_clear?.ToLowerInvariant() == "true")
        {
            status |= Iso15765StatusByte.TestNotCompletedSinceLastClear; // Test Not Completed Since Last Clear
        }

        if (src.Test_not_completed_this_operation_cycle == "1" || src.Test_not_completed_this_operation_cycle?.ToLowerInvariant() == "true")
        {
            status |= Iso15765StatusByte.TestNotCompletedThisOperationCycle; // Test Not Completed This Operation Cycle
        }

        if (src.Warning_indicator_requested == "1" || src.Warning_indicator_requested?.ToLowerInvariant() == "true")
        {
            status |= Iso15765StatusByte.WarningIndicatorRequested; // Warning Indicator Requested
        }

        return status;
    }

    #endregion

    #region Helper Functions

    private static global::Sovd.Types.ExecutionResult? AsExecutionResult(object parameters)
    {
        // Anything other than a JObject, including null, yields null instead of throwing.
        return (parameters as Newtonsoft.Json.Linq.JObject)?.ToObject<global::Sovd.Types.ExecutionResult>();
    }

    #region Reusable conversion helpers for AsyncExecutionResult mappings

    private static byte ConvertExecutionStatus(global::Sovd.Types.ExecutionStatus status, byte dest)
    {
        // Completed maps to 0x00, and every other status, including states that are still running,
        // maps to 0xFF.
        return status == global::Sovd.Types.ExecutionStatus.Completed ? (byte)0x00 : (byte)0xFF;
    }

    /// <summary>
    /// Converts the execution status of an ExecutionResult to a status byte,
    /// keeping the previous destination when no status is present.
    /// </summary>
    private static byte? ConvertExecutionStatusFromParameters(global::Sovd.Types.ExecutionResult? src, byte? dest) =>
        src?.Execution_status is null ? dest : (byte)src.Execution_status.Value;

    /// <summary>
    /// Converts an ISovdValue to an IValue based on the concrete Sovd data type.
    /// </summary>
    private static IValue? ConvertFromSovdValueToValue(global::Sovd.Types.ISovdValue src, IValue? dest, ResolutionContext ctx)
    {
        if (src is null)
        {
            return dest;
        }

        // SovdDateTime is mapped to a string value because there is no separate date type here.
        // Unknown value types keep dest.
        return src switch
               {
                   global::Sovd.Types.SovdArray svArr    => ctx.Mapper.Map<IArrayValue>(svArr),
                   global::Sovd.Types.SovdStruct svStruct => ctx.Mapper.Map<IStructValue>(svStruct),
                   global::Sovd.Types.SovdScalar svScalar => ctx.Mapper.Map<IDoubleValue>(svScalar),
                   global::Sovd.Types.SovdBoolean svBool  => ctx.Mapper.Map<IBoolValue>(svBool),
                   global::Sovd.Types.SovdString svStr    => ctx.Mapper.Map<IStringValue>(svStr),
                   global::Sovd.Types.SovdBlob svBlob     => ctx.Mapper.Map<IBlobValue>(svBlob),
                   global::Sovd.Types.SovdDateTime svDt   => ctx.Mapper.Map<IStringValue>(svDt),
                   global::Sovd.Types.SovdBitField svBf   => ctx.Mapper.Map<IBitfieldValue>(svBf),
                   global::Sovd.Types.SovdEnumeration svEnum => ctx.Mapper.Map<IEnumValue>(svEnum),
                   _ => dest
               };
    }

    /// <summary>
    /// Converts SovdData to IValue, returning the previous destination if the data type is empty/null.
    /// </summary>
    private static IValue? ConvertFromSovdDataToValue(global::Sovd.Types.SovdData src, IValue? dest, ResolutionContext ctx)
    {
        // Data marked as type None is ignored even when a Value is present.
        if (src?.Value is null || src.Type == global::Sovd.Types.SovdDataType.Unknown)
        {
            return dest;
        }

        return ConvertFromSovdValueToValue(src.Value, dest, ctx);
    }

    #endregion



    /// <summary>
    /// Converts a SOVD Fault to an ISO 15765-2 fault identifier.
    /// </summary>
    private static IIso15765FaultIdentifier? ConvertToIso15765FaultIdentifier(global::Sovd.Types.Fault src,
                                                                              IIso15765FaultIdentifier? dest,
                                                                              ResolutionContext ctx)
    {
        if (src is null)
        {
            return dest;
        }

        // Use the first five characters of the DTC display code
        if (string.IsNullOrWhiteSpace(src.Display_code))
        {
            return dest;
        }

        // Substring needs a display code of at least five characters and throws
        // ArgumentOutOfRangeException otherwise. For example, "P0123-45" gives "P0123".
        string dtcCode = src.Display_code.Substring(0, 5);

        // Parse the ftb (failure type byte) from hex string
        byte failureTypeByte = byte.Parse(src.Ftb, NumberStyles.HexNumber);

        var faultIdentifier = new Iso15765FaultIdentifier(dtcCode, failureTypeByte);

        // Store the original doid (DTC Object Identifier) for references
        if (!string.IsNullOrWhiteSpace(src.Doid))
        {
            faultIdentifier.DiagnosticObjectIdentifier = src.Doid;
        }

        return faultIdentifier;
    }

    /// <summary>
    /// Converts a SOVD VehicleFaultGetItem to an ISO 15765-2 fault identifier.
    /// </summary>
    private static IIso15765FaultIdentifier? ConvertToIso15765FaultIdentifier(global::Sovd.Types.VehicleFaultGetItem src,
        IIso15765FaultIdentifier? dest, ResolutionContext ctx)
    {
        if (src is null)
        {
            return dest;
        }

        // Use the first five characters of the DTC display code
        if (string.IsNullOrWhiteSpace(src.Display_code))
        {
            return dest;
        }

        // Same five-character precondition as the Fault overload. For example, "U0100" stays
        // "U0100", while "U01" throws.
        string dtcCode = src.Display_code.Substring(0, 5);

        // Parse the ftb (failure type byte) from hex string
        byte failureTypeByte = byte.Parse(src.Ftb, NumberStyles.HexNumber);

        var faultIdentifier = new Iso15765FaultIdentifier(dtcCode, failureTypeByte);

        // Store the original doid (DTC Object Identifier) for references
        if (!string.IsNullOrWhiteSpace(src.Doid))
        {
            faultIdentifier.DiagnosticObjectIdentifier = src.Doid;
        }

        return faultIdentifier;
    }

    /// <summary>
    /// One DTC field of a SOVD Fault, read from its mapped fault identifier: 0 high byte, 1 middle
    /// byte, 2 failure type byte, 3 system category, 4 consecutive number, 5 failure component
    /// identifier, 6 failure category, 7 failure sub type. Without an identifier every field is 0.
    /// </summary>
    private static int MapDtcBytes(global::Sovd.Types.Fault src, Dtc dest, int index, ResolutionContext ctx)
    {
        if (ctx.Mapper.Map<IIso15765FaultIdentifier>(src) is not Iso15765FaultIdentifier faultIdentifier)
        {
            return 0;
        }

        return index switch
        {
            0 => faultIdentifier.HighByte,
            1 => faultIdentifier.MiddleByte,
            2 => faultIdentifier.FailureTypeByte,
            3 => faultIdentifier.SystemCategory,
            4 => faultIdentifier.ConsecutiveNumber,
            5 => faultIdentifier.FailureComponentIdentifier,
            6 => faultIdentifier.FailureCategory,
            7 => faultIdentifier.FailureSubType,
            _ => throw new ArgumentOutOfRangeException(nameof(index), index, null)
        };
    }

    /// <summary>
    /// Converts a SOVD VehicleFaultGetItem to ISO 15765-2 DTC.
    /// </summary>
    private static Dtc ConvertToDtc(global::Sovd.Types.VehicleFaultGetItem src,
        Dtc dest, ResolutionContext ctx)
    {
        if (src is null)
        {
            return dest;
        }

        // The mapper may return null or a different IIso15765FaultIdentifier implementation. In
        // both cases the as-cast gives null, and every numeric field falls back to zero.
        var faultIdentifier = ctx.Mapper.Map<IIso15765FaultIdentifier>(src) as Iso15765FaultIdentifier;

        return new Dtc
        {
            HighByte = faultIdentifier is not null ? faultIdentifier.HighByte : (byte)0,
            MiddleByte = faultIdentifier is not null ? faultIdentifier.MiddleByte : (byte)0,
            FailureTypeByte = faultIdentifier is not null ? faultIdentifier.FailureTypeByte : (byte)0,
            SystemCategory = faultIdentifier is not null ? faultIdentifier.SystemCategory : (byte)0,
            ConsecutiveNumber = faultIdentifier is not null ? faultIdentifier.ConsecutiveNumber : (ushort)0,
            FailureComponentIdentifier = faultIdentifier is not null ? faultIdentifier.FailureComponentIdentifier : (ushort)0,
            // Fall back to the SOVD display code as the failure component identifier display value
            FailureComponentIdentifierDisplayValue = faultIdentifier?.FailureComponentIdentifierDisplayValue ?? src.Display_code,
            FailureCategory = faultIdentifier is not null ? faultIdentifier.FailureCategory : (byte)0,
            FailureSubType = faultIdentifier is not null ? faultIdentifier.FailureSubType : (byte)0,
        };
    }

    #endregion
}
