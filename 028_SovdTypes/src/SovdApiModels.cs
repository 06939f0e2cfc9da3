// The SOVD HTTP API's request and answer bodies that the SOVD service (ElvaRo.Infrastructure's SovdService and
// its mappings) sends and reads. The members are those that code fills and reads; JSON names are the API's snake_case.
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;

namespace Sovd.Types;

/// <summary>
/// The eight flags of a fault's status, each "1"/"true" or "0"/"false".
/// </summary>
public class Status
{
    /// <summary>
    /// Strings, not bool, because each flag comes as "1"/"0" or "true"/"false"; any check on a flag
    /// has to accept both spellings.
    /// </summary>
    [JsonProperty("test_failed")] public string? Test_failed { get; set; }
    [JsonProperty("test_failed_this_operation_cycle")] public string? Test_failed_this_operation_cycle { get; set; }
    [JsonProperty("pending_dtc")] public string? Pending_dtc { get; set; }
    [JsonProperty("confirmed_dtc")] public string? Confirmed_dtc { get; set; }
    [JsonProperty("test_not_completed_since_last_clear")] public string? Test_not_completed_since_last_clear { get; set; }
    [JsonProperty("test_failed_since_last_clear")] public string? Test_failed_since_last_clear { get; set; }
    [JsonProperty("test_not_completed_this_operation_cycle")] public string? Test_not_completed_this_operation_cycle { get; set; }
    [JsonProperty("warning_indicator_requested")] public string? Warning_indicator_requested { get; set; }
}

/// <summary>
/// One fault of a component: GET components/{id}/faults lists them.
/// </summary>
public class Fault
{
    /// <summary>
    /// default! only silences the nullable warning. Newtonsoft sets nothing when "code" or "ftb" is
    /// missing, so Code and Ftb can still be null after reading.
    /// </summary>
    [JsonProperty("code")] public string Code { get; set; } = default!;
    [JsonProperty("display_code")] public string? Display_code { get; set; }
    [JsonProperty("ftb")] public string Ftb { get; set; } = default!;
    [JsonProperty("doid")] public string? Doid { get; set; }
    /// <summary>
    /// Null when the reply has no "status" object, so test it before reading any flag.
    /// </summary>
    [JsonProperty("status")] public Status? Status { get; set; }
}

public class GetFaultsResponse
{
    /// <summary>
    /// Null, not empty, when "items" is absent from the reply.
    /// </summary>
    [JsonProperty("items")] public ICollection<Fault>? Items { get; set; }
}

/// <summary>
/// One fault read by its code, with its environment data.
/// </summary>
public class GetFaultResponse
{
    [JsonProperty("item")] public Fault? Item { get; set; }
    /// <summary>
    /// Item and Environment_data are filled independently, and either may be null.
    /// </summary>
    [JsonProperty("environment_data")] public EnvironmentData? Environment_data { get; set; }
}

public class ExtendedData
{
    /// <summary>
    /// Newtonsoft parses the date strings into DateTimeOffset and keeps the offset the server sent.
    /// </summary>
    [JsonProperty("utc_timestamp_dtc_first_failed")] public DateTimeOffset? Utc_timestamp_dtc_first_failed { get; set; }
    [JsonProperty("utc_timestamp_dtc_every_time_failed")] public DateTimeOffset? Utc_timestamp_dtc_every_time_failed { get; set; }
    [JsonProperty("engine_hours_dtc_first_failed")] public double? Engine_hours_dtc_first_failed { get; set; }
    [JsonProperty("engine_hours_dtc_every_time_failed")] public double? Engine_hours_dtc_every_time_failed { get; set; }
    /// <summary>
    /// Nullable so an absent counter stays null instead of reading as zero occurrences.
    /// </summary>
    [JsonProperty("occurrence_counter")] public int? Occurrence_counter { get; set; }
}

public class SnapshotValue
{
    [JsonProperty("data")] public SovdData? Data { get; set; }
}

