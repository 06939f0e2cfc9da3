/*
 * Converts SOVD vehicle response models into core value objects for an AutoMapper profile. Fault
 * items become Iso15765 faults wrapped in FaultResults, environment data becomes snapshot lists,
 * and snapshot values become typed IValue instances. Update-package, update-status and
 * certificate-status responses become their domain counterparts. The converters that take a
 * ResolutionContext call back into ctx.Mapper for nested types, so the mapper needs maps for
 * IIso15765FaultIdentifier, IDtc, IFaultExtendedData, IValue, FaultResult, Iso15765Fault and the
 * snapshot list. Node ids are attached only at the response level, after each fault item has been
 * mapped.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate.Iso15765;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;
using ElvaRo.Core.ValueObjects.CertificateHandlerAggregate;
using ElvaRo.Core.ValueObjects.VehicleUpdateAggregate;
using ElvaRo.SharedKernel.Exceptions;
using SovdModels = Sovd.Types;

namespace ElvaRo.Infrastructure.Services.Mapper.Sovd;

internal partial class SovdToValueObjectProfile : Profile
{
    /// <summary>
    /// The SOVD item carries no status, so the status byte is 0, DtcStatusByte is None and both
    /// inactive flags are false. NodeId stays null here and is filled in by
    /// ConvertVehicleFaultsResponseToFaultResults. Extended data and snapshots are mapped only when
    /// Environment_data is present.
    /// </summary>
    private static Iso15765Fault? ConvertVehicleFaultItemToIso15765Fault(
        SovdModels.VehicleFaultGetItem? src, Iso15765Fault? dest, ResolutionContext ctx)
    {
        // On a null source the existing destination is returned unchanged, which is how
        // AutoMapper's converter signature passes through an absent value.
        if (src == null)
            return dest;

        return new Iso15765Fault
        {
            Identifier = ctx.Mapper.Map<IIso15765FaultIdentifier>(src),
            FaultStatus = new Iso15765FaultStatus((Iso15765StatusByte)0),
            FaultExtendedData = src.Environment_data != null ? ctx.Mapper.Map<IFaultExtendedData>(src.Environment_data) : null,
            // Set fields not altered by mapping
            Doid = src.Doid,
            NodeId = null,
            Dtc = ctx.Mapper.Map<IDtc>(src),
            DtcStatusByte = DtcStatusByte.None,
            IsInactiveHealed = false,
            IsInactiveRecent = false,
            Snapshots = src.Environment_data != null ? ctx.Mapper.Map<IReadOnlyList<IIso15765FaultSnapshotData>>(src.Environment_data) : null
        };
    }

    /// <summary>
    /// The fault comes from a nested ctx.Mapper call to Iso15765Fault rather than from a direct
    /// call, and the result starts with Progress 0.
    /// </summary>
    private static FaultResult? ConvertVehicleFaultItemToFaultResult(
        SovdModels.VehicleFaultGetItem? src, FaultResult? dest, ResolutionContext ctx)
    {
        if (src == null)
            return dest;

        return new FaultResult
        {
            Fault = ctx.Mapper.Map<Iso15765Fault>(src),
            // Set fields not altered by mapping
            Progress = 0
        };
    }

    private static IReadOnlyList<FaultResult> ConvertVehicleFaultsResponseToFaultResults(
        SovdModels.VehicleFaultsGetResponse? src, IReadOnlyList<FaultResult>? dest, ResolutionContext ctx)
    {
        // A null response gives an empty list, never null.
        if (src == null)
            return Array.Empty<FaultResult>();

        var results = new List<FaultResult>();

        // Iterate over OK nodes and create a FaultResult for each vehicle fault, mapping the VehicleFaultGetItem to FaultResult.
        // Set the NodeId of the fault to the node that reported it.
        if (src.Ok != null)
        {
            foreach (var okNode in src.Ok)
            {
                if (okNode?.Data?.Faults != null)
                {
                    // One NodeName is converted per node and shared by every fault that node
                    // reported.
                    var nodeId = (ElvaRo.Core.ValueObjects.NodeAggregate.NodeName)okNode.Node_id!;
                    foreach (var fault in okNode.Data.Faults)
                    {
                        var faultResult = ctx.Mapper.Map<FaultResult>(fault);
                        // The node is stamped on after mapping because the item-level converters
                        // never see the node. It is written to the fault and, when it is the
                        // concrete Iso15765FaultIdentifier, to its identifier as well, so the two
                        // agree. Other fault or identifier types pass through without a node.
                        if (faultResult.Fault is Iso15765Fault iso15765Fault)
                        {
                            iso15765Fault.NodeId = nodeId;
                            if (iso15765Fault.Identifier is Iso15765FaultIdentifier iso15765Identifier)
                            {
                                iso15765Identifier.NodeId = nodeId;
                            }
                        }
                        results.Add(faultResult);
                    }
                }
            }
        }

        // Add an error result for each node that failed to report its faults
        if (src.Not_ok != null)
        {
            // Each failed node adds a FaultResult with only Error set, so callers get successes
            // first, in response order, followed by the failures. A null entry still adds an
            // error, with empty node, status and message text.
            foreach (var errorNode in src.Not_ok)
            {
                results.Add(new FaultResult
                {
                    Error = new HttpCommunicationException($"Failed to get vehicle faults for node '{errorNode?.Node_id}'. Status: {errorNode?.Status_code}. Message: {errorNode?.Message}")
                });
            }
        }

        return results;
    }

    private static IReadOnlyList<IIso15765FaultSnapshotData>? ConvertToFaultSnapshotDataList(
        SovdModels.EnvironmentData? src, IReadOnlyList<IIso15765FaultSnapshotData>? dest, ResolutionContext ctx)
    {
        // Absent environment data means no snapshots at all, not an empty list.
        if (src == null)
            return null;

        var snapshotDataList = new List<IIso15765FaultSnapshotData>();

        // Add stored_when_confirmed as snapshot with record number 0
        if (src.Stored_when_confirmed != null)
        {
            foreach (var kvp in src.Stored_when_confirmed)
            {
                // Each dictionary key becomes the Doid code and each value is mapped to IValue.
                // For example, two confirmed entries and one prefailed entry give three snapshots
                // in that order, two with StoredWhenConfirmed and one with StoredAtPrefailed.
                var snapshot = new Iso15765FaultSnapshotData
                {
                    ParameterId = new Doid { Code = kvp.Key },
                    Value = ctx.Mapper.Map<IValue>(kvp.Value),
                    RecordNumber = SnapshotRecordNumber.StoredWhenConfirmed
                };
                snapshotDataList.Add(snapshot);
            }
        }

        // Add stored_at_prefailed as snapshot with record number 1
        if (src.Stored_at_prefailed != null)
        {
            foreach (var kvp in src.Stored_at_prefailed)
            {
                var snapshot = new Iso15765FaultSnapshotData
                {
                    ParameterId = new Doid { Code = kvp.Key },
                    Value = ctx.Mapper.Map<IValue>(kvp.Value),
                    RecordNumber = SnapshotRecordNumber.StoredAtPrefailed
                };
                snapshotDataList.Add(snapshot);
            }
        }

        // An empty result is turned into null, so consumers see the same thing whether the
        // environment data was missing or held no entries.
        return snapshotDataList.Count > 0 ? snapshotDataList : null;
    }

    private static IValue? ConvertSnapshotValueToValue(
        SovdModels.SnapshotValue? src, IValue? dest, ResolutionContext ctx)
    {
        if (src == null)
            return null;

        // Value and unit are read from Data's additional properties, and a missing or empty
        // dictionary yields null. If the "value" key is absent, valueObj stays null, so the result
        // is null even when a unit exists.
        var dataDict = src.Data?.AdditionalProperties;
        if (dataDict == null || dataDict.Count == 0)
            return null;

        dataDict.TryGetValue("value", out var valueObj);
        dataDict.TryGetValue("unit", out var unitObj);

        // The unit is only attached by the numeric arms of ConvertObjectToValue.
        string? unit = unitObj?.ToString();

        // Convert the value to IValue based on its type
        return ConvertObjectToValue(valueObj, unit);
    }

    /// <summary>
    /// The arm is chosen by the runtime type. For example, a boxed long 42 with unit "km" gives a
    /// LongValue of 42 km. A decimal falls to the last arm and becomes a StringValue of its text,
    /// without the unit. The null arm comes before the discard, so value is non-null there.
    /// </summary>
    private static IValue? ConvertObjectToValue(object? value, string? unit = null)
    {
        return value switch
        {
            string s => new StringValue { Value = s },
            int i => new IntegerValue { Value = i, Unit = unit },
            long l => new LongValue { Value = l, Unit = unit },
            double d => new DoubleValue { Value = d, Unit = unit },
            float f => new FloatValue { Value = f, Unit = unit },
            bool b => new BoolValue { Value = b },
            null => null,
            _ => new StringValue { Value = value.ToString() ?? string.Empty }
        };
    }

    /// <summary>
    /// An ArgumentException from the constructor turns into null, so a malformed chassis id does
    /// not stop the mapping. Other exception types still propagate.
    /// </summary>
    private static ChassisIdentifier? MapChassisIdentifier(string? chassisId)
    {
        try
        {
            return new ChassisIdentifier(chassisId);
        }
        catch (ArgumentException)
        {
            // Invalid chassis identifier format
            return null;
        }
    }

    private static Core.ValueObjects.VehicleUpdateAggregate.IUpdatePackage? ConvertToUpdatePackage(
        SovdModels.Response7? src)
    {
        if (src == null)
            return null;

        // A Duration or Size of 0 is treated as not provided and becomes null. Origins are turned
        // into strings with ToString and stay null when absent.
        return new Core.ValueObjects.VehicleUpdateAggregate.UpdatePackage
        {
            UpdatePackageId = src.Id,
            UpdateName = src.Update_name,
            Origins = src.Origins?.Select(o => o.ToString()).ToList(),
            Notes = src.Notes,
            UserActivity = src.User_activity,
            Preconditions = src.Preconditions,
            ExecutionConditions = src.Execution_conditions,
            Duration = src.Duration != 0 ? src.Duration : null,
            Size = src.Size != 0 ? src.Size : null
        };
    }

    private static Core.ValueObjects.VehicleUpdateAggregate.IVehicleUpdateStatus? ConvertToVehicleUpdateStatus(
        SovdModels.Response8? src)
    {
        if (src == null)
            return null;

        // Phase, Status and State are converted by name through ToString and Enum.Parse, so a SOVD
        // value whose name has no matching domain member makes Enum.Parse throw. Progress is cast
        // to uint.
        return new Core.ValueObjects.VehicleUpdateAggregate.VehicleUpdateStatus
        {
            Phase = Enum.Parse<Core.ValueObjects.VehicleUpdateAggregate.VehicleUpdatePhase>(src.Phase.ToString()),
            Status = Enum.Parse<Core.ValueObjects.VehicleUpdateAggregate.VehicleUpdateExecutionStatus>(src.Status.ToString()),
            Progress = (uint)src.Progress,
            Step = src.Step,
            State = Enum.Parse<Core.ValueObjects.VehicleUpdateAggregate.VehicleUpdateState>(src.State.ToString()),
            ErrorMessage = src.Error?.Message
        };
    }

    private static Core.ValueObjects.CertificateHandlerAggregate.ICertStatusInfo? ConvertToCertStatusInfo(
        SovdModels.ResponseGetCertStatus? src)
    {
        if (src == null)
            return null;

        // Each Data entry goes through ConvertToCertStatusDetails, so a null entry becomes a null
        // item in the list.
        return new Core.ValueObjects.CertificateHandlerAggregate.CertStatusInfo
        {
            Id = src.Id,
            Version = src.Version,
            Data = src.Data?.Select(ConvertToCertStatusDetails).ToList()
        };
    }

    private static Core.ValueObjects.CertificateHandlerAggregate.ICertStatusDetails? ConvertToCertStatusDetails(
        SovdModels.CertificateStatusDetails? src)
    {
        if (src == null)
            return null;

        // Status is the SOVD enum's ToString text. StatusMessage and Retries are null when
        // Additional_status_info is absent.
        return new Core.ValueObjects.CertificateHandlerAggregate.CertStatusDetails
        {
            Ecu = src.Ecu,
            Tenant = src.Tenant,
            CertificateType = src.Certificate_type,
            Status = src.Status.ToString(),
            OperatingEnvironment = src.Operating_environment,
            StatusMessage = src.Additional_status_info?.Status_message,
            Retries = src.Additional_status_info?.Retries
        };
    }
}