public class EnvironmentData
{
    [JsonProperty("extended_data")] public ExtendedData? Extended_data { get; set; }
    /// <summary>
    /// Keys are the JSON object's property names. IDictionary gives no order, so do not rely on
    /// snapshot order.
    /// </summary>
    [JsonProperty("stored_when_confirmed")] public IDictionary<string, SnapshotValue>? Stored_when_confirmed { get; set; }
    [JsonProperty("stored_at_prefailed")] public IDictionary<string, SnapshotValue>? Stored_at_prefailed { get; set; }
}

/// <summary>
/// One fault of the vehicle-wide fault list.
/// </summary>
public class VehicleFaultGetItem
{
    /// <summary>
    /// As with Fault.Code, this is null when the field is missing, despite default!.
    /// </summary>
    [JsonProperty("code")] public string Code { get; set; } = default!;
    [JsonProperty("display_code")] public string? Display_code { get; set; }
    [JsonProperty("ftb")] public string Ftb { get; set; } = default!;
    [JsonProperty("doid")] public string? Doid { get; set; }
    [JsonProperty("environment_data")] public EnvironmentData? Environment_data { get; set; }
}

/// <summary>
/// GET faults on the vehicle: the faults of each node that answered, and the nodes that did not.
/// </summary>
public class VehicleFaultsGetResponse
{
    /// <summary>
    /// Either list is null when the JSON omits it. One reply can hold answers and failures at once.
    /// </summary>
    [JsonProperty("ok")] public ICollection<VehicleFaultsNodeResult>? Ok { get; set; }
    [JsonProperty("not_ok")] public ICollection<VehicleFaultsNodeError>? Not_ok { get; set; }
}

public class VehicleFaultsNodeResult
{
    [JsonProperty("node_id")] public string? Node_id { get; set; }
    [JsonProperty("data")] public VehicleFaultsNodeData? Data { get; set; }
}

public class VehicleFaultsNodeData
{
    [JsonProperty("faults")] public ICollection<VehicleFaultGetItem>? Faults { get; set; }
}

public class VehicleFaultsNodeError
{
    [JsonProperty("node_id")] public string? Node_id { get; set; }
    /// <summary>
    /// Not nullable, so a missing "status_code" reads as 0 and cannot be told apart from a zero
    /// that was sent.
    /// </summary>
    [JsonProperty("status_code")] public int Status_code { get; set; }
    [JsonProperty("message")] public string? Message { get; set; }
}

/// <summary>
/// The parameters of an operation's execution: its data and execution status.
/// </summary>
public class ExecutionResult
{
    [JsonProperty("data")] public SovdData? Data { get; set; }
    /// <summary>
    /// A plain number here, whereas StartExecutionResponse.Status is read as a string through
    /// StringEnumConverter.
    /// </summary>
    [JsonProperty("execution_status")] public int? Execution_status { get; set; }
}

public class OperationDescription
{
    [JsonProperty("id")] public string Id { get; set; } = default!;
    [JsonProperty("name")] public string? Name { get; set; }
    /// <summary>
    /// Missing booleans read as false.
    /// </summary>
    [JsonProperty("asynchronous_execution")] public bool Asynchronous_execution { get; set; }
    [JsonProperty("automatic_stop")] public bool Automatic_stop { get; set; }
}

public class GetOperationResponse
{
    [JsonProperty("item")] public OperationDescription Item { get; set; } = default!;
}

/// <summary>
/// Answer to starting an operation: the execution id (asynchronous) or the result parameters
/// (synchronous).
/// </summary>
public class StartExecutionResponse
{
    [JsonProperty("id")] public string? Id { get; set; }
    /// <summary>
    /// StringEnumConverter matches the string to a member name or EnumMember value. A string with
    /// no match makes deserialization throw.
    /// </summary>
    [JsonProperty("status")] [JsonConverter(typeof(StringEnumConverter))] public ExecutionStatus? Status { get; set; }
    [JsonProperty("parameters")] public ExecutionResult? Parameters { get; set; }
    [JsonProperty("errors")] public ICollection<DataError>? Errors { get; set; }
}

public class StartExecutionRequest
{
    [JsonProperty("parameters")] public SovdData? Parameters { get; set; }
}

public class ExecutionCapabilityRequest
{
    [JsonProperty("capability")] [JsonConverter(typeof(StringEnumConverter))] public Capability Capability { get; set; }
    /// <summary>
    /// Ignore leaves "parameters" out of the JSON when it is null, instead of writing "parameters":
    /// null.
    /// </summary>
    [JsonProperty("parameters", NullValueHandling = NullValueHandling.Ignore)] public SovdData? Parameters { get; set; }
}

public class IdItem
{
    [JsonProperty("id")] public string Id { get; set; } = default!;
}

public class GetExecutionsResponse
{
    [JsonProperty("items")] public ICollection<IdItem>? Items { get; set; }
}

public class NodeRequestComponent
{
    /// <summary>
    /// Not nullable, so a missing "module_type" reads as the enum's zero value.
    /// </summary>
    [JsonProperty("module_type")] [JsonConverter(typeof(StringEnumConverter))] public ModuleType Module_type { get; set; }
    [JsonProperty("part_number")] public string? Part_number { get; set; }
    [JsonProperty("serial_number")] public string? Serial_number { get; set; }
}

public class NodeRequestNode
{
    [JsonProperty("id")] public string? Id { get; set; }
    [JsonProperty("physical_address")] public string? Physical_address { get; set; }
    [JsonProperty("software_components")] public ICollection<NodeRequestComponent>? Software_components { get; set; }
    [JsonProperty("hardware_components")] public ICollection<NodeRequestComponent>? Hardware_components { get; set; }
}

/// <summary>
/// The vehicle's identification and its nodes with their software and hardware parts.
/// </summary>
public class GetNodeRequestResponse
{
    [JsonProperty("vin")] public string? Vin { get; set; }
    [JsonProperty("brand")] public string? Brand { get; set; }
    [JsonProperty("chassis_id")] public string? Chassis_id { get; set; }
    [JsonProperty("nodes")] public ICollection<NodeRequestNode>? Nodes { get; set; }
}

public class ValueMetaData
{
    [JsonProperty("id")] public string? Id { get; set; }
    [JsonProperty("name")] public string Name { get; set; } = default!;
    [JsonProperty("category")] public string? Category { get; set; }
}

/// <summary>
/// GET components/{id}/data: the data resources a component offers.
/// </summary>
public class GetAllDataResponse
{
    [JsonProperty("items")] public ICollection<ValueMetaData>? Items { get; set; }
}

/// <summary>
/// GET components/{id}/data/{dataId}: one value and the errors met reading it.
/// </summary>
public class ReadValue
{
    [JsonProperty("id")] public string Id { get; set; } = default!;
    [JsonProperty("data")] public SovdData? Data { get; set; }
    [JsonProperty("errors")] public ICollection<DataError>? Errors { get; set; }
}

public class ComponentInfoRead
{
    [JsonProperty("node_id")] public string? Node_id { get; set; }
    [JsonProperty("data")] public SovdData? Data { get; set; }
}

public class ReadVehicleParameter
{
    [JsonProperty("id")] public string Id { get; set; } = default!;
    [JsonProperty("ok")] public ICollection<ComponentInfoRead>? Ok { get; set; }
    [JsonProperty("not_ok")] public ICollection<ComponentInfoRead>? Not_ok { get; set; }
}

/// <summary>
/// Parameters read across the vehicle: per parameter, the nodes that gave it and those that
/// failed.
/// </summary>
public class ReadVehicleParametersResponse
{
    [JsonProperty("parameters")] public ICollection<ReadVehicleParameter>? Parameters { get; set; }
}

public class WriteValueRequest
{
    [JsonProperty("data")] public SovdData Data { get; set; } = default!;
}

public class WriteVehicleParametersRequestParameter
{
    /// <summary>
    /// Created on first get, so the getter never returns null. Setting null only means the next get
    /// makes a new empty dictionary.
    /// </summary>
    private IDictionary<string, object>? _additionalProperties;

    [JsonProperty("id")] public string Id { get; set; } = default!;
    [JsonProperty("data")] public SovdData Data { get; set; } = default!;

    /// <summary>
    /// Newtonsoft writes these entries as top-level properties beside "id" and "data", and on
    /// reading puts every unmapped property here.
    /// </summary>
    [JsonExtensionData]
    public IDictionary<string, object> AdditionalProperties
    {
        get { return _additionalProperties ??= new Dictionary<string, object>(); }
        set { _additionalProperties = value; }
    }
}

public class WriteVehicleParametersRequest
{
    /// <summary>
    /// Starts as an empty list, so an untouched request sends "parameters": [] rather than null.
    /// </summary>
    [JsonProperty("parameters")] public ICollection<WriteVehicleParametersRequestParameter> Parameters { get; set; } = [];
}

public enum SubscriptionInterval
{
    /// <summary>
    /// StringEnumConverter writes the EnumMember values, so Fast goes out as "fast". Without the
    /// converter Newtonsoft writes the number.
    /// </summary>
    [System.Runtime.Serialization.EnumMember(Value = "fast")] Fast,
    [System.Runtime.Serialization.EnumMember(Value = "medium")] Medium,
    [System.Runtime.Serialization.EnumMember(Value = "slow")] Slow,
}

public enum AggregatedStatus
{
    /// <summary>
    /// Written through StringEnumConverter, the lower-case names are the strings in the JSON, so
    /// renaming a member changes the JSON.
    /// </summary>
    failed,
    passed,
    error,
}

public enum ResetType
{
    /// <summary>
    /// The converter on Reset_type sends these names as they stand, so "hard" or "soft" is what the
    /// request carries.
    /// </summary>
    hard,
    soft,
}

public class CyclicSubscriptionRequest
{
    [JsonProperty("resource")] public string Resource { get; set; } = default!;
    [JsonProperty("interval")] [JsonConverter(typeof(StringEnumConverter))] public SubscriptionInterval Interval { get; set; }
    /// <summary>
    /// Sent as "sse" unless the caller sets another protocol.
    /// </summary>
    [JsonProperty("protocol")] public string Protocol { get; set; } = "sse";
}

public class CyclicSubscriptionEvent
{
    [JsonProperty("payload")] public CyclicSubscriptionEventPayload? Payload { get; set; }
}

public class ResetRequest
{
    [JsonProperty("reset_type")] [JsonConverter(typeof(StringEnumConverter))] public ResetType Reset_type { get; set; }
}

/// <summary>
/// One update package offered to the vehicle.
/// </summary>
public class Response7
{
    [JsonProperty("id")] public string Id { get; set; } = default!;
    [JsonProperty("update_name")] public string Update_name { get; set; } = default!;
    [JsonProperty("origins")] public ICollection<string>? Origins { get; set; }
    [JsonProperty("notes")] public string? Notes { get; set; }
    [JsonProperty("user_activity")] public string? User_activity { get; set; }
    [JsonProperty("preconditions")] public string? Preconditions { get; set; }
    [JsonProperty("execution_conditions")] public string? Execution_conditions { get; set; }
    /// <summary>
    /// Not nullable: absent fields read as 0.
    /// </summary>
    [JsonProperty("duration")] public ulong Duration { get; set; }
    [JsonProperty("size")] public long Size { get; set; }
}

public class GetUpdatesResponse
{
    [JsonProperty("items")] public ICollection<string>? Items { get; set; }
}

public enum Response8Phase
{
    [System.Runtime.Serialization.EnumMember(Value = "prepare")] Prepare,
    [System.Runtime.Serialization.EnumMember(Value = "execute")] Execute,
}

public enum Response8Status
{
    [System.Runtime.Serialization.EnumMember(Value = "pending")] Pending,
    [System.Runtime.Serialization.EnumMember(Value = "inProgress")] InProgress,
    [System.Runtime.Serialization.EnumMember(Value = "failed")] Failed,
    [System.Runtime.Serialization.EnumMember(Value = "completed")] Completed,
}

/// <summary>
/// The status of an update package: phase, progress, step and state.
/// </summary>
public class Response8
{
    /// <summary>
    /// Non-nullable enums: a missing field reads as the zero member (Prepare, Pending), and an
    /// unknown string throws.
    /// </summary>
    [JsonProperty("phase")] [JsonConverter(typeof(StringEnumConverter))] public Response8Phase Phase { get; set; }
    [JsonProperty("status")] [JsonConverter(typeof(StringEnumConverter))] public Response8Status Status { get; set; }
    /// <summary>
    /// A plain int, and its range is not checked here.
    /// </summary>
    [JsonProperty("progress")] public int Progress { get; set; }
    [JsonProperty("step")] public string? Step { get; set; }
    [JsonProperty("state")] [JsonConverter(typeof(StringEnumConverter))] public Response8State State { get; set; }
    [JsonProperty("error")] public GenericError? Error { get; set; }
}

/// <summary>
/// Bulk-data categories of the vehicle-update app.
/// </summary>
public enum Items
{
    /// <summary>
    /// The EnumMember values are the category strings. Software, Vehicle and Reports are only names
    /// inside this code.
    /// </summary>
    [System.Runtime.Serialization.EnumMember(Value = "vehicle-update-software-packages")] Software,
    [System.Runtime.Serialization.EnumMember(Value = "vehicle-update-vehicle-packages")] Vehicle,
    [System.Runtime.Serialization.EnumMember(Value = "vehicle-update-vehicle-reports")] Reports,
}

/// <summary>
/// GET apps/vehicle-update/bulk-data: the categories the server offers.
/// </summary>
public class Response2
{
    /// <summary>
    /// ItemConverterType applies StringEnumConverter to each element, so
    /// "vehicle-update-vehicle-reports" reads as Reports. One unknown category fails the whole
    /// read.
    /// </summary>
    [JsonProperty("items", ItemConverterType = typeof(StringEnumConverter))] public ICollection<Items>? Items { get; set; }
}

public class BulkDataDescriptor
{
    [JsonProperty("id")] public string Id { get; set; } = default!;
    [JsonProperty("mimetype")] public string? Mimetype { get; set; }
    /// <summary>
    /// Nullable so a missing size stays null instead of 0.
    /// </summary>
    [JsonProperty("size")] public long? Size { get; set; }
    [JsonProperty("creation_date")] public DateTimeOffset? Creation_date { get; set; }
}

/// <summary>
/// GET apps/vehicle-update/bulk-data/{category}: the files of one category.
/// </summary>
public class Response3
{
    [JsonProperty("items")] public ICollection<BulkDataDescriptor>? Items { get; set; }
}

public class TriggerDescriptor
{
    [JsonProperty("id")] public string Id { get; set; } = default!;
    [JsonProperty("observed_resource")] public string? Observed_resource { get; set; }
    [JsonProperty("event_source")] public string? Event_source { get; set; }
}

/// <summary>
/// GET apps/vehicle-update/triggers: the triggers that exist.
/// </summary>
public class Response19
{
    [JsonProperty("items")] public ICollection<TriggerDescriptor>? Items { get; set; }
}

public class AdditionalStatusInfo
{
    [JsonProperty("status_message")] public string? Status_message { get; set; }
    [JsonProperty("retries")] public int? Retries { get; set; }
}

public class CertificateStatusDetails
{
    [JsonProperty("ecu")] public string? Ecu { get; set; }
    [JsonProperty("tenant")] public string? Tenant { get; set; }
    [JsonProperty("certificate_type")] public string? Certificate_type { get; set; }
    [JsonProperty("status")] public string? Status { get; set; }
    [JsonProperty("operating_environment")] public string? Operating_environment { get; set; }
    [JsonProperty("additional_status_info")] public AdditionalStatusInfo? Additional_status_info { get; set; }
}

/// <summary>
/// GET certificates-status-for-installation.
/// </summary>
public class ResponseGetCertStatus
{
    [JsonProperty("id")] public string? Id { get; set; }
    [JsonProperty("version")] public string? Version { get; set; }
    [JsonProperty("data")] public ICollection<CertificateStatusDetails>? Data { get; set; }
}

public class WellKnownFactoryRequest
{
    [JsonProperty("url")] public string Url { get; set; } = default!;
}
